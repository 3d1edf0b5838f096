/*
 * Creates storages for subsets shared by all servers. Passing null as the container name leaves
 * out the server part, so the object sits as CN=<subset name> directly under the global container.
 */
using System;
using Enterprise.Configuration.Storage;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class GlobalSubsetsActiveDirectoryStorageFactory
    {
        private readonly ActiveDirectoryConfigurationStorageFactoryParameters _parameters;

        public GlobalSubsetsActiveDirectoryStorageFactory(ActiveDirectoryConfigurationStorageFactoryParameters parameters)
        {
            _parameters = parameters;
        }

        public ISubsetStorage CreateSubsetStorage(Type subsetType)
        {
            return _parameters.CreateStorage(subsetType, null);
        }
    }
}
