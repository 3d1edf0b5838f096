using Enterprise.Installation.CustomActions;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class CreateLogonAsServiceRightActionStep : RenviliaActionStepBase
    {
        public override bool Impersonate => false;

        public override bool ShouldExecute => !IsDelete && IsServiceInstalling && Properties.ServiceAccount.AccountType == ServiceAccountType.Custom;

        public override ActionResult ExecuteAction()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(@"SECURITY\Policy\SeServiceLogonRight"))
            {
                key.SetValue(Properties.ServiceAccount.GetSamCompatibleName(), 1, RegistryValueKind.DWord);
            }
            return ActionResult.Success;
        }
    }
}
