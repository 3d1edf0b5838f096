/*
 * Records in the installer session whether the install needs elevation: true only when UAC is on
 * and the current process is not elevated.
 */
using Enterprise.Common;
using Enterprise.Common.Helpers.Win32;
using Enterprise.Installation.CustomActions;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.Actions
{
    public class IsElevationRequiredAction : ExchangeCustomActionBase
    {
        private readonly IUacEnvironment _uacEnvironment;

        public IsElevationRequiredAction(IRenviliaInstallerEnvironment installerEnvironment, IUacEnvironment uacEnvironment)
            : base(installerEnvironment)
        {
            _uacEnvironment = uacEnvironment;
        }

        protected override ActionResult ExecuteAction()
        {
            // For example, UAC enabled and not elevated gives true, while UAC disabled gives false
            // even for a non-elevated process. The action returns Success in every case.
            SessionManager.IsElevationRequired = (InstallerBool)(_uacEnvironment.IsUacEnabled && !Win32Helper.IsElevated());
            
            return ActionResult.Success;
        }
    }
}
