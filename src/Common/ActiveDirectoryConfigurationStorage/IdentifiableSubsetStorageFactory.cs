/*
 * Creates storages for per-server subsets. The server identifier from the common parameters
 * becomes an extra CN level, giving CN=<subset name>,CN=<server identifier>,<global container>.
 */
using System;
using Enterprise.Configuration.Storage;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class IdentifiableSubsetStorageFactory
    {
        private readonly ActiveDirectoryConfigurationStorageFactoryParameters _parameters;

        public IdentifiableSubsetStorageFactory(ActiveDirectoryConfigurationStorageFactoryParameters parameters)
        {
            _parameters = parameters;
        }

        public ISubsetStorage CreateSubsetStorage(Type subsetType)
        {
            return _parameters.CreateStorage(subsetType, _parameters.CommonParameters.ServerIdentifier);
        }
    }
}
