/*
 * Supplies the profile state of the current server.
 */
namespace Common.ActiveDirectoryConfigurationStorage.Interfaces
{
    public interface IServerProfileStatusProvider
    {
        ServerProfileStatus GetServerProfileStatus();
    }
}
