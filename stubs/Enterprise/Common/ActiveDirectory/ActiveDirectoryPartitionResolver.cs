// Stand-in for the maker's platform (Enterprise.Common.ActiveDirectory): partition resolver and well-known paths.
using System;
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
            get { return DirectoryEntryFactory.DirectoryFilePath != null; }
        }

        public string ServicesPartition
        {
            get { throw new NotImplementedException(); }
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
    }
}
