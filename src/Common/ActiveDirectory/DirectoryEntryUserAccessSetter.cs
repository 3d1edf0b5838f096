/*
 * Applies each given SubsetPermission to a directory entry as an access rule inherited by all
 * descendants, in the order given. An empty sequence changes nothing, and the entry is not
 * committed, so persisting the change is left to the caller.
 */
using System.Collections.Generic;
using System.DirectoryServices;
using Common.ActiveDirectoryConfigurationStorage;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Installation.CustomActions.Operations;

namespace Common.ActiveDirectory
{
    public sealed class DirectoryEntryUserAccessSetter
    {
        public void SetDirectoryEntryPermissions(IDirectoryEntry directoryEntry, IEnumerable<SubsetPermission> permissions)
        {
            foreach (var permission in permissions)
            {
                directoryEntry.SetAccess(permission.Sid, permission.Access, ActiveDirectorySecurityInheritance.All);
            }
        }
    }
}
