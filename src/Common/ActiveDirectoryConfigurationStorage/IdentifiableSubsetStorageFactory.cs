namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class IdentifiableSubsetStorageFactory
    {
        private readonly ActiveDirectoryConfigurationStorageFactoryParameters _parameters;

        public IdentifiableSubsetStorageFactory(ActiveDirectoryConfigurationStorageFactoryParameters parameters)
        {
            _parameters = parameters;
        }
    }
}
