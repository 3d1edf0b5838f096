/*
 * Collects ten collaborators in readonly fields at construction. They cover directory entries, XML
 * serialization, file storage, per-user subset permissions, the big-list storage chooser, subset
 * containers, default subsets, update notification, audit data from the current Windows identity
 * and the directory subsets cache. ActiveDirectoryBigListSubsetStorageParameters takes this
 * factory as an argument, so build order matters: SubsetUserAccessProvider and
 * BigListStorageChooser come first, then this factory, then the parameters bundle.
 */
using Common.ActiveDirectoryConfigurationStorage;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Configuration;
using Enterprise.Configuration.Loader;
using Enterprise.Configuration.Persistence;
using Enterprise.Configuration.Storage;
using Enterprise.Configuration.SubsetTraits;
using Enterprise.Configuration.UpdateNotifications;

namespace Common.Configuration.BigListStorage
{
    public sealed class ServiceSideBigListSubsetModifierFactory
    {
        private readonly IDirectoryEntryFactory _directoryEntryFactory;
        private readonly IXmlSubsetSerializerProvider _xmlSubsetSerializerProvider;
        private readonly TraitBasedFileStorageFactory _fileStorageFactory;
        /// <summary>
        /// SubsetUserAccessProvider's GetGlobalSubsetPermissions filters out entries with a null
        /// SID, so permissions obtained through it always carry a SID.
        /// </summary>
        private readonly SubsetUserAccessProvider _subsetUserAccessProvider;
        private readonly BigListStorageChooser _bigListStorageChooser;
        private readonly ISubsetContainerManager _subsetContainerManager;
        /// <summary>
        /// The default subsets provider is typed by interface, so a RenviliaDefaultSubsetProvider
        /// can fill it. That implementation returns null for any subset type it does not recognize.
        /// </summary>
        private readonly ISubsetsProvider _defaultSubsetsProvider;
        private readonly SubsetUpdatingNotifier _subsetUpdatingNotifier;
        private readonly CurrentWindowsIdentityAuditDataProvider _auditDataProvider;
        private readonly ActiveDirectorySubsetsCacheStub _activeDirectorySubsetsCache;

        public ServiceSideBigListSubsetModifierFactory(
            IDirectoryEntryFactory directoryEntryFactory, IXmlSubsetSerializerProvider xmlSubsetSerializerProvider,
            TraitBasedFileStorageFactory fileStorageFactory, SubsetUserAccessProvider subsetUserAccessProvider,
            BigListStorageChooser bigListStorageChooser, ISubsetContainerManager subsetContainerManager, ISubsetsProvider defaultSubsetsProvider,
            SubsetUpdatingNotifier subsetUpdatingNotifier, CurrentWindowsIdentityAuditDataProvider auditDataProvider,
            ActiveDirectorySubsetsCacheStub activeDirectorySubsetsCache)
        {
            _directoryEntryFactory = directoryEntryFactory;
            _xmlSubsetSerializerProvider = xmlSubsetSerializerProvider;
            _fileStorageFactory = fileStorageFactory;
            _subsetUserAccessProvider = subsetUserAccessProvider;
            _bigListStorageChooser = bigListStorageChooser;
            _subsetContainerManager = subsetContainerManager;
            _defaultSubsetsProvider = defaultSubsetsProvider;
            _subsetUpdatingNotifier = subsetUpdatingNotifier;
            _auditDataProvider = auditDataProvider;
            _activeDirectorySubsetsCache = activeDirectorySubsetsCache;
        }
    }
}
