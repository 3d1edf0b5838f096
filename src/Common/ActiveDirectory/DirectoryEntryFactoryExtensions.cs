using System;
using Enterprise.Common.ActiveDirectory;

namespace Common.ActiveDirectory
{
    public static class DirectoryEntryFactoryExtensions
    {
        public static string GetWatchdogGroupDistinguishedName(this IDirectoryEntryFactory directoryEntryFactory) => throw new NotImplementedException();
    }
}
