/*
 * Bundles the directory entry factory, the subset type manager and the service-side big-list
 * modifier factory into one immutable object. They can then travel together as the single
 * parameters argument that BigListSubsetStorageFactory takes.
 */
using Enterprise.Common.ActiveDirectory;
using Enterprise.Configuration;

namespace Common.Configuration.BigListStorage
{
    public sealed class ActiveDirectoryBigListSubsetStorageParameters
    {
        public ActiveDirectoryBigListSubsetStorageParameters(
            IDirectoryEntryFactory directoryEntryFactory, ISubsetTypeManager subsetTypeManager,
            ServiceSideBigListSubsetModifierFactory modifierFactory)
        {
            // Arguments are stored as given, with no null checks, so a null surfaces only where a
            // property is later read.
            DirectoryEntryFactory = directoryEntryFactory;
            SubsetTypeManager = subsetTypeManager;
            ModifierFactory = modifierFactory;
        }

        public IDirectoryEntryFactory DirectoryEntryFactory { get; }

        public ISubsetTypeManager SubsetTypeManager { get; }

        public ServiceSideBigListSubsetModifierFactory ModifierFactory { get; }
    }
}
