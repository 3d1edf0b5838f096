/*
 * During a service install, loads the backend database configuration and copies in the SQL server,
 * database name, extra connection parameters and failover partner from the installer properties.
 * It then saves the configuration.
 */
using Enterprise.Configuration.Subsets.DeploymentInformation;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class CreateBackendDatabasesConfigurationActionStep : RenviliaActionStepBase
    {
        public override bool ShouldExecute => IsInstall && IsServiceInstalling;

        public override ActionResult ExecuteAction()
        {
            var configuration = ActionStepEnvironment.ConfigurationManager.Load<IBackendDatabaseConfiguration2>();
            Set(configuration, "SqlServerName", Properties.SqlServer);
            Set(configuration, "DatabaseName", Properties.DatabaseName);
            Set(configuration, "AdditionalConnectionParametes", Properties.SqlAdditionalConnectionParameters);
            Set(configuration, "FailoverPartner", Properties.FailoverServerName);
            ActionStepEnvironment.ConfigurationManager.Save(configuration);
            return ActionResult.Success;
        }

        /// <summary>
        /// GetProperty looks on the runtime type, so each name must match a public property
        /// exactly. An unknown name makes GetProperty return null, so SetValue throws
        /// NullReferenceException. A property that does not take a string rejects the value.
        /// </summary>
        private static void Set(IBackendDatabaseConfiguration2 configuration, string name, string value)
            => configuration.GetType().GetProperty(name).SetValue(configuration, value);
    }
}
