// Stand-in for the maker's platform (Enterprise.Configuration.Storage): the directory containers of subsets.
using Enterprise.Common.ActiveDirectory;

namespace Enterprise.Configuration.Storage
{
    public sealed class SubsetContainerManager : ISubsetContainerManager
    {
        private readonly IDirectoryEntryFactory _directoryEntryFactory;
        private readonly IActiveDirectoryPartitionResolver _partitionResolver;

        public SubsetContainerManager(IDirectoryEntryFactory directoryEntryFactory, IActiveDirectoryPartitionResolver partitionResolver)
        {
            _directoryEntryFactory = directoryEntryFactory;
            _partitionResolver = partitionResolver;
        }
    }
}
