/*
 * Holds, in readonly fields set once by the constructor, the subset description provider, the
 * directory storage parameters bundle, a BigListStorageChooser, a trait-based file storage
 * factory, an XML serializer provider and the directory subsets cache.
 * SubsetStorageFactoryGlobalResolverArguments carries an instance among its factories.
 */
using Common.ActiveDirectoryConfigurationStorage;
using Enterprise.Configuration.Persistence;
using Enterprise.Configuration.SubsetTraits;

namespace Common.Configuration.BigListStorage
{
    public sealed class BigListSubsetStorageFactory
    {
        private readonly ISubsetDescriptionProvider _subsetDescriptionProvider;
        private readonly ActiveDirectoryBigListSubsetStorageParameters _parameters;
        private readonly BigListStorageChooser _bigListStorageChooser;
        private readonly TraitBasedFileStorageFactory _fileStorageFactory;
        private readonly IXmlSubsetSerializerProvider _xmlSubsetSerializerProvider;
        /// <summary>
        /// ServiceSideBigListSubsetModifierFactory also takes an ActiveDirectorySubsetsCacheStub.
        /// If both receive the same reference, they see the same cache object.
        /// </summary>
        private readonly ActiveDirectorySubsetsCacheStub _activeDirectorySubsetsCache;

        public BigListSubsetStorageFactory(
            ISubsetDescriptionProvider subsetDescriptionProvider, ActiveDirectoryBigListSubsetStorageParameters parameters,
            BigListStorageChooser bigListStorageChooser, TraitBasedFileStorageFactory fileStorageFactory,
            IXmlSubsetSerializerProvider xmlSubsetSerializerProvider, ActiveDirectorySubsetsCacheStub activeDirectorySubsetsCache)
        {
            _subsetDescriptionProvider = subsetDescriptionProvider;
            _parameters = parameters;
            _bigListStorageChooser = bigListStorageChooser;
            _fileStorageFactory = fileStorageFactory;
            _xmlSubsetSerializerProvider = xmlSubsetSerializerProvider;
            _activeDirectorySubsetsCache = activeDirectorySubsetsCache;
        }
    }
}
