// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.Actions): the SQL connection check and its data.
using Enterprise.Common;
using Enterprise.Common.DatabaseAccess;
using Microsoft.Deployment.WindowsInstaller;

namespace Enterprise.Installation.CustomActions.Actions
{
    public sealed class SqlConnectionSettings
    {
        public SqlConnectionSettings(string sqlServerName, string databaseName, string additionalConnectionParameters, string failoverPartner)
        {
            SqlServerName = sqlServerName;
            DatabaseName = databaseName;
            AdditionalConnectionParameters = additionalConnectionParameters;
            FailoverPartner = failoverPartner;
        }

        public string SqlServerName { get; private set; }

        public string DatabaseName { get; private set; }

        public string AdditionalConnectionParameters { get; private set; }

        public string FailoverPartner { get; private set; }
    }

    public class SqlConnectionData
    {
        public string ServerName { get; set; }

        public string DatabaseName { get; set; }

        public string AdditionalConnectionParameters { get; set; }

        public Credentials GetCredentialsForDatabaseMaintenance(ICryptographyCodec cryptographyCodec)
        {
            return Credentials.CreateEmptyCredentials();
        }
    }

    public class CheckSqlConnectionDataAction : InstallationCustomActionBase<SessionManager, IInstallerEnvironment>
    {
        private readonly string _currentVersionTableName;

        public CheckSqlConnectionDataAction(IInstallerEnvironment installerEnvironment, string currentVersionTableName)
            : base(installerEnvironment, ErrorHandlingMode.ReturnActionErrorOnException)
        {
            _currentVersionTableName = currentVersionTableName;
        }

        protected override ActionResult ExecuteAction()
        {
            var settings = GetSqlSettings();
            var connection = SqlHelper.CreateSqlConnection(settings.SqlServerName, settings.AdditionalConnectionParameters, Credentials.CreateEmptyCredentials(), InstallerEnvironment.ResourceProvider, settings.FailoverPartner, null);
            using (var executer = new DatabaseExecuter(connection, InstallerEnvironment.Logger))
            {
                if (ShouldCheckAccess())
                {
                    executer.ChangeDatabase(settings.DatabaseName);
                    if (!executer.TableExists(_currentVersionTableName))
                    {
                        throw new HumanReadableException(string.Format("Database '{0}' on SQL server '{1}' has no table {2}.", settings.DatabaseName, settings.SqlServerName, _currentVersionTableName));
                    }
                }
                var error = PerformAdditionalDatabaseConnectionChecks(executer);
                if (!string.IsNullOrEmpty(error))
                {
                    throw new HumanReadableException(error);
                }
            }
            return ActionResult.Success;
        }

        protected virtual SqlConnectionSettings GetSqlSettings()
        {
            return new SqlConnectionSettings(SessionManager.SqlServerName, SessionManager.MainDatabaseName, SessionManager.SqlAdditionalConnectionParameters, null);
        }

        protected virtual bool ShouldCheckAccess()
        {
            return GetInstallationMode() == InstallationMode.Upgrade;
        }

        protected virtual string PerformAdditionalDatabaseConnectionChecks(IDatabaseExecuter executer)
        {
            return string.Empty;
        }
    }
}
