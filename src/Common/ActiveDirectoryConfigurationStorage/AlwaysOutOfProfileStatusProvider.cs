/*
 * Reports every server as outside any profile, with a null profile name and a null display name.
 */
using Common.ActiveDirectoryConfigurationStorage.Interfaces;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class AlwaysOutOfProfileStatusProvider : IServerProfileStatusProvider
    {
        public ServerProfileStatus GetServerProfileStatus() => new ServerProfileStatus(null, null, false);
    }
}
