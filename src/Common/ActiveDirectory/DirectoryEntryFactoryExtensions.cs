/*
 * Looks up the distinguished name of the watchdog service group by its common name; Single throws
 * unless exactly one match exists.
 */
using System.Linq;
using Enterprise.Common.ActiveDirectory;

namespace Common.ActiveDirectory
{
    public static class DirectoryEntryFactoryExtensions
    {
        public static string GetWatchdogGroupDistinguishedName(this IDirectoryEntryFactory directoryEntryFactory)
            => directoryEntryFactory.GetGroupDistinguishedNameByCommonName("Renvilia Watchdog Service").Single();
    }
}
