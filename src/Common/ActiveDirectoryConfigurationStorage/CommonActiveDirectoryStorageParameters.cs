/*
 * Gathers into one immutable object the services and values that each directory-backed subset
 * storage and its factories need. ActiveDirectoryIdentifiableConfigurationStorage uses
 * SubsetNameGetter and WellKnownActiveDirectoryPathsProvider to build distinguished names. It uses
 * DirectoryEntryFactory to check for and open objects, and SubsetContainerManager to create them
 * on write. ServerIdentifier is the only computed member: each read asks the identity provider
 * again.
 */
using System;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;
using Enterprise.Configuration;
using Enterprise.Configuration.Storage;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public sealed class CommonActiveDirectoryStorageParameters
    {
        public CommonActiveDirectoryStorageParameters(
            ComponentLoggerUntypedWrapper<ActiveDirectoryStorageLoggerEvents> logger,
            IResourceProvider resourceProvider,
            IExchangeServerIdentityProvider exchangeServerIdentityProvider,
            IDirectoryEntryFactory directoryEntryFactory,
            IWellKnownActiveDirectoryPathsProvider wellKnownActiveDirectoryPathsProvider,
            string fullMachineName,
            ISubsetNameGetter subsetNameGetter,
            SubsetUserAccessProvider subsetUserAccessProvider,
            Func<IConfigurationManager> configurationManagerFactory,
            ISubsetContainerManager subsetContainerManager)
        {
            Logger = logger;
            ResourceProvider = resourceProvider;
            ExchangeServerIdentityProvider = exchangeServerIdentityProvider;
            DirectoryEntryFactory = directoryEntryFactory;
            WellKnownActiveDirectoryPathsProvider = wellKnownActiveDirectoryPathsProvider;
            FullMachineName = fullMachineName;
            SubsetNameGetter = subsetNameGetter;
            SubsetUserAccessProvider = subsetUserAccessProvider;
            ConfigurationManagerFactory = configurationManagerFactory;
            SubsetContainerManager = subsetContainerManager;
        }

        public ComponentLoggerUntypedWrapper<ActiveDirectoryStorageLoggerEvents> Logger { get; }

        public IResourceProvider ResourceProvider { get; }

        public IExchangeServerIdentityProvider ExchangeServerIdentityProvider { get; }

        public IDirectoryEntryFactory DirectoryEntryFactory { get; }

        public IWellKnownActiveDirectoryPathsProvider WellKnownActiveDirectoryPathsProvider { get; }

        public string FullMachineName { get; }

        public ISubsetNameGetter SubsetNameGetter { get; }

        public SubsetUserAccessProvider SubsetUserAccessProvider { get; }

        /// <summary>
        /// This is a factory rather than an instance, so a configuration manager is made only when
        /// the holder invokes it.
        /// </summary>
        public Func<IConfigurationManager> ConfigurationManagerFactory { get; }

        public ISubsetContainerManager SubsetContainerManager { get; }

        /// <summary>
        /// IdentifiableSubsetStorageFactory reads this once for each storage it creates, and that
        /// storage keeps the value as a plain string from then on.
        /// </summary>
        public string ServerIdentifier => ExchangeServerIdentityProvider.ServerIdentifier;
    }
}
