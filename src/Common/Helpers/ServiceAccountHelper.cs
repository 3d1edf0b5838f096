/*
 * Reads the installed service's logon account from its service registry key, and takes a group's
 * domain from the group's distinguished name.
 */
using System;
using System.Linq;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.Localizing;
using Microsoft.Win32;

namespace Common.Helpers
{
    public static class ServiceAccountHelper
    {
        public static string GetServiceAccount(this IResourceProvider resourceProvider)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + resourceProvider.GetString_Installer_ServiceName()))
            {
                return (string)key.GetValue("ObjectName");
            }
        }

        public static string GetGroupDomain(string groupName, IDirectoryEntryFactory directoryEntryFactory)
        {
            var distinguishedName = directoryEntryFactory.GetGroupDistinguishedNameByCommonName(groupName).Single();
            // Single throws unless exactly one group matches. Only the text between the first
            // ",DC=" and the next comma is kept, so "CN=G,DC=sales,DC=local" gives "sales".
            return distinguishedName.Substring(distinguishedName.IndexOf(",DC=", StringComparison.OrdinalIgnoreCase) + 4).Split(',')[0];
        }
    }
}
