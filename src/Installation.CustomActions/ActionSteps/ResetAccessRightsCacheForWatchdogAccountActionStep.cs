using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class ResetAccessRightsCacheForWatchdogAccountActionStep : RenviliaActionStepBase
    {
        public override bool Impersonate => false;

        public override bool ShouldExecute
            => IsInstallOrUpgradeOrRepair && IsServiceInstalling && InstallerEnvironment.ActiveDirectoryPartitionResolver.IsActiveDirectoryAvailable && !Properties.DoForceInstallServer;

        public override ActionResult ExecuteAction()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(@"SECURITY\Kerberos\PurgedTickets"))
            {
                key.SetValue(Properties.ServiceAccount.GetSamCompatibleName(), 1);
            }
            return ActionResult.Success;
        }
    }
}
