namespace Common.ActiveDirectoryConfigurationStorage.Interfaces
{
    public interface IRoleSidProvider
    {
    }
}
