// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.Actions): the watchdog service account check.
using System.ComponentModel;
using Enterprise.Common;
using Microsoft.Deployment.WindowsInstaller;

namespace Enterprise.Installation.CustomActions.Actions
{
    public abstract class ProcessWatchdogAccountSettingsAction<TInstallerEnvironment> : InstallationCustomActionBase<SessionManager, TInstallerEnvironment>
        where TInstallerEnvironment : IInstallerEnvironment
    {
        private const int LogonFailureError = 1326;

        protected ProcessWatchdogAccountSettingsAction(TInstallerEnvironment installerEnvironment)
            : base(installerEnvironment, ErrorHandlingMode.ReturnActionErrorOnException)
        { }

        protected override ActionResult ExecuteAction()
        {
            var account = SessionManager.ServiceAccount;
            var credentials = Credentials.CreateActiveDirectoryAccessCredentials(account.GetNetworkCredential());
            if (account.AccountType == ServiceAccountType.Custom && !credentials.LogOn(InstallerEnvironment.DirectoryEntryFactory))
            {
                throw new HumanReadableException(new Win32Exception(LogonFailureError).Message);
            }

            if (!RunAdditionalValidations(out var errorMessage))
            {
                throw new HumanReadableException(errorMessage);
            }
            return ActionResult.Success;
        }

        protected abstract bool RunAdditionalValidations(out string errorMessage);
    }
}
