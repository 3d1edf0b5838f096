/*
 * Chooses the storage behind each subset type during installation. Registry storage wins first.
 * Failing that, and with directory storage permitted, traits choose global, profile or
 * identifiable directory storage, and file storage takes the rest. Profile status is read at call
 * time, so a server joining or leaving a profile changes the results of later calls.
 */
using System;
using Common.ActiveDirectoryConfigurationStorage;
using Common.Configuration.SubsetsInformation.Traits;
using Common.Dag;
using Enterprise.Common.Logging;
using Enterprise.Configuration.Storage;
using Enterprise.Configuration.SubsetTraits;

namespace Common.Configuration.Resolvers
{
    public sealed class InstallerStorageFactoryResolver
    {
        private readonly ISubsetDescriptionProvider _subsetDescriptionProvider;
        private readonly SubsetStorageFactoryGlobalResolverArguments _arguments;
        private readonly TraitBasedRegistryStorageFactory _registryStorageFactory;

        public InstallerStorageFactoryResolver(
            ISubsetDescriptionProvider subsetDescriptionProvider, IComponentLogger logger,
            SubsetStorageFactoryGlobalResolverArguments globalResolverArguments, ExchangeClusterStatusProvider clusterStatusProvider,
            ClusteredSubsetsActiveDirectoryStorageFactory clusteredStorageFactory, TraitBasedRegistryStorageFactory registryStorageFactory)
        {
            _subsetDescriptionProvider = subsetDescriptionProvider;
            _arguments = globalResolverArguments;
            _registryStorageFactory = registryStorageFactory;
        }

        // Registry subsets in the registry; global and identifiable ones in the directory unless there is none or the server is forced to stand alone; the rest in files.
        public ISubsetStorage CreateSubsetStorage(Type subsetType)
        {
            // A null from the registry factory means it does not take this type; only then are the
            // directory checks run.
            var storage = _registryStorageFactory.CreateSubsetStorage(subsetType);
            if (storage == null && _arguments.PartitionResolver.IsActiveDirectoryAvailable && !_arguments.ForceInstallServer)
            {
                // Global is tested before identifiable, so a type carrying both traits goes to
                // global directory storage.
                if (_subsetDescriptionProvider.HasTrait<GlobalSubsetTrait>(subsetType))
                {
                    storage = _arguments.GlobalActiveDirectoryStorageFactory.CreateSubsetStorage(subsetType);
                }
                else if (_subsetDescriptionProvider.HasTrait<IdentifiableSubsetTrait>(subsetType))
                {
                    // Example: an identifiable type on a server whose status says IsInProfile goes
                    // to profile storage; on a server outside any profile it goes to identifiable
                    // storage.
                    storage = _arguments.ProfileStatusProvider.GetServerProfileStatus().IsInProfile
                        ? _arguments.ProfileStorageFactory.CreateSubsetStorage(subsetType)
                        : _arguments.IdentifiableSubsetStorageFactory.CreateSubsetStorage(subsetType);
                }
            }
            // Any null left by the registry or directory branches falls through to file storage,
            // so that factory decides the result for every unmatched type.
            return storage ?? _arguments.FileStorageFactory.CreateSubsetStorage(subsetType);
        }
    }
}
