// Stand-in for the maker's platform (Enterprise.Configuration.Storage): builds configuration managers and their parameters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Enterprise.Common.Logging;
using Enterprise.Common.XmlSerialization;
using Enterprise.Configuration.Loader;
using Enterprise.Configuration.Persistence;

namespace Enterprise.Configuration.Storage
{
    public static class StorageConfiguration
    {
        public static ICryptographyCodecProvider TransparentCodecProvider => null;

        public static ICryptographyCodecProvider UserSpecificCodecProvider => null;

        public static IConfigurationLoggingAspect NoLoggingAspect => null;

        public static IConfigurationManager Create(IComponentLogger logger, string installationDirectory, IXmlSerializerProvider xmlSerializerProvider, Func<StorageConfigurationParameters, IEnumerable<ISubsetStorageFactory>> storageFactoriesCreator, IConfigurationLoggingAspect loggingAspect, ICryptographyCodecProvider codecProvider, Func<IObjectCreator, ISubsetsProvider> defaultSubsetsProviderCreator)
        {
            var subsetTypeManager = new SubsetTypeManager();
            return new ConfigurationManager(
                storageFactoriesCreator(CreateStorageConfigurationParameters(logger, installationDirectory, xmlSerializerProvider, codecProvider)).ToArray(),
                defaultSubsetsProviderCreator(subsetTypeManager),
                subsetTypeManager);
        }

        public static StorageConfigurationParameters CreateStorageConfigurationParameters(IComponentLogger logger, string installationDirectory, IXmlSerializerProvider xmlSerializerProvider, ICryptographyCodecProvider codecProvider)
            => new StorageConfigurationParameters(
            new XmlSubsetSerializerProvider(new SubsetTypeManager(), xmlSerializerProvider),
            codecProvider,
            logger,
            Path.Combine(installationDirectory, "Configuration"),
            installationDirectory);

        private sealed class ConfigurationManager : IConfigurationManager
        {
            private readonly ISubsetStorageFactory[] _storageFactories;
            private readonly ISubsetsProvider _defaultSubsetsProvider;
            private readonly ISubsetTypeManager _subsetTypeManager;

            public ConfigurationManager(ISubsetStorageFactory[] storageFactories, ISubsetsProvider defaultSubsetsProvider, ISubsetTypeManager subsetTypeManager)
            {
                _storageFactories = storageFactories;
                _defaultSubsetsProvider = defaultSubsetsProvider;
                _subsetTypeManager = subsetTypeManager;
            }

            public T Load<T>()
                => GetStorage(typeof(T)).Load(() => (T)(_defaultSubsetsProvider.GetSubset(typeof(T)) ?? _subsetTypeManager.CreateObject(typeof(T))));

            public void Save<T>(T subset) => GetStorage(typeof(T)).Save(subset);

            public void Modify<T>(Action<T> modification)
            {
                var subset = Load<T>();
                modification(subset);
                Save(subset);
            }

            private ISubsetStorage GetStorage(Type subsetType)
                => _storageFactories.Select(factory => factory.CreateSubsetStorage(subsetType)).First(storage => storage != null);
        }
    }

    public sealed class StorageConfigurationParameters
    {
        public StorageConfigurationParameters(IXmlSubsetSerializerProvider xmlSubsetSerializerProvider, ICryptographyCodecProvider cryptographyCodecProvider, IComponentLogger logger, string configurationPath, string installationPath)
        {
            XmlSubsetSerializerProvider = xmlSubsetSerializerProvider;
            CryptographyCodecProvider = cryptographyCodecProvider;
            Logger = logger;
            ConfigurationPath = configurationPath;
            InstallationPath = installationPath;
        }

        public IXmlSubsetSerializerProvider XmlSubsetSerializerProvider { get; }

        public ICryptographyCodecProvider CryptographyCodecProvider { get; }

        public IComponentLogger Logger { get; }

        public string ConfigurationPath { get; }

        public string InstallationPath { get; }
    }
}
