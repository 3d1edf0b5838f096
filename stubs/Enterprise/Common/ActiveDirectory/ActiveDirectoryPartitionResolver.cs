// Stand-in for the maker's platform (Enterprise.Common.ActiveDirectory): partition resolver and well-known paths.
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;

namespace Enterprise.Common.ActiveDirectory
{
    public sealed class ActiveDirectoryPartitionResolver : IActiveDirectoryPartitionResolver
    {
        private readonly DirectoryEntryFactory _directoryEntryFactory;
        private readonly IComponentLogger _logger;

        public ActiveDirectoryPartitionResolver(DirectoryEntryFactory directoryEntryFactory, IComponentLogger logger)
        {
            _directoryEntryFactory = directoryEntryFactory;
            _logger = logger;
        }

        public bool IsActiveDirectoryAvailable
        {
            get { return LdifDirectory.FilePath != null; }
        }

        public string ServicesPartition
        {
            get { return _directoryEntryFactory.GetServicesPartition(); }
        }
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
        {
            get { return "CN=" + _resourceProvider.GetString("Installer_RootActiveDirectoryContainerName") + "," + _partitionResolver.ServicesPartition; }
        }

        public string GlobalContainer
        {
            get { return "CN=Global," + RootContainer; }
        }
    }
}
