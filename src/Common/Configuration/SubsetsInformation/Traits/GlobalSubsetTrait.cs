/*
 * Empty marker type; InstallerStorageFactoryResolver sends subsets carrying it to global directory
 * storage.
 */
namespace Common.Configuration.SubsetsInformation.Traits
{
    public sealed class GlobalSubsetTrait
    {
    }
}
