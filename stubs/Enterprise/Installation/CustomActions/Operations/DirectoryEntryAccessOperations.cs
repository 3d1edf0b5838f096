// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.Operations): access rights on directory entries.
using System.DirectoryServices;
using System.Linq;
using System.Security.Principal;
using Enterprise.Common.ActiveDirectory;

namespace Enterprise.Installation.CustomActions.Operations
{
    public static class DirectoryEntryAccessOperations
    {
        public static void SetAccess(this IDirectoryEntry directoryEntry, SecurityIdentifier sid, ActiveDirectoryAccess access, ActiveDirectorySecurityInheritance inheritance)
        {
            var accessEntry = sid.Value + ":" + access;
            var values = directoryEntry.Properties["renviliaAccess"].Values.Select(value => value.GetString()).ToList();
            if (!values.Contains(accessEntry))
            {
                directoryEntry.SetValues("renviliaAccess", values.Concat(new[] { accessEntry }).ToArray());
            }
        }
    }
}
