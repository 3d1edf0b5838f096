/*
 * Keeps the shared factory parameters and an IdentifiableSubsetStorageFactory, both passed to the
 * constructor, in private fields and declares no other members.
 */
namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class GlobalListStorageFactory
    {
        private readonly ActiveDirectoryConfigurationStorageFactoryParameters _parameters;
        private readonly IdentifiableSubsetStorageFactory _identifiableSubsetStorageFactory;

        public GlobalListStorageFactory(ActiveDirectoryConfigurationStorageFactoryParameters parameters, IdentifiableSubsetStorageFactory identifiableSubsetStorageFactory)
        {
            _parameters = parameters;
            _identifiableSubsetStorageFactory = identifiableSubsetStorageFactory;
        }
    }
}
