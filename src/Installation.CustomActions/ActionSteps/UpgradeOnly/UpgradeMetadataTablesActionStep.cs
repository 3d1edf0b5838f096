/*
 * During an upgrade, runs the embedded UpgradeMetadataTable SQL script as a single non-query
 * against the backend database.
 */
using Common.DatabaseAccess;
using Enterprise.Common.DatabaseAccess;
using Enterprise.Common.Helpers;
using Installation.CustomActions;

namespace Installation.CustomActions.ActionSteps.UpgradeOnly
{
    using Installation.CustomActions.Properties;

    public sealed class UpgradeMetadataTablesActionStep : UpgradeDatabasesActionStepBase
    {
        protected override void BackupDatabaseAction(IDatabaseExecuter databaseExecuter)
        {
            string query = EmbeddedResourcesHelper.GetResourceString(Resources.UpgradeMetadataTable);
            databaseExecuter.ExecuteNonQuery(query);
        }
    }
}
