// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.Actions): the SQL connection check and its data.
using System;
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
            throw new NotImplementedException();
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
            throw new NotImplementedException();
        }

        protected virtual SqlConnectionSettings GetSqlSettings()
        {
            throw new NotImplementedException();
        }

        protected virtual bool ShouldCheckAccess()
        {
            throw new NotImplementedException();
        }

        protected virtual string PerformAdditionalDatabaseConnectionChecks(IDatabaseExecuter executer)
        {
            throw new NotImplementedException();
        }
    }
}
