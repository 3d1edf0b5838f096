/*
 * Maps each user role to a fixed group name and resolves that name to a SID through the directory
 * entry factory on every call, with no caching. If several groups share the name, the first result
 * is used; if none exists, the SID is null. The same name strings also appear in
 * ActiveDirectoryContainerAccessRightsSetter and DirectoryEntryFactoryExtensions, so a rename has
 * to be made in each place.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using Common.ActiveDirectoryConfigurationStorage.Interfaces;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class GlobalRoleSidProvider : IRoleSidProvider
    {
        /// <summary>
        /// Exactly four roles are covered, and GetRoleSid with any other UserRole value throws
        /// KeyNotFoundException from the indexer.
        /// </summary>
        private static readonly Dictionary<UserRole, string> GroupNames = new Dictionary<UserRole, string>
        {
            { UserRole.ProductAdministrator, "Renvilia Administrators" },
            { UserRole.SecurityOfficer, "Renvilia AV Security Officers" },
            { UserRole.Operator, "Renvilia AV Operators" },
            { UserRole.Service, "Renvilia Watchdog Service" }
        };

        private readonly IDirectoryEntryFactory _directoryEntryFactory;
        private readonly IResourceProvider _englishResourceProvider;
        private readonly ComponentLoggerUntypedWrapper<ActiveDirectoryLoggerEventType> _logger;

        public GlobalRoleSidProvider(
            IDirectoryEntryFactory directoryEntryFactory,
            IResourceProvider englishResourceProvider,
            ComponentLoggerUntypedWrapper<ActiveDirectoryLoggerEventType> logger)
        {
            _directoryEntryFactory = directoryEntryFactory;
            _englishResourceProvider = englishResourceProvider;
            _logger = logger;
        }

        public SecurityIdentifier GetRoleSid(UserRole role) => GetGroupSid(GroupNames[role]);

        /// <summary>
        /// A name that matches no group gives an empty sequence, so FirstOrDefault returns null.
        /// </summary>
        public SecurityIdentifier GetGroupSid(string groupName)
            => _directoryEntryFactory.GetGroupsFromAd(groupName).Select(group => group.SecurityIdentifier).FirstOrDefault();
    }
}
