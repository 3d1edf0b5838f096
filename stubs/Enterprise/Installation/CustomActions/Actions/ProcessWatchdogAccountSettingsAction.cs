// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.Actions): the watchdog service account check.
using System;
using Microsoft.Deployment.WindowsInstaller;

namespace Enterprise.Installation.CustomActions.Actions
{
    public class ProcessWatchdogAccountSettingsAction<TInstallerEnvironment> : InstallationCustomActionBase<SessionManager, TInstallerEnvironment>
        where TInstallerEnvironment : IInstallerEnvironment
    {
        public ProcessWatchdogAccountSettingsAction(TInstallerEnvironment installerEnvironment)
            : base(installerEnvironment, ErrorHandlingMode.ReturnActionErrorOnException)
        {
        }

        protected override ActionResult ExecuteAction()
        {
            throw new NotImplementedException();
        }

        protected virtual bool RunAdditionalValidations(out string errorMessage)
        {
            errorMessage = string.Empty;
            return true;
        }
    }
}
