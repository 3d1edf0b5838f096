// Stand-in for the maker's platform (Enterprise.Configuration.SubsetTraits): storage factories chosen by subset traits.
using System;
using Enterprise.Common.Logging;
using Enterprise.Configuration.Persistence;
using Enterprise.Configuration.Storage;
using Microsoft.Win32;

namespace Enterprise.Configuration.SubsetTraits
{
    public sealed class TraitBasedFileStorageFactory : ISubsetStorageFactory
    {
        private readonly FileStorageFactory _fileStorageFactory;

        public TraitBasedFileStorageFactory(string configurationPath, SerializableConfigurationStorageFactoryParameters parameters, ISubsetDescriptionProvider subsetDescriptionProvider)
            => _fileStorageFactory = new FileStorageFactory(configurationPath, parameters);

        public ISubsetStorage CreateSubsetStorage(Type subsetType) => _fileStorageFactory.CreateSubsetStorage(subsetType);
    }

    public sealed class TraitBasedExplicitStorageFactoryProvider
    {
        private readonly ISubsetDescriptionProvider _subsetDescriptionProvider;

        public TraitBasedExplicitStorageFactoryProvider(ISubsetDescriptionProvider subsetDescriptionProvider)
            => _subsetDescriptionProvider = subsetDescriptionProvider;
    }

    public sealed class TraitBasedRegistryStorageFactory : ISubsetStorageFactory
    {
        private const string KeyName = @"HKEY_LOCAL_MACHINE\SOFTWARE\DaldarioLab\Renvilia\Configuration";

        private readonly ISubsetTypeManager _subsetTypeManager;
        private readonly ISubsetDescriptionProvider _subsetDescriptionProvider;

        public TraitBasedRegistryStorageFactory(ISubsetTypeManager subsetTypeManager, ISubsetDescriptionProvider subsetDescriptionProvider, IComponentLogger logger)
        {
            _subsetTypeManager = subsetTypeManager;
            _subsetDescriptionProvider = subsetDescriptionProvider;
        }

        public ISubsetStorage CreateSubsetStorage(Type subsetType) => _subsetDescriptionProvider.HasTrait<RegistrySubsetTrait>(subsetType)
            ? new SubsetStorage(
                new XmlSubsetSerializerProvider(_subsetTypeManager, null).CreateSubsetSerializer(subsetType),
                () => Registry.GetValue(KeyName, subsetType.Name, null) as string,
                data => Registry.SetValue(KeyName, subsetType.Name, data))
            : null;
    }
}
