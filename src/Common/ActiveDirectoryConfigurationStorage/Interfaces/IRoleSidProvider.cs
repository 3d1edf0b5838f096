/*
 * Resolves a role, or a group given by name, to a group SID.
 */
using System.Security.Principal;

namespace Common.ActiveDirectoryConfigurationStorage.Interfaces
{
    public interface IRoleSidProvider
    {
        SecurityIdentifier GetRoleSid(UserRole role);

        SecurityIdentifier GetGroupSid(string groupName);
    }
}
