/*
 * During an upgrade, runs the embedded payload-schema upgrade SQL against the backend database.
 * First, every PAYLOAD_SCHEMA placeholder is replaced with the schema name from the backup setup
 * resources. The transformer used does not tolerate template errors.
 */
using BackupServices.ClientFacade.Properties;
using Common.DatabaseAccess;
using Enterprise.Common.DatabaseAccess;
using Enterprise.Common.Helpers;
using Enterprise.Notifications;
using Enterprise.Notifications.Transformation;
using Installation.CustomActions;

namespace Installation.CustomActions.ActionSteps.UpgradeOnly
{
    using Installation.CustomActions.Properties;

    public sealed class UpgradePayloadSchemasActionStep : UpgradeDatabasesActionStepBase
    {
        /// <summary>
        /// Token in the embedded script that is replaced with the schema name before execution.
        /// </summary>
        private const string PayloadSchemaPlaceHolder = "PAYLOAD_SCHEMA";

        protected override void BackupDatabaseAction(IDatabaseExecuter databaseExecuter)
        {
            ExecuteEmbededScript(databaseExecuter, TemplateTransformer.CreateTemplateTransformerNotTolerantToErrors(), EmbeddedResourcesHelper.GetResourceString(Resources.UpgradeMetadataPayloadSchema), BackupSetupResources.PayloadSchema);
        }

        private static void ExecuteEmbededScript(IDatabaseExecuter databaseExecuter, ITemplateTransformer templateTransformer, string scriptText, string schema)
        {
            // The substituted text is sent as one non-query; no result is read.
            var scriptToExecute = templateTransformer.Transform(scriptText, new SingleStringEntityValueProvider(PayloadSchemaPlaceHolder, schema));
            databaseExecuter.ExecuteNonQuery(scriptToExecute);
        }
    }
}
