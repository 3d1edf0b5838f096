// Stand-in for the maker's platform (Enterprise.Common.ActiveDirectory): partition resolver and well-known paths.
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;

namespace Enterprise.Common.ActiveDirectory
{
    public sealed class ActiveDirectoryPartitionResolver : IActiveDirectoryPartitionResolver
    {
        private readonly DirectoryEntryFactory _directoryEntryFactory;

        public ActiveDirectoryPartitionResolver(DirectoryEntryFactory directoryEntryFactory, IComponentLogger logger)
            => _directoryEntryFactory = directoryEntryFactory;

        /// <summary>
        /// Availability here means only that the file named by RENVILIA_DIRECTORY exists; no domain
        /// controller is contacted.
        /// </summary>
        public bool IsActiveDirectoryAvailable => LdifDirectory.FilePath != null;

        public string ServicesPartition => _directoryEntryFactory.GetServicesPartition();
    }

    public sealed class WellKnownActiveDirectoryPathsProvider : IWellKnownActiveDirectoryPathsProvider
    {
        private readonly IResourceProvider _resourceProvider;
        private readonly IActiveDirectoryPartitionResolver _partitionResolver;

        public WellKnownActiveDirectoryPathsProvider(IResourceProvider resourceProvider, IActiveDirectoryPartitionResolver partitionResolver)
        {
            _resourceProvider = resourceProvider;
            _partitionResolver = partitionResolver;
        }

        public string RootContainer
            => "CN=" + _resourceProvider.GetString("Installer_RootActiveDirectoryContainerName") + "," + _partitionResolver.ServicesPartition;

        public string GlobalContainer => "CN=Global," + RootContainer;
    }
}
