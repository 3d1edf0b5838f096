/*
 * Exposes InstallerStorageFactoryResolver through the ISubsetStorageFactory interface, forwarding
 * each request unchanged, so resolver routing works wherever a storage factory is expected.
 */
using System;
using Enterprise.Common.Logging;
using Enterprise.Configuration.Storage;

namespace Common.Configuration.Resolvers
{
    public sealed class SubsetStorageFactoryResolverAdapter : ISubsetStorageFactory
    {
        private readonly InstallerStorageFactoryResolver _resolver;

        public SubsetStorageFactoryResolverAdapter(InstallerStorageFactoryResolver resolver, IComponentLogger logger) => _resolver = resolver;

        public ISubsetStorage CreateSubsetStorage(Type subsetType) => _resolver.CreateSubsetStorage(subsetType);
    }
}
