using Common.ActiveDirectoryConfigurationStorage.Interfaces;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class ProfileStorageFactory
    {
        private readonly ActiveDirectoryConfigurationStorageFactoryParameters _parameters;
        private readonly IServerProfileStatusProvider _profileStatusProvider;

        public ProfileStorageFactory(ActiveDirectoryConfigurationStorageFactoryParameters parameters, IServerProfileStatusProvider profileStatusProvider)
        {
            _parameters = parameters;
            _profileStatusProvider = profileStatusProvider;
        }
    }
}
