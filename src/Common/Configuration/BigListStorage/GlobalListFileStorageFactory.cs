/*
 * Keeps a trait-based file storage factory, the subset type manager and the machine's full name,
 * all fixed at construction. The name is a plain string, so its format is whatever the caller
 * supplies.
 */
using Enterprise.Configuration;
using Enterprise.Configuration.SubsetTraits;

namespace Common.Configuration.BigListStorage
{
    public sealed class GlobalListFileStorageFactory
    {
        private readonly TraitBasedFileStorageFactory _fileStorageFactory;
        private readonly ISubsetTypeManager _subsetTypeManager;
        private readonly string _fullMachineName;

        public GlobalListFileStorageFactory(TraitBasedFileStorageFactory fileStorageFactory, ISubsetTypeManager subsetTypeManager, string fullMachineName)
        {
            _fileStorageFactory = fileStorageFactory;
            _subsetTypeManager = subsetTypeManager;
            _fullMachineName = fullMachineName;
        }
    }
}
