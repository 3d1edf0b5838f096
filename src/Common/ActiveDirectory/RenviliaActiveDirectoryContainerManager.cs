using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.Localizing;

namespace Common.ActiveDirectory
{
    public sealed class RenviliaActiveDirectoryContainerManager
    {
        private readonly IDirectoryEntryFactory _directoryEntryFactory;
        private readonly IResourceProvider _invariantResourceProvider;
        private readonly IActiveDirectoryPartitionResolver _partitionResolver;
        private readonly IActiveDirectoryContainerAccessRightsSetter _accessRightsSetter;

        public RenviliaActiveDirectoryContainerManager(
            IDirectoryEntryFactory directoryEntryFactory,
            IResourceProvider invariantResourceProvider,
            IActiveDirectoryPartitionResolver partitionResolver,
            IActiveDirectoryContainerAccessRightsSetter accessRightsSetter)
        {
            _directoryEntryFactory = directoryEntryFactory;
            _invariantResourceProvider = invariantResourceProvider;
            _partitionResolver = partitionResolver;
            _accessRightsSetter = accessRightsSetter;
        }
    }
}
