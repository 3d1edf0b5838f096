/*
 * Empty marker type; InstallerStorageFactoryResolver sends subsets carrying it to profile or
 * identifiable storage.
 */
namespace Common.Configuration.SubsetsInformation.Traits
{
    public sealed class IdentifiableSubsetTrait
    {
    }
}
