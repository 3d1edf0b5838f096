using System;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class ActiveDirectoryIdentifiableConfigurationStorage
    {
        private readonly CommonActiveDirectoryStorageParameters _commonParameters;
        private readonly ActiveDirectoryConfigurationStorageParameters _storageParameters;
        private readonly string _serverIdentifier;

        public ActiveDirectoryIdentifiableConfigurationStorage(
            CommonActiveDirectoryStorageParameters commonParameters,
            ActiveDirectoryConfigurationStorageParameters storageParameters,
            string serverIdentifier)
        {
            _commonParameters = commonParameters;
            _storageParameters = storageParameters;
            _serverIdentifier = serverIdentifier;
        }

        public void Remove() => throw new NotImplementedException();
    }
}
