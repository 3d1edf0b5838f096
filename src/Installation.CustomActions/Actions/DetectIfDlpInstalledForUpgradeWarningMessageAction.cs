/*
 * Publishes whether the Dlp feature is currently installed locally as the
 * IS_DLP_INSTALLED_IN_ORGANIZATION session property, so later installer steps can read it; the
 * constructor passes HandledBySubclass as the error handling mode.
 */
using Enterprise.Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;
using System.Linq;

namespace Installation.CustomActions.Actions
{
    public class DetectIfDlpInstalledForUpgradeWarningMessageAction : InstallationCustomActionBase<SessionManager, IRenviliaInstallerEnvironment>
    {
        private const string IsDlpInstalled = "IS_DLP_INSTALLED_IN_ORGANIZATION";

        public DetectIfDlpInstalledForUpgradeWarningMessageAction(IRenviliaInstallerEnvironment installerEnvironment)
            : base(installerEnvironment, ErrorHandlingMode.HandledBySubclass)
        { }

        protected override ActionResult ExecuteAction()
        {
            bool isDlpInstalled =
                InstallerEnvironment.Session.Features.Any(
                    feature =>
                    feature.Name == RenviliaFeatures.Dlp.ToString() && feature.CurrentState == InstallState.Local);

            // Stored as the text "1" or "0"; a missing or non-local feature yields "0".
            InstallerEnvironment.Session[IsDlpInstalled] = isDlpInstalled ? "1" : "0";

            return ActionResult.Success;
        }
    }
}
