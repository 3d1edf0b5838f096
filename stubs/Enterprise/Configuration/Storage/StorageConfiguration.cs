// Stand-in for the maker's platform (Enterprise.Configuration.Storage): builds configuration managers and their parameters.
using System;
using System.Collections.Generic;
using Enterprise.Common.Logging;
using Enterprise.Common.XmlSerialization;
using Enterprise.Configuration.Loader;
using Enterprise.Configuration.Persistence;

namespace Enterprise.Configuration.Storage
{
    public static class StorageConfiguration
    {
        public static ICryptographyCodecProvider TransparentCodecProvider
        {
            get { throw new NotImplementedException(); }
        }

        public static ICryptographyCodecProvider UserSpecificCodecProvider
        {
            get { throw new NotImplementedException(); }
        }

        public static IConfigurationLoggingAspect NoLoggingAspect
        {
            get { throw new NotImplementedException(); }
        }

        public static IConfigurationManager Create(IComponentLogger logger, string installationDirectory, IXmlSerializerProvider xmlSerializerProvider, Func<StorageConfigurationParameters, IEnumerable<ISubsetStorageFactory>> storageFactoriesCreator, IConfigurationLoggingAspect loggingAspect, ICryptographyCodecProvider codecProvider, Func<IObjectCreator, ISubsetsProvider> defaultSubsetsProviderCreator)
        {
            throw new NotImplementedException();
        }

        public static StorageConfigurationParameters CreateStorageConfigurationParameters(IComponentLogger logger, string installationDirectory, IXmlSerializerProvider xmlSerializerProvider, ICryptographyCodecProvider codecProvider)
        {
            throw new NotImplementedException();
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
