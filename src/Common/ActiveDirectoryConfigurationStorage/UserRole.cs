/*
 * Lists four user roles, with implicit values 0 to 3 in declaration order.
 */
namespace Common.ActiveDirectoryConfigurationStorage
{
    public enum UserRole
    {
        ProductAdministrator,
        SecurityOfficer,
        Operator,
        Service
    }
}
