// Stand-in for the maker's platform (Enterprise.Common.ActiveDirectory): group and membership providers.
using System;
using System.Collections.Generic;
using System.Linq;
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
            return LdifDirectory.Load().SidWithGroupSids(user.Value).Skip(1).Select(sid => new SecurityIdentifier(sid)).ToArray();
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

        public IEnumerable<string> GetGroupSids(SecurityIdentifier sid)
        {
            return LdifDirectory.Load().SidWithGroupSids(sid.Value).Skip(1);
        }
    }

    public sealed class ActiveDirectoryGroupMembersProvider
    {
        private readonly ActiveDirectoryGroupMembersDataProvider _dataProvider;

        public ActiveDirectoryGroupMembersProvider(ActiveDirectoryGroupMembersDataProvider dataProvider)
        {
            _dataProvider = dataProvider;
        }

        public bool IsMember(SecurityIdentifier sid, SecurityIdentifier groupSid)
        {
            return _dataProvider.GetGroupSids(sid).Contains(groupSid.Value, StringComparer.OrdinalIgnoreCase);
        }
    }
}
