/*
 * Captures a fixed set of collaborators at construction, in readonly fields: directory partition
 * resolution, server profile status, cluster status, the Exchange server identity, well-known
 * directory paths, subset descriptions and two installation flags. BigListSubsetStorageFactory and
 * ServiceSideBigListSubsetModifierFactory both take an instance, so one object can serve both.
 */
using ClusterAwareness;
using Common.ActiveDirectoryConfigurationStorage;
using Common.ActiveDirectoryConfigurationStorage.Interfaces;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Configuration.SubsetTraits;

namespace Common.Configuration.BigListStorage
{
    public sealed class BigListStorageChooser
    {
        private readonly IActiveDirectoryPartitionResolver _partitionResolver;
        private readonly IServerProfileStatusProvider _profileStatusProvider;
        /// <summary>
        /// This field is typed as the concrete NotClusteredExchangeClusterStatusProvider, not an
        /// interface, so supplying a different cluster status source means changing this
        /// constructor.
        /// </summary>
        private readonly NotClusteredExchangeClusterStatusProvider _clusterStatusProvider;
        private readonly IExchangeServerIdentityProvider _exchangeServerIdentityProvider;
        private readonly IWellKnownActiveDirectoryPathsProvider _wellKnownActiveDirectoryPathsProvider;
        private readonly ISubsetDescriptionProvider _subsetDescriptionProvider;
        /// <summary>
        /// Both flags are copied by value when the object is built, so later changes to the
        /// installer's settings do not reach an existing instance.
        /// </summary>
        private readonly bool _forceInstallServer;
        private readonly bool _isEdgeTransportRoleExist;

        public BigListStorageChooser(
            IActiveDirectoryPartitionResolver partitionResolver, IServerProfileStatusProvider profileStatusProvider,
            NotClusteredExchangeClusterStatusProvider clusterStatusProvider, IExchangeServerIdentityProvider exchangeServerIdentityProvider,
            IWellKnownActiveDirectoryPathsProvider wellKnownActiveDirectoryPathsProvider, ISubsetDescriptionProvider subsetDescriptionProvider,
            bool forceInstallServer, bool isEdgeTransportRoleExist)
        {
            _partitionResolver = partitionResolver;
            _profileStatusProvider = profileStatusProvider;
            _clusterStatusProvider = clusterStatusProvider;
            _exchangeServerIdentityProvider = exchangeServerIdentityProvider;
            _wellKnownActiveDirectoryPathsProvider = wellKnownActiveDirectoryPathsProvider;
            _subsetDescriptionProvider = subsetDescriptionProvider;
            _forceInstallServer = forceInstallServer;
            _isEdgeTransportRoleExist = isEdgeTransportRoleExist;
        }
    }
}
