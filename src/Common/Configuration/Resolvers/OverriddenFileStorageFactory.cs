/*
 * Keeps a configuration path, serializable storage parameters and the subset description provider,
 * all fixed at construction. The path is taken as given, with no check on its form or existence.
 */
using Enterprise.Configuration.Storage;
using Enterprise.Configuration.SubsetTraits;

namespace Common.Configuration.Resolvers
{
    public sealed class OverriddenFileStorageFactory
    {
        private readonly string _configurationPath;
        private readonly SerializableConfigurationStorageFactoryParameters _parameters;
        private readonly ISubsetDescriptionProvider _subsetDescriptionProvider;

        public OverriddenFileStorageFactory(
            string configurationPath, SerializableConfigurationStorageFactoryParameters parameters,
            ISubsetDescriptionProvider subsetDescriptionProvider)
        {
            _configurationPath = configurationPath;
            _parameters = parameters;
            _subsetDescriptionProvider = subsetDescriptionProvider;
        }
    }
}
