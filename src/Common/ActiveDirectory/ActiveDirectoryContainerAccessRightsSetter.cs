/*
 * Grants full control, inherited by all descendants, on a given directory entry to every group the
 * factory returns for one fixed administrators group name. If no group is found, nothing is
 * granted. The entry is not committed here; RenviliaActiveDirectoryContainerManager calls
 * CommitChanges after this method.
 */
using System.DirectoryServices;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Installation.CustomActions.Operations;

namespace Common.ActiveDirectory
{
    public sealed class ActiveDirectoryContainerAccessRightsSetter : IActiveDirectoryContainerAccessRightsSetter
    {
        private readonly IDirectoryEntryFactory _directoryEntryFactory;

        public ActiveDirectoryContainerAccessRightsSetter(IDirectoryEntryFactory directoryEntryFactory)
        {
            _directoryEntryFactory = directoryEntryFactory;
        }

        public void SetContainerAccessRights(IDirectoryEntry directoryEntry)
        {
            foreach (var group in _directoryEntryFactory.GetGroupsFromAd("Renvilia Administrators"))
            {
                directoryEntry.SetAccess(group.SecurityIdentifier, ActiveDirectoryAccess.FullControl, ActiveDirectorySecurityInheritance.All);
            }
        }
    }
}
