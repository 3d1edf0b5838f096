/*
 * Installer step that purges the Kerberos tickets cached for the installing user's SID, so tickets
 * obtained afterwards carry current group memberships. It runs on install, upgrade or repair when
 * Active Directory is reachable and no forced server install was requested.
 */
using Enterprise.Common.Helpers.Win32;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class ResetAccessRightsCacheForInstallingUserActionStep : RenviliaActionStepBase
    {
        public override bool ShouldExecute
            => IsInstallOrUpgradeOrRepair && InstallerEnvironment.ActiveDirectoryPartitionResolver.IsActiveDirectoryAvailable && !Properties.DoForceInstallServer;

        public override ActionResult ExecuteAction()
        {
            LocalSecurityAuthority.PurgeKerberosTickets(Properties.InstallingUserSid);
            return ActionResult.Success;
        }
    }
}
