using Enterprise.Configuration.SubsetTraits;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class SubsetNameGetter : ISubsetNameGetter
    {
        private readonly ISubsetDescriptionProvider _subsetDescriptionProvider;
        private readonly string _productVersion;

        public SubsetNameGetter(ISubsetDescriptionProvider subsetDescriptionProvider, string productVersion)
        {
            _subsetDescriptionProvider = subsetDescriptionProvider;
            _productVersion = productVersion;
        }
    }
}
