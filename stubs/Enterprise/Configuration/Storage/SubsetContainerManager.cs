// Stand-in for the maker's platform (Enterprise.Configuration.Storage): the directory containers of subsets.
using Enterprise.Common.ActiveDirectory;

namespace Enterprise.Configuration.Storage
{
    public sealed class SubsetContainerManager : ISubsetContainerManager
    {
        private readonly IDirectoryEntryFactory _directoryEntryFactory;

        public SubsetContainerManager(IDirectoryEntryFactory directoryEntryFactory, IActiveDirectoryPartitionResolver partitionResolver)
            => _directoryEntryFactory = directoryEntryFactory;

        public IDirectoryEntry OpenOrCreate(string distinguishedName, string objectClass)
        {
            if (_directoryEntryFactory.DoesDirectoryEntryExist(distinguishedName.ToLdapPath()))
            {
                return _directoryEntryFactory.CreateDirectoryEntry(distinguishedName.ToLdapPath());
            }

            var separator = distinguishedName.IndexOf(',');
            using (var parent = OpenOrCreate(distinguishedName.Substring(separator + 1), "container"))
            {
                var child = parent.CreateChild(distinguishedName.Substring(0, separator), objectClass);
                child.CommitChanges();
                return child;
            }
        }
    }
}
