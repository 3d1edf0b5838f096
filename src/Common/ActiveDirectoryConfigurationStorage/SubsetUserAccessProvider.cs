/*
 * Builds the directory permission list for a subset type by joining role-based access from the
 * role access provider with read access for each named security group. One global SID provider
 * resolves every role and group, and any entry whose SID comes back null is dropped. The class
 * keeps four collaborators from construction, and GetGlobalSubsetPermissions draws on two of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.ActiveDirectoryConfigurationStorage.Interfaces;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Configuration.SubsetTraits;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class SubsetUserAccessProvider
    {
        private readonly ProfileRoleSidProviderFactory _profileRoleSidProviderFactory;
        private readonly IRoleSidProvider _globalRoleSidProvider;
        private readonly SubsetRoleAccessProvider _subsetRoleAccessProvider;
        private readonly ISubsetDescriptionProvider _subsetDescriptionProvider;

        public SubsetUserAccessProvider(
            ProfileRoleSidProviderFactory profileRoleSidProviderFactory,
            IRoleSidProvider globalRoleSidProvider,
            SubsetRoleAccessProvider subsetRoleAccessProvider,
            ISubsetDescriptionProvider subsetDescriptionProvider)
        {
            _profileRoleSidProviderFactory = profileRoleSidProviderFactory;
            _globalRoleSidProvider = globalRoleSidProvider;
            _subsetRoleAccessProvider = subsetRoleAccessProvider;
            _subsetDescriptionProvider = subsetDescriptionProvider;
        }

        public IEnumerable<SubsetPermission> GetGlobalSubsetPermissions(Type subsetType, string[] securityGroupNames)
        {
            // Each role/access pair from the role access provider becomes a permission for that
            // role's SID, carrying the paired access level unchanged.
            var rolePermissions = _subsetRoleAccessProvider.GetRoleAccess(subsetType)
                .Select(role => new SubsetPermission(_globalRoleSidProvider.GetRoleSid(role.Key), role.Value));
            // Every named group gets Read access, whatever the roles grant. A null array makes
            // Select throw, and an empty array adds no group entries.
            var groupPermissions = securityGroupNames
                .Select(groupName => new SubsetPermission(_globalRoleSidProvider.GetGroupSid(groupName), ActiveDirectoryAccess.Read));
            // ToArray runs both lazy queries once, so callers get a fixed snapshot. Example: one
            // role plus groups ["A","B"], where B resolves to a null SID, gives two permissions.
            return rolePermissions.Concat(groupPermissions).Where(permission => permission.Sid != null).ToArray();
        }
    }
}
