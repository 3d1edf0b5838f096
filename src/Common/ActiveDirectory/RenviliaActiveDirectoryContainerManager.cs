/*
 * Walks down from the services partition, creating each missing container on the path, and returns
 * an entry for the last one. The path always starts with the root container name from the
 * invariant resources, followed by the given names in order, each nested inside the previous one.
 * A newly created container gets its rights from the injected setter before it is committed; an
 * existing container is left unchanged. The caller owns the returned entry and disposes it.
 */
using System.Linq;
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

        public IDirectoryEntry GetOrCreateContainer(params string[] names)
        {
            var entry = _directoryEntryFactory.CreateDirectoryEntry(_partitionResolver.ServicesPartition.ToLdapPath());
            // With no names, the root container itself is returned. For example, ("A", "B") visits
            // Root, then A under Root, then B under A.
            foreach (var name in new[] { _invariantResourceProvider.GetString_Installer_RootActiveDirectoryContainerName() }.Concat(names))
            {
                var path = ("CN=" + name + "," + entry.DistinguishedName).ToLdapPath();
                if (!_directoryEntryFactory.DoesDirectoryEntryExist(path))
                {
                    using (var container = entry.CreateChild("CN=" + name, "container"))
                    {
                        _accessRightsSetter.SetContainerAccessRights(container);
                        container.CommitChanges();
                    }
                }
                // Each step disposes the parent entry before moving to the child, so only the
                // returned entry stays open.
                entry.Dispose();
                entry = _directoryEntryFactory.CreateDirectoryEntry(path);
            }
            return entry;
        }
    }
}
