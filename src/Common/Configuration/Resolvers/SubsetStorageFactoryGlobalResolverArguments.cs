/*
 * Bundles what storage resolution consults: server profile status, the force-install flag,
 * directory availability, a subset exclusion predicate, and factories for files, profiles, global
 * directory data, global lists, identifiable subsets and big lists. Values are set once and
 * exposed read-only, so one instance can be shared. InstallerStorageFactoryResolver reads the
 * profile status, the force flag, the partition resolver and four of the factories to route each
 * type.
 */
using System;
using Common.ActiveDirectoryConfigurationStorage;
using Common.ActiveDirectoryConfigurationStorage.Interfaces;
using Common.Configuration.BigListStorage;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Configuration.SubsetTraits;

namespace Common.Configuration.Resolvers
{
    public sealed class SubsetStorageFactoryGlobalResolverArguments
    {
        /// <summary>
        /// Every argument is stored as given, with no null checks, so a missing dependency fails
        /// only where a resolver first uses it.
        /// </summary>
        public SubsetStorageFactoryGlobalResolverArguments(
            IServerProfileStatusProvider profileStatusProvider, bool forceInstallServer, IActiveDirectoryPartitionResolver partitionResolver,
            Func<Type, bool> isSubsetExcluded, TraitBasedFileStorageFactory fileStorageFactory,
            OverriddenProfileStorageFactory overriddenProfileStorageFactory, TraitBasedExplicitStorageFactoryProvider explicitStorageFactoryProvider,
            GlobalSubsetsActiveDirectoryStorageFactory globalActiveDirectoryStorageFactory, GlobalListFileStorageFactory globalListFileStorageFactory,
            GlobalSubsetsActiveDirectoryStorageFactory globalActiveDirectoryStorageFactory2, ProfileStorageFactory profileStorageFactory,
            GlobalListStorageFactory globalListStorageFactory, OverriddenFileStorageFactory overriddenFileStorageFactory,
            IdentifiableSubsetStorageFactory identifiableSubsetStorageFactory, BigListSubsetStorageFactory bigListSubsetStorageFactory)
        {
            ProfileStatusProvider = profileStatusProvider;
            ForceInstallServer = forceInstallServer;
            PartitionResolver = partitionResolver;
            IsSubsetExcluded = isSubsetExcluded;
            FileStorageFactory = fileStorageFactory;
            OverriddenProfileStorageFactory = overriddenProfileStorageFactory;
            ExplicitStorageFactoryProvider = explicitStorageFactoryProvider;
            GlobalActiveDirectoryStorageFactory = globalActiveDirectoryStorageFactory;
            GlobalListFileStorageFactory = globalListFileStorageFactory;
            GlobalActiveDirectoryStorageFactory2 = globalActiveDirectoryStorageFactory2;
            ProfileStorageFactory = profileStorageFactory;
            GlobalListStorageFactory = globalListStorageFactory;
            OverriddenFileStorageFactory = overriddenFileStorageFactory;
            IdentifiableSubsetStorageFactory = identifiableSubsetStorageFactory;
            BigListSubsetStorageFactory = bigListSubsetStorageFactory;
        }

        /// <summary>
        /// InstallerStorageFactoryResolver queries this on each call, not once at construction, so
        /// it must stay usable for this object's lifetime.
        /// </summary>
        public IServerProfileStatusProvider ProfileStatusProvider { get; }

        /// <summary>
        /// When true, InstallerStorageFactoryResolver skips all directory storage and sends
        /// non-registry subsets to file storage.
        /// </summary>
        public bool ForceInstallServer { get; }

        /// <summary>
        /// Its IsActiveDirectoryAvailable must be true for InstallerStorageFactoryResolver to
        /// choose any directory storage; when false, non-registry subsets go to files.
        /// </summary>
        public IActiveDirectoryPartitionResolver PartitionResolver { get; }

        public Func<Type, bool> IsSubsetExcluded { get; }

        /// <summary>
        /// The final fallback in InstallerStorageFactoryResolver, used whenever neither the
        /// registry nor a directory factory produced storage.
        /// </summary>
        public TraitBasedFileStorageFactory FileStorageFactory { get; }

        public OverriddenProfileStorageFactory OverriddenProfileStorageFactory { get; }

        public TraitBasedExplicitStorageFactoryProvider ExplicitStorageFactoryProvider { get; }

        /// <summary>
        /// There are two global directory factories of the same type, and
        /// InstallerStorageFactoryResolver routes global subsets to this first one. Because the
        /// types match, swapping the two constructor arguments still compiles but changes where
        /// global subsets are stored.
        /// </summary>
        public GlobalSubsetsActiveDirectoryStorageFactory GlobalActiveDirectoryStorageFactory { get; }

        public GlobalListFileStorageFactory GlobalListFileStorageFactory { get; }

        public GlobalSubsetsActiveDirectoryStorageFactory GlobalActiveDirectoryStorageFactory2 { get; }

        /// <summary>
        /// Chosen for identifiable subsets when the server's profile status says it is in a
        /// profile.
        /// </summary>
        public ProfileStorageFactory ProfileStorageFactory { get; }

        public GlobalListStorageFactory GlobalListStorageFactory { get; }

        public OverriddenFileStorageFactory OverriddenFileStorageFactory { get; }

        /// <summary>
        /// Chosen for identifiable subsets when the server is not in a profile.
        /// </summary>
        public IdentifiableSubsetStorageFactory IdentifiableSubsetStorageFactory { get; }

        public BigListSubsetStorageFactory BigListSubsetStorageFactory { get; }
    }
}
