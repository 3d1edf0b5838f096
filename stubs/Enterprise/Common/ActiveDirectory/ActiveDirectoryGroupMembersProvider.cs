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
        public ActiveDirectoryUserGroupsProvider(IDirectoryEntryFactory directoryEntryFactory)
        { }

        public IdentityReference[] GetGroupSecurityIdentifiersForUser(IdentityReference user)
            => LdifDirectory.Load().SidWithGroupSids(user.Value).Skip(1).Select(sid => new SecurityIdentifier(sid)).ToArray();
    }

    public sealed class ActiveDirectoryGroupMembersDataProvider
    {
        public ActiveDirectoryGroupMembersDataProvider(ComponentLoggerUntypedWrapper<ActiveDirectoryLoggerEventType> logger, IDirectoryEntryFactory directoryEntryFactory)
        { }

        public IEnumerable<string> GetGroupSids(SecurityIdentifier sid) => LdifDirectory.Load().SidWithGroupSids(sid.Value).Skip(1);
    }

    public sealed class ActiveDirectoryGroupMembersProvider
    {
        private readonly ActiveDirectoryGroupMembersDataProvider _dataProvider;

        public ActiveDirectoryGroupMembersProvider(ActiveDirectoryGroupMembersDataProvider dataProvider) => _dataProvider = dataProvider;

        public bool IsMember(SecurityIdentifier sid, SecurityIdentifier groupSid)
            => _dataProvider.GetGroupSids(sid).Contains(groupSid.Value, StringComparer.OrdinalIgnoreCase);
    }
}
