using Enterprise.Configuration.Storage;
using Enterprise.Configuration.SubsetTraits;

namespace Common.Configuration.ConfigurationVersioning
{
    public sealed class PreviousVersionSubsetStotageFactory : ISubsetStorageFactory
    {
        private readonly ISubsetDescriptionProvider _subsetDescriptionProvider;
        private readonly ISubsetStorageFactory[] _previousVersionFactories;

        public PreviousVersionSubsetStotageFactory(ISubsetDescriptionProvider subsetDescriptionProvider, ISubsetStorageFactory[] previousVersionFactories)
        {
            _subsetDescriptionProvider = subsetDescriptionProvider;
            _previousVersionFactories = previousVersionFactories;
        }
    }
}
