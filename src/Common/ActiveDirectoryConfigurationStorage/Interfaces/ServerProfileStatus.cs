/*
 * Holds immutable profile details for a server: its name, display name and whether it is in a
 * profile. AlwaysOutOfProfileStatusProvider supplies nulls and false.
 */
namespace Common.ActiveDirectoryConfigurationStorage.Interfaces
{
    public sealed class ServerProfileStatus
    {
        public ServerProfileStatus(string profileName, string profileDisplayName, bool isInProfile)
        {
            ProfileName = profileName;
            ProfileDisplayName = profileDisplayName;
            IsInProfile = isInProfile;
        }

        public string ProfileName { get; }

        public string ProfileDisplayName { get; }

        public bool IsInProfile { get; }
    }
}
