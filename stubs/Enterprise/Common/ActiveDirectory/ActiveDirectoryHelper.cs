// Stand-in for the maker's platform (Enterprise.Common.ActiveDirectory): path and search helpers, access, exceptions.
using System;

namespace Enterprise.Common.ActiveDirectory
{
    public static class ActiveDirectoryHelper
    {
        public static AdSearchResult FindByPath(IDirectoryEntryFactory directoryEntryFactory, string ldapPath, string ldapFilter, string[] propertiesToLoad)
        {
            throw new NotImplementedException();
        }
    }

    public static class ADsPathUtilities
    {
        public static string ToLdapPath(this string distinguishedName)
        {
            throw new NotImplementedException();
        }
    }

    public enum ActiveDirectoryAccess
    {
        FullControl
    }

    public class ActiveDirectoryPermissionsException : Exception
    {
        public ActiveDirectoryPermissionsException(string message)
            : base(message)
        {
        }
    }
}
