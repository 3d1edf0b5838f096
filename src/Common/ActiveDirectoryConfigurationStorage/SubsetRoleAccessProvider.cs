using Enterprise.Configuration.SubsetTraits;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class SubsetRoleAccessProvider
    {
        private readonly ISubsetDescriptionProvider _subsetDescriptionProvider;

        public SubsetRoleAccessProvider(ISubsetDescriptionProvider subsetDescriptionProvider)
        {
            _subsetDescriptionProvider = subsetDescriptionProvider;
        }
    }
}
