/*
 * Carries the inputs of a configuration upgrade and performs the copy step that both upgraders
 * share. For each subset type, it loads from previous-version storage and saves that data to
 * current storage only when current storage has none. ConfigurationUpgrader and
 * GlobalVersionedConfigurationUpgrader differ only in the list of types they pass in.
 * CopyMissingSubsets reads just the two storage factories; the other values are exposed as
 * read-only properties.
 */
using System;
using System.Collections.Generic;
using Enterprise.Common.Logging;
using Enterprise.Configuration;
using Enterprise.Configuration.Storage;
using Enterprise.Configuration.SubsetTraits;

namespace Common.Configuration.ConfigurationVersioning
{
    public sealed class ConfigurationUpgraderParameters
    {
        public ConfigurationUpgraderParameters(
            Version installingVersion, IConfigurationManager configurationManager, IComponentLogger logger, ISubsetUpgrader[] subsetUpgraders,
            ISubsetDescriptionProvider subsetDescriptionProvider, ISubsetStorageFactory currentStorageFactory,
            ISubsetStorageFactory previousVersionStorageFactory, bool useConfigurationAndDataSavedFromLastInstallation)
        {
            InstallingVersion = installingVersion;
            ConfigurationManager = configurationManager;
            Logger = logger;
            SubsetUpgraders = subsetUpgraders;
            SubsetDescriptionProvider = subsetDescriptionProvider;
            CurrentStorageFactory = currentStorageFactory;
            PreviousVersionStorageFactory = previousVersionStorageFactory;
            UseConfigurationAndDataSavedFromLastInstallation = useConfigurationAndDataSavedFromLastInstallation;
        }

        public Version InstallingVersion { get; }

        public IConfigurationManager ConfigurationManager { get; }

        public IComponentLogger Logger { get; }

        public ISubsetUpgrader[] SubsetUpgraders { get; }

        public ISubsetDescriptionProvider SubsetDescriptionProvider { get; }

        public ISubsetStorageFactory CurrentStorageFactory { get; }

        public ISubsetStorageFactory PreviousVersionStorageFactory { get; }

        public bool UseConfigurationAndDataSavedFromLastInstallation { get; }

        /// <summary>
        /// Current data is never overwritten here, so a repeat run changes nothing: the second pass
        /// finds every copied subset already present.
        /// </summary>
        public void CopyMissingSubsets(IEnumerable<Type> subsetTypes)
        {
            foreach (var subsetType in subsetTypes)
            {
                // Load gets a fallback returning null, and the check below treats null as "no
                // subset". The previous-version storage is read before the current storage is
                // created.
                var previous = PreviousVersionStorageFactory.CreateSubsetStorage(subsetType).Load<object>(() => null);
                var current = CurrentStorageFactory.CreateSubsetStorage(subsetType);
                // Because && short-circuits, the current storage is loaded only when previous data
                // exists. Example: previous has data and current has none, so the data is saved.
                // If current has data, or previous has none, nothing is written.
                if (previous != null && current.Load<object>(() => null) == null)
                {
                    current.Save(previous);
                }
            }
        }
    }
}
