using Enterprise.Common.Localizing;
using Enterprise.Configuration;
using Enterprise.Configuration.Loader;

namespace Common.Configuration
{
    public sealed class RenviliaDefaultSubsetProvider : ISubsetsProvider
    {
        private readonly ISubsetTypeManager _subsetTypeManager;
        private readonly IResourceProvider _englishResourceProvider;

        public RenviliaDefaultSubsetProvider(ISubsetTypeManager subsetTypeManager, IResourceProvider englishResourceProvider)
        {
            _subsetTypeManager = subsetTypeManager;
            _englishResourceProvider = englishResourceProvider;
        }
    }
}
