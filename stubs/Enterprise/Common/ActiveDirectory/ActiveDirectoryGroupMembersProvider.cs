// Stand-in for the maker's platform (Enterprise.Common.ActiveDirectory): group and membership providers.
using System;
using System.Security.Principal;
using Enterprise.Common.Logging;

namespace Enterprise.Common.ActiveDirectory
{
    public enum ActiveDirectoryLoggerEventType
    {
    }

    public sealed class ActiveDirectoryUserGroupsProvider
    {
        private readonly IDirectoryEntryFactory _directoryEntryFactory;

        public ActiveDirectoryUserGroupsProvider(IDirectoryEntryFactory directoryEntryFactory)
        {
            _directoryEntryFactory = directoryEntryFactory;
        }

        public IdentityReference[] GetGroupSecurityIdentifiersForUser(IdentityReference user)
        {
            throw new NotImplementedException();
        }
    }

    public sealed class ActiveDirectoryGroupMembersDataProvider
    {
        private readonly ComponentLoggerUntypedWrapper<ActiveDirectoryLoggerEventType> _logger;
        private readonly IDirectoryEntryFactory _directoryEntryFactory;

        public ActiveDirectoryGroupMembersDataProvider(ComponentLoggerUntypedWrapper<ActiveDirectoryLoggerEventType> logger, IDirectoryEntryFactory directoryEntryFactory)
        {
            _logger = logger;
            _directoryEntryFactory = directoryEntryFactory;
        }
    }

    public sealed class ActiveDirectoryGroupMembersProvider
    {
        private readonly ActiveDirectoryGroupMembersDataProvider _dataProvider;

        public ActiveDirectoryGroupMembersProvider(ActiveDirectoryGroupMembersDataProvider dataProvider)
        {
            _dataProvider = dataProvider;
        }
    }
}
