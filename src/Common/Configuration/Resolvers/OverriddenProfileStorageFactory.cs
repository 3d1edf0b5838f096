/*
 * Keeps a configuration path, a server profile status provider, serializable storage parameters,
 * subset descriptions and the force-install-server flag, all fixed at construction.
 */
using Common.ActiveDirectoryConfigurationStorage.Interfaces;
using Enterprise.Configuration.Storage;
using Enterprise.Configuration.SubsetTraits;

namespace Common.Configuration.Resolvers
{
    public sealed class OverriddenProfileStorageFactory
    {
        private readonly string _configurationPath;
        /// <summary>
        /// The provider object is held rather than a snapshot of its status, so any later reader
        /// sees the status current at that moment.
        /// </summary>
        private readonly IServerProfileStatusProvider _profileStatusProvider;
        private readonly SerializableConfigurationStorageFactoryParameters _parameters;
        private readonly ISubsetDescriptionProvider _subsetDescriptionProvider;
        /// <summary>
        /// SubsetStorageFactoryGlobalResolverArguments holds its own copy of this flag. Each is set
        /// separately, so both must receive the same value to agree.
        /// </summary>
        private readonly bool _forceInstallServer;

        public OverriddenProfileStorageFactory(
            string configurationPath, IServerProfileStatusProvider profileStatusProvider,
            SerializableConfigurationStorageFactoryParameters parameters, ISubsetDescriptionProvider subsetDescriptionProvider,
            bool forceInstallServer)
        {
            _configurationPath = configurationPath;
            _profileStatusProvider = profileStatusProvider;
            _parameters = parameters;
            _subsetDescriptionProvider = subsetDescriptionProvider;
            _forceInstallServer = forceInstallServer;
        }
    }
}
