using System;
using Enterprise.Common.ActiveDirectory;

namespace Common.ActiveDirectory
{
    public sealed class ActiveDirectoryContainerAccessRightsSetter : IActiveDirectoryContainerAccessRightsSetter
    {
        private readonly IDirectoryEntryFactory _directoryEntryFactory;

        public ActiveDirectoryContainerAccessRightsSetter(IDirectoryEntryFactory directoryEntryFactory)
        {
            _directoryEntryFactory = directoryEntryFactory;
        }

        public void SetContainerAccessRights(IDirectoryEntry directoryEntry) => throw new NotImplementedException();
    }
}
