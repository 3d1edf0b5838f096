// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.Actions): typed access to session properties.
using System;
using Microsoft.Deployment.WindowsInstaller;

namespace Enterprise.Installation.CustomActions.Actions
{
    public class SessionManager
    {
        private const string SqlServerNameKey = "SQL_SERVER";
        private const string MainDatabaseNameKey = "DATABASE_NAME";
        private const string SqlAdditionalConnectionParametersKey = "SQL_ADDITIONAL_CONNECTION_PARAMETERS";
        private const string ProductVersionKey = "ProductVersion";
        private const string ServiceAccountTypeKey = "SERVICE_ACCOUNT_TYPE";
        private const string ServiceAccountNameKey = "SERVICE_ACCOUNT_NAME";
        private const string ServiceAccountPasswordKey = "SERVICE_ACCOUNT_PASSWORD";
        private const string ChangeAccountUserTypeDisabledKey = "CHANGE_ACCOUNT_USER_TYPE_DISABLED";

        public IInstallerSession Session { get; set; }

        public string SqlServerName
        {
            get { return Session[SqlServerNameKey]; }
        }

        public string MainDatabaseName
        {
            get { return Session[MainDatabaseNameKey]; }
        }

        public string SqlAdditionalConnectionParameters
        {
            get { return Session[SqlAdditionalConnectionParametersKey]; }
        }

        public string ProductVersion
        {
            get { return Session[ProductVersionKey]; }
        }

        public ServiceAccount ServiceAccount
        {
            get
            {
                ServiceAccountType accountType;
                if (!Enum.TryParse(Session[ServiceAccountTypeKey], true, out accountType))
                {
                    accountType = ServiceAccountType.NetworkService;
                }

                string name = Session[ServiceAccountNameKey] ?? string.Empty;
                int separator = name.IndexOf('\\');
                return new ServiceAccount
                {
                    AccountType = accountType,
                    Domain = separator < 0 ? Environment.MachineName : name.Substring(0, separator),
                    UserName = name.Substring(separator + 1),
                    Password = Session[ServiceAccountPasswordKey]
                };
            }
        }

        public InstallerBool IsChangeAccountUserTypeDisabled
        {
            get
            {
                return InstallerBool.Parse(Session[ChangeAccountUserTypeDisabledKey]);
            }
            set
            {
                AssertNotScheduledInstallRunMode();
                Session[ChangeAccountUserTypeDisabledKey] = (string)value;
            }
        }

        public ServiceAccountType ServiceAccountTypeFromUi
        {
            set
            {
                AssertNotScheduledInstallRunMode();
                Session[ServiceAccountTypeKey] = value.ToString();
            }
        }

        protected void AssertNotScheduledInstallRunMode()
        {
            var installerSession = Session as InstallerSession;
            if (installerSession != null
                && (installerSession.Session.GetMode(InstallRunMode.Scheduled)
                    || installerSession.Session.GetMode(InstallRunMode.Rollback)
                    || installerSession.Session.GetMode(InstallRunMode.Commit)))
            {
                throw new InvalidOperationException("Session properties cannot be set by a deferred custom action.");
            }
        }
    }
}
