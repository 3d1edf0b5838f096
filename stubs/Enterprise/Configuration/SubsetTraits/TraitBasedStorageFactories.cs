// Stand-in for the maker's platform (Enterprise.Configuration.SubsetTraits): storage factories chosen by subset traits.
using Enterprise.Common.Logging;
using Enterprise.Configuration.Storage;

namespace Enterprise.Configuration.SubsetTraits
{
    public sealed class TraitBasedFileStorageFactory
    {
        private readonly string _configurationPath;
        private readonly SerializableConfigurationStorageFactoryParameters _parameters;
        private readonly ISubsetDescriptionProvider _subsetDescriptionProvider;

        public TraitBasedFileStorageFactory(string configurationPath, SerializableConfigurationStorageFactoryParameters parameters, ISubsetDescriptionProvider subsetDescriptionProvider)
        {
            _configurationPath = configurationPath;
            _parameters = parameters;
            _subsetDescriptionProvider = subsetDescriptionProvider;
        }
    }

    public sealed class TraitBasedExplicitStorageFactoryProvider
    {
        private readonly ISubsetDescriptionProvider _subsetDescriptionProvider;

        public TraitBasedExplicitStorageFactoryProvider(ISubsetDescriptionProvider subsetDescriptionProvider)
        {
            _subsetDescriptionProvider = subsetDescriptionProvider;
        }
    }

    public sealed class TraitBasedRegistryStorageFactory
    {
        private readonly ISubsetTypeManager _subsetTypeManager;
        private readonly ISubsetDescriptionProvider _subsetDescriptionProvider;
        private readonly IComponentLogger _logger;

        public TraitBasedRegistryStorageFactory(ISubsetTypeManager subsetTypeManager, ISubsetDescriptionProvider subsetDescriptionProvider, IComponentLogger logger)
        {
            _subsetTypeManager = subsetTypeManager;
            _subsetDescriptionProvider = subsetDescriptionProvider;
            _logger = logger;
        }
    }
}
