/*
 * Declares an empty class that the storage factory parameters carry.
 */
namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class ActiveDirectorySubsetsCacheStub
    {
    }
}
