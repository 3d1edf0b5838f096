// Stand-in for the maker's platform (Enterprise.Common.ActiveDirectory): directory entries over the LDIF file named by RENVILIA_DIRECTORY.
using System;
using System.Collections.Generic;
using System.IO;
using Enterprise.Common.Logging;

namespace Enterprise.Common.ActiveDirectory
{
    public sealed class DirectoryEntryFactory : IDirectoryEntryFactory
    {
        private readonly IComponentLogger _logger;
        private readonly bool _flag1;
        private readonly bool _flag2;

        public DirectoryEntryFactory(IComponentLogger logger, bool flag1, bool flag2)
        {
            _logger = logger;
            _flag1 = flag1;
            _flag2 = flag2;
        }

        internal static string DirectoryFilePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("RENVILIA_DIRECTORY");
                return !string.IsNullOrEmpty(path) && File.Exists(path) ? path : null;
            }
        }

        public IDirectoryEntry CreateDirectoryEntry(string ldapPath)
        {
            throw new NotImplementedException();
        }

        public bool DoesDirectoryEntryExist(string ldapPath)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<ActiveDirectoryObjectInfo> GetGroupsFromAd(string groupName)
        {
            throw new NotImplementedException();
        }

        public string[] GetGroupDistinguishedNameByCommonName(string commonName)
        {
            throw new NotImplementedException();
        }

        public ActiveDirectoryObjectInfo GetCurrentComputerFromAd()
        {
            throw new NotImplementedException();
        }

        public string GetServicesPartition()
        {
            throw new NotImplementedException();
        }

        public string GetConfigurationPartition()
        {
            throw new NotImplementedException();
        }
    }
}
