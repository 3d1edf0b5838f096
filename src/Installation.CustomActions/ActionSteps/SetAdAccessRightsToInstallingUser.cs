/*
 * Grants the installing user full control over the product's root AD container. The access is
 * inherited by all descendants. The container name comes from a localized resource and sits under
 * the services partition. The step runs on install, upgrade or repair when AD is available, the
 * installer is a product administrator and the server install is not forced. If the container does
 * not exist, nothing changes and the step still returns success. The access change is written with
 * CommitChanges before the entry is disposed.
 */
using System.DirectoryServices;
using System.Security.Principal;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.ExtensionAlgorithms;
using Enterprise.Common.Localizing;
using Enterprise.Installation.CustomActions.Operations;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    /// <summary>
    /// Sets full access rights to the installing user in AD (or reinstall user) to everything that product created.
    /// </summary>
    public class SetAdAccessRightsToInstallingUser : RenviliaActionStepBase
    {
        public override bool ShouldExecute => 
            IsInstallOrUpgradeOrRepair && 
            InstallerEnvironment.ActiveDirectoryPartitionResolver.IsActiveDirectoryAvailable &&
            IsInstallingByProductAdministrator() &&
            !Properties.DoForceInstallServer;

        public override ActionResult ExecuteAction()
        {
            IDirectoryEntryFactory directoryEntryFactory = InstallerEnvironment.DirectoryEntryFactory;
            IActiveDirectoryPartitionResolver adPartitionResolver = InstallerEnvironment.ActiveDirectoryPartitionResolver;

            // The container name is localized, so the path depends on the resource provider's
            // culture.
            string directoryEntryLdapPath = ADsPathUtilities.ToLdapPath("CN=" + ResourceProvider.GetString_Installer_RootActiveDirectoryContainerName() + "," + 
                adPartitionResolver.ServicesPartition);

            // We cannot assume that we have AD here,
            // so check it first.
            if (directoryEntryFactory.DoesDirectoryEntryExist(directoryEntryLdapPath))
            {
                using (IDirectoryEntry directoryEntry = directoryEntryFactory.CreateDirectoryEntry(directoryEntryLdapPath))
                {
                    // Properties.InstallingUserSid holds the SID in string form. The
                    // SecurityIdentifier constructor throws ArgumentException if the value is not
                    // a valid SID.
                    directoryEntry.SetAccess(new SecurityIdentifier(Properties.InstallingUserSid), ActiveDirectoryAccess.FullControl, ActiveDirectorySecurityInheritance.All);
                    // Without this call the modified access rules on the entry are not written
                    // back to AD.
                    directoryEntry.CommitChanges();
                }
            }
            return ActionResult.Success;
        }        
    }
}
