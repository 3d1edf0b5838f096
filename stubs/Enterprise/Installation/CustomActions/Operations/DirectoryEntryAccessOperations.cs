// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.Operations): access rights on directory entries.
using System;
using System.DirectoryServices;
using System.Security.Principal;
using Enterprise.Common.ActiveDirectory;

namespace Enterprise.Installation.CustomActions.Operations
{
    public static class DirectoryEntryAccessOperations
    {
        public static void SetAccess(this IDirectoryEntry directoryEntry, SecurityIdentifier sid, ActiveDirectoryAccess access, ActiveDirectorySecurityInheritance inheritance)
        {
            throw new NotImplementedException();
        }
    }
}
