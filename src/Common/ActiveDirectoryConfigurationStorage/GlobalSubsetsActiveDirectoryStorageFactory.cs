namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class GlobalSubsetsActiveDirectoryStorageFactory
    {
        private readonly ActiveDirectoryConfigurationStorageFactoryParameters _parameters;

        public GlobalSubsetsActiveDirectoryStorageFactory(ActiveDirectoryConfigurationStorageFactoryParameters parameters)
        {
            _parameters = parameters;
        }
    }
}
