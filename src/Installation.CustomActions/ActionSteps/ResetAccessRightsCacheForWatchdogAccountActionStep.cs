/*
 * Purges the cached Kerberos tickets of the service account, named in SAM-compatible form and with
 * Impersonate set to false, so tickets issued afterwards reflect its current groups. It runs on
 * install, upgrade or repair only while the service is installing, Active Directory is reachable
 * and no forced server install was requested.
 */
using Enterprise.Common.Helpers.Win32;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class ResetAccessRightsCacheForWatchdogAccountActionStep : RenviliaActionStepBase
    {
        public override bool Impersonate => false;

        public override bool ShouldExecute
            => IsInstallOrUpgradeOrRepair && IsServiceInstalling && InstallerEnvironment.ActiveDirectoryPartitionResolver.IsActiveDirectoryAvailable && !Properties.DoForceInstallServer;

        public override ActionResult ExecuteAction()
        {
            LocalSecurityAuthority.PurgeKerberosTickets(Properties.ServiceAccount.GetSamCompatibleName());
            return ActionResult.Success;
        }
    }
}
