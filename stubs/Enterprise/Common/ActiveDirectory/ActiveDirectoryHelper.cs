// Stand-in for the maker's platform (Enterprise.Common.ActiveDirectory): path and search helpers, access, exceptions.
using System;

namespace Enterprise.Common.ActiveDirectory
{
    public static class ActiveDirectoryHelper
    {
        public static AdSearchResult FindByPath(IDirectoryEntryFactory directoryEntryFactory, string ldapPath, string ldapFilter, string[] propertiesToLoad)
        {
            using (var entry = directoryEntryFactory.CreateDirectoryEntry(ldapPath))
            {
                return entry.Find(ldapFilter, propertiesToLoad);
            }
        }
    }

    public static class ADsPathUtilities
    {
        public static string ToLdapPath(this string distinguishedName) => "LDAP://" + distinguishedName;
    }

    public enum ActiveDirectoryAccess
    {
        FullControl,
        Read
    }

    public class ActiveDirectoryPermissionsException : Exception
    {
        public ActiveDirectoryPermissionsException(string message)
            : base(message)
        { }
    }
}
