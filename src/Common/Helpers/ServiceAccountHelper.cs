using System;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.Localizing;

namespace Common.Helpers
{
    public static class ServiceAccountHelper
    {
        public static string GetServiceAccount(this IResourceProvider resourceProvider) => throw new NotImplementedException();

        public static string GetGroupDomain(string groupName, IDirectoryEntryFactory directoryEntryFactory) => throw new NotImplementedException();
    }
}
