namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class SubsetPermission
    {
    }
}
