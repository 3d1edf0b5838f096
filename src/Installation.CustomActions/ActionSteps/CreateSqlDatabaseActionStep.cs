/*
 * During a service install, connects to the SQL server with maintenance credentials and creates
 * the target database when it is missing.
 */
using Enterprise.Common.DatabaseAccess;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class CreateSqlDatabaseActionStep : RenviliaActionStepBase
    {
        public override bool ShouldExecute => IsInstall && IsServiceInstalling;

        public override ActionResult ExecuteAction()
        {
            var connectionData = Properties.ConnectionDataForDatabaseCreation;
            var connection = SqlHelper.CreateSqlConnection(connectionData.ServerName, connectionData.AdditionalConnectionParameters, GetCredentialsForDatabaseMaintenance(), ResourceProvider, null, null);
            using (var executer = new DatabaseExecuter(connection, InstallerEnvironment.Logger))
            {
                // An existing database is left untouched, so repeated installs reuse it.
                if (!SqlServerDatabaseUtilities.DatabaseExists(executer, connectionData.DatabaseName))
                {
                    // The brackets make the name a delimited identifier, so names with spaces or
                    // reserved words are accepted.
                    executer.ExecuteNonQuery("CREATE DATABASE [" + connectionData.DatabaseName + "]");
                }
            }
            return ActionResult.Success;
        }
    }
}
