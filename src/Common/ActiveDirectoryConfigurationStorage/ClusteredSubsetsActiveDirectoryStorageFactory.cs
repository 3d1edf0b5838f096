/*
 * Keeps the shared factory parameters passed to the constructor in a private field and declares no
 * other members.
 */
namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class ClusteredSubsetsActiveDirectoryStorageFactory
    {
        private readonly ActiveDirectoryConfigurationStorageFactoryParameters _parameters;

        public ClusteredSubsetsActiveDirectoryStorageFactory(ActiveDirectoryConfigurationStorageFactoryParameters parameters)
        {
            _parameters = parameters;
        }
    }
}
