namespace Common.ActiveDirectoryConfigurationStorage
{
    public enum UserRole
    {
        ProductAdministrator
    }
}
