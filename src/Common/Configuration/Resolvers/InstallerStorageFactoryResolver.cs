using Common.ActiveDirectoryConfigurationStorage;
using Common.Dag;
using Enterprise.Common.Logging;
using Enterprise.Configuration.SubsetTraits;

namespace Common.Configuration.Resolvers
{
    public sealed class InstallerStorageFactoryResolver
    {
        private readonly ISubsetDescriptionProvider _subsetDescriptionProvider;
        private readonly IComponentLogger _logger;
        private readonly SubsetStorageFactoryGlobalResolverArguments _globalResolverArguments;
        private readonly ExchangeClusterStatusProvider _clusterStatusProvider;
        private readonly ClusteredSubsetsActiveDirectoryStorageFactory _clusteredStorageFactory;
        private readonly TraitBasedRegistryStorageFactory _registryStorageFactory;

        public InstallerStorageFactoryResolver(
            ISubsetDescriptionProvider subsetDescriptionProvider,
            IComponentLogger logger,
            SubsetStorageFactoryGlobalResolverArguments globalResolverArguments,
            ExchangeClusterStatusProvider clusterStatusProvider,
            ClusteredSubsetsActiveDirectoryStorageFactory clusteredStorageFactory,
            TraitBasedRegistryStorageFactory registryStorageFactory)
        {
            _subsetDescriptionProvider = subsetDescriptionProvider;
            _logger = logger;
            _globalResolverArguments = globalResolverArguments;
            _clusterStatusProvider = clusterStatusProvider;
            _clusteredStorageFactory = clusteredStorageFactory;
            _registryStorageFactory = registryStorageFactory;
        }
    }
}
