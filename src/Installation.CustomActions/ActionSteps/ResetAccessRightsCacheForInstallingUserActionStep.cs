using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class ResetAccessRightsCacheForInstallingUserActionStep : RenviliaActionStepBase
    {
        public override bool ShouldExecute
            => IsInstallOrUpgradeOrRepair && InstallerEnvironment.ActiveDirectoryPartitionResolver.IsActiveDirectoryAvailable && !Properties.DoForceInstallServer;

        public override ActionResult ExecuteAction()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(@"SECURITY\Kerberos\PurgedTickets"))
            {
                key.SetValue(Properties.InstallingUserSid, 1);
            }
            return ActionResult.Success;
        }
    }
}
