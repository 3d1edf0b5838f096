// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.Actions): typed access to session properties.
using System;
using Microsoft.Deployment.WindowsInstaller;

namespace Enterprise.Installation.CustomActions.Actions
{
    public class SessionManager
    {
        public IInstallerSession Session { get; set; }

        public string SqlServerName => Session["SQL_SERVER"];

        public string MainDatabaseName => Session["DATABASE_NAME"];

        public string SqlAdditionalConnectionParameters => Session["SQL_ADDITIONAL_CONNECTION_PARAMETERS"];

        public string ProductVersion => Session["ProductVersion"];

        public ServiceAccount ServiceAccount
        {
            get
            {
                // Unknown types give the default, NetworkService.
                Enum.TryParse(Session["SERVICE_ACCOUNT_TYPE"], true, out ServiceAccountType accountType);
                var name = Session["SERVICE_ACCOUNT_NAME"] ?? string.Empty;
                var separator = name.IndexOf('\\');
                return new ServiceAccount
                {
                    AccountType = accountType,
                    Domain = separator < 0 ? Environment.MachineName : name.Substring(0, separator),
                    UserName = name.Substring(separator + 1),
                    Password = Session["SERVICE_ACCOUNT_PASSWORD"]
                };
            }
        }

        public InstallerBool IsChangeAccountUserTypeDisabled
        {
            get => InstallerBool.Parse(Session["CHANGE_ACCOUNT_USER_TYPE_DISABLED"]);
            set
            {
                AssertNotScheduledInstallRunMode();
                Session["CHANGE_ACCOUNT_USER_TYPE_DISABLED"] = (string)value;
            }
        }

        public ServiceAccountType ServiceAccountTypeFromUi
        {
            set
            {
                AssertNotScheduledInstallRunMode();
                Session["SERVICE_ACCOUNT_TYPE"] = value.ToString();
            }
        }

        protected void AssertNotScheduledInstallRunMode()
        {
            var session = ((InstallerSession)Session).Session;
            if (session.GetMode(InstallRunMode.Scheduled) || session.GetMode(InstallRunMode.Rollback) || session.GetMode(InstallRunMode.Commit))
            {
                throw new InvalidOperationException("Session properties cannot be set by a deferred custom action.");
            }
        }
    }
}
