/*
 * During a non-forced install with Active Directory available, makes sure the product's Global
 * container exists.
 */
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class CreateActiveDirectoryObjectsActionStep : RenviliaActionStepBase
    {
        public override bool ShouldExecute
            => IsInstall && InstallerEnvironment.ActiveDirectoryPartitionResolver.IsActiveDirectoryAvailable && !Properties.DoForceInstallServer;

        public override ActionResult ExecuteAction()
        {
            // Only the get-or-create side effect is used; the returned container is disposed at
            // once.
            InstallerEnvironment.RenviliaActiveDirectoryContainerManager.GetOrCreateContainer("Global").Dispose();
            return ActionResult.Success;
        }
    }
}
