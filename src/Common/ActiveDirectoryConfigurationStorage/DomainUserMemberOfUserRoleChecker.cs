/*
 * Decides whether a user belongs to a role in two steps. The role is first turned into a group SID
 * by the role SID provider, and then the group members provider is asked about that user and
 * group. When the role's group cannot be resolved, the answer is false and membership is never
 * queried.
 */
using System.Security.Principal;
using Common.ActiveDirectoryConfigurationStorage.Interfaces;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class DomainUserMemberOfUserRoleChecker : IDomainUserMemberOfUserRoleChecker
    {
        private readonly IDirectoryEntryFactory _directoryEntryFactory;
        private readonly ComponentLoggerUntypedWrapper<ActiveDirectoryLoggerEventType> _logger;
        private readonly IResourceProvider _englishResourceProvider;
        private readonly ActiveDirectoryGroupMembersProvider _groupMembersProvider;
        private readonly IRoleSidProvider _globalRoleSidProvider;

        public DomainUserMemberOfUserRoleChecker(
            IDirectoryEntryFactory directoryEntryFactory,
            ComponentLoggerUntypedWrapper<ActiveDirectoryLoggerEventType> logger,
            IResourceProvider englishResourceProvider,
            ActiveDirectoryGroupMembersProvider groupMembersProvider,
            IRoleSidProvider globalRoleSidProvider)
        {
            _directoryEntryFactory = directoryEntryFactory;
            _logger = logger;
            _englishResourceProvider = englishResourceProvider;
            _groupMembersProvider = groupMembersProvider;
            _globalRoleSidProvider = globalRoleSidProvider;
        }

        /// <summary>
        /// For example, with GlobalRoleSidProvider, UserRole.Operator resolves its fixed group
        /// name. If no group has that name, GetRoleSid returns null and the &amp;&amp;
        /// short-circuits to false.
        /// </summary>
        public bool IsUserMemberOfRole(SecurityIdentifier userSid, UserRole role)
        {
            var groupSid = _globalRoleSidProvider.GetRoleSid(role);
            return groupSid != null && _groupMembersProvider.IsMember(userSid, groupSid);
        }
    }
}
