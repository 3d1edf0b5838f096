/*
 * Base for upgrade-only steps that run one database operation against the product's backend
 * database. It runs only when the service is being installed during an upgrade. ExecuteAction
 * reads the database configuration from the step environment and connects with empty credentials,
 * passing the failover partner. It then hands the resulting executer to the subclass's
 * BackupDatabaseAction.
 */
using System;
using Common.DatabaseAccess;
using Enterprise.Common;
using Enterprise.Common.DatabaseAccess;
using Installation.CustomActions;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps.UpgradeOnly
{
    public abstract class UpgradeDatabasesActionStepBase : RenviliaActionStepBase
    {
        public override bool ShouldExecute
        {
            get
            {
                return IsServiceInstalling && IsUpgrade;
            }
        }

        public override ActionResult ExecuteAction()
        {
            UpgradeBackupDatabase();
            return ActionResult.Success;
        }

        /// <summary>
        /// Subclasses supply the SQL work; it receives an executer already bound to the configured
        /// server and database.
        /// </summary>
        protected abstract void BackupDatabaseAction(IDatabaseExecuter databaseExecuter);

        private void UpgradeBackupDatabase()
        {
            var databaseConfiguration = DatabaseHelper.GetDatabaseConfiguration(ActionStepEnvironment);

            ExecuteWithDatabase(databaseConfiguration, BackupDatabaseAction);
        }

        private void ExecuteWithDatabase(DatabaseHelper.DatabaseConfiguration databaseConfiguration, Action<IDatabaseExecuter> action)
        {
            // Server, database, extra connection parameters and failover partner all come from the
            // stored configuration.
            DatabaseHelper.ExecuteActionWithDatabase(new ConnectionParameters(databaseConfiguration.SqlServerName, databaseConfiguration.DatabaseName, databaseConfiguration.AdditionalParameters), Credentials.CreateEmptyCredentials(),
                                                     ResourceProvider, InstallerEnvironment.Logger, action, databaseConfiguration.FailoverPartner);
        }
    }
}
