/*
 * Installer step that grants SeServiceLogonRight, the Windows right to log on as a service, to the
 * service account's SAM-compatible name through the local security authority. It runs only outside
 * removal, while the service is being installed, and when the account type is Custom.
 */
using Enterprise.Common.Helpers.Win32;
using Enterprise.Installation.CustomActions;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class CreateLogonAsServiceRightActionStep : RenviliaActionStepBase
    {
        public override bool Impersonate => false;

        public override bool ShouldExecute => !IsDelete && IsServiceInstalling && Properties.ServiceAccount.AccountType == ServiceAccountType.Custom;

        public override ActionResult ExecuteAction()
        {
            LocalSecurityAuthority.AddAccountRight(Properties.ServiceAccount.GetSamCompatibleName(), "SeServiceLogonRight");
            return ActionResult.Success;
        }
    }
}
