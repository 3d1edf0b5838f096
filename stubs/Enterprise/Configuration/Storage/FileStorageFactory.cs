// Stand-in for the maker's platform (Enterprise.Configuration.Storage): file storage of subsets (an XML file per subset).
using System;
using System.IO;
using Enterprise.Common.Logging;
using Enterprise.Configuration.Persistence;

namespace Enterprise.Configuration.Storage
{
    public sealed class SerializableConfigurationStorageFactoryParameters
    {
        public SerializableConfigurationStorageFactoryParameters(IXmlSubsetSerializerProvider xmlSubsetSerializerProvider, ICryptographyCodecProvider codecProvider, IComponentLogger logger)
        {
            XmlSubsetSerializerProvider = xmlSubsetSerializerProvider;
            CodecProvider = codecProvider;
            Logger = logger;
        }

        public IXmlSubsetSerializerProvider XmlSubsetSerializerProvider { get; }

        public ICryptographyCodecProvider CodecProvider { get; }

        public IComponentLogger Logger { get; }
    }

    public sealed class FileStorageFactory : ISubsetStorageFactory
    {
        private readonly string _configurationPath;
        private readonly SerializableConfigurationStorageFactoryParameters _parameters;

        public FileStorageFactory(string configurationPath, SerializableConfigurationStorageFactoryParameters parameters)
        {
            _configurationPath = configurationPath;
            _parameters = parameters;
        }

        public ISubsetStorage CreateSubsetStorage(Type subsetType)
        {
            var path = Path.Combine(_configurationPath, subsetType.Name + ".xml");
            return new SubsetStorage(
                _parameters.XmlSubsetSerializerProvider.CreateSubsetSerializer(subsetType),
                () => File.Exists(path) ? File.ReadAllText(path) : null,
                data =>
                {
                    Directory.CreateDirectory(_configurationPath);
                    File.WriteAllText(path, data);
                });
        }
    }
}
