/*
 * Returns the same access table for every subset type: full control for product administrators,
 * security officers and the service role, and read access for operators. The subset type does not
 * affect the result, and each call builds a new dictionary, so a caller's changes do not affect
 * later calls.
 */
using System;
using System.Collections.Generic;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Configuration.SubsetTraits;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class SubsetRoleAccessProvider
    {
        private readonly ISubsetDescriptionProvider _subsetDescriptionProvider;

        public SubsetRoleAccessProvider(ISubsetDescriptionProvider subsetDescriptionProvider)
        {
            _subsetDescriptionProvider = subsetDescriptionProvider;
        }

        public IDictionary<UserRole, ActiveDirectoryAccess> GetRoleAccess(Type subsetType)
        {
            return new Dictionary<UserRole, ActiveDirectoryAccess>
            {
                { UserRole.ProductAdministrator, ActiveDirectoryAccess.FullControl },
                { UserRole.SecurityOfficer, ActiveDirectoryAccess.FullControl },
                { UserRole.Service, ActiveDirectoryAccess.FullControl },
                { UserRole.Operator, ActiveDirectoryAccess.Read }
            };
        }
    }
}
