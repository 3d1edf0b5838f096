/*
 * Tells whether a user, given by SID, belongs to a role.
 */
using System.Security.Principal;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public interface IDomainUserMemberOfUserRoleChecker
    {
        bool IsUserMemberOfRole(SecurityIdentifier userSid, UserRole role);
    }
}
