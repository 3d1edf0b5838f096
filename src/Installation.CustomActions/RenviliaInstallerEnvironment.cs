/*
 * Extends the generic installer environment with the Active Directory, DAG and subset-naming
 * services used during setup, and builds the storage factories through which setup reads and
 * writes configuration subsets. The constructor wires these services from members supplied by the
 * base class. Each public factory method picks a profile or out-of-profile status and a subset
 * name getter for the current or a previous product version, then delegates to
 * CreateStorageFactory. CreateStorageFactory assembles file, Active Directory, big-list, clustered
 * and registry storage factories behind one resolver. The ForceInstallServer flag is read at the
 * moment each factory is built.
 */
namespace Installation.CustomActions
{
	using ClusterAwareness;
	using ClusterAwareness.Interfaces;
	using Common;
	using Common.ActiveDirectory;
	using Common.ActiveDirectoryConfigurationStorage;
	using Common.ActiveDirectoryConfigurationStorage.Interfaces;
	using Common.Configuration;
	using Common.Configuration.BigListStorage;
	using Common.Configuration.ConfigurationVersioning;
	using Common.Configuration.Resolvers;
	using Common.Configuration.SubsetsInformation;
	using Common.Dag;
	using Configuration.SecurityForExchange.ExchangeWebServices;
	using Configuration.SecurityForExchange.Profiles;
	using Enterprise.Common;
	using Enterprise.Common.ActiveDirectory;
	using Enterprise.Common.Collections;
	using Enterprise.Common.Localizing;
	using Enterprise.Common.Logging;
	using Enterprise.Configuration;
	using Enterprise.Configuration.Loader;
	using Enterprise.Configuration.Logging;
	using Enterprise.Configuration.Persistence;
	using Enterprise.Configuration.Storage;
	using Enterprise.Configuration.SubsetTraits;
	using Enterprise.Configuration.UpdateNotifications;
	using Enterprise.Installation.CustomActions;
	using System;
	using System.Globalization;
	using System.Linq;

	public sealed class RenviliaInstallerEnvironment : InstallerEnvironment, IRenviliaInstallerEnvironment
	{
		/// <summary>
		/// A new aggregator is built on every read; it combines two culture-independent resource
		/// sets and is used only to give the base constructor its invariant-culture provider.
		/// </summary>
		private static IResourceProviderFactory InvariantResourceProviderFactory
		{
			get
			{
				return new ResourceProviderFactoryAggregator(
					new CultureIndependentResourceProviderFactory(BrandResources.Invariant.Properties.Resources.ResourceManager.BaseName, typeof(BrandResources.Invariant.Properties.Resources).Assembly),
					new CultureIndependentResourceProviderFactory(Enterprise.Resources.Brand.Invariant.Properties.Resources.ResourceManager.BaseName, typeof(Enterprise.Resources.Brand.Invariant.Properties.Resources).Assembly));
			}
		}

		private const string ForceInstallServerProperty = "FORCE_INSTALL_SERVER";

		/// <summary>
		/// Null means the session property has not been read yet and no value has been set.
		/// </summary>
		private bool? _forceInstallServer;

		/// <summary>
		/// Built once here and reused by every big-list graph from CreateStorageFactory; the Active
		/// Directory parameters there receive a separate instance.
		/// </summary>
		private readonly IXmlSubsetSerializerProvider _xmlSubsetSerializerProvider;

		/// <summary>
		/// Order matters: DagClusterWatcher must exist before ExchangeServerIdentityProvider, the
		/// access rights setter before the container manager, SubsetDescriptionProvider before
		/// SubsetNameGetter, and SubsetTypeManager before the serializer provider. The
		/// DirectoryEntryFactory, partition resolver, logger and XmlSerializerProvider come from
		/// the base class after its constructor runs.
		/// </summary>
		public RenviliaInstallerEnvironment(IInstallerSession installerSession, IInstallerSessionLogger installerSessionLogger, IInstallationProgressConsumer installationProgressConsumer, IResourceProviderFactory resourceProviderFactory)
			: base(installerSession, installerSessionLogger, installationProgressConsumer, resourceProviderFactory, InvariantResourceProviderFactory.CreateResourceProvider(CultureInfo.InvariantCulture))
		{
			SubsetTypeManager = new SubsetTypeManager();
			DagClusterWatcher = new ActiveDirectoryDagClusterWatcher(
				this.DirectoryEntryFactory,
				this.ActiveDirectoryPartitionResolver,
				this.Logger,
				Environment.MachineName);
			ActiveDirectoryContainerAccessRightsSetter = new ActiveDirectoryContainerAccessRightsSetter(DirectoryEntryFactory);
			DirectoryEntryUserAccessSetter = new DirectoryEntryUserAccessSetter();
			ExchangeServerIdentityProvider = new ExchangeServerIdentityProvider(DagClusterWatcher);
			RenviliaActiveDirectoryContainerManager = new RenviliaActiveDirectoryContainerManager(
				DirectoryEntryFactory,
				InvariantResourceProvider,
				ActiveDirectoryPartitionResolver,
				ActiveDirectoryContainerAccessRightsSetter);
			SubsetDescriptionProvider = new SubsetDescriptionProvider();
			SubsetNameGetter = new SubsetNameGetter(SubsetDescriptionProvider, Constants.CurrentProductVersion);
			_xmlSubsetSerializerProvider = new XmlSubsetSerializerProvider(SubsetTypeManager, XmlSerializerProvider);
		}

		public bool ForceInstallServer
		{
			get
			{
				// The session is read once and the result cached. Only the exact value shown
				// counts as true; a missing or different value gives false. After the setter runs,
				// the session is no longer read.
				return _forceInstallServer ?? (_forceInstallServer = Session[ForceInstallServerProperty] == "#1").Value;
			}
			// Setting this affects only storage factories built later, because
			// CreateStorageFactory passes the bool by value into the chooser and the factories it
			// creates.
			set
			{
				_forceInstallServer = value;
			}
		}

		public IDagClusterWatcher DagClusterWatcher { get; private set; }

		public RenviliaActiveDirectoryContainerManager RenviliaActiveDirectoryContainerManager { get; private set; }

		public IExchangeServerIdentityProvider ExchangeServerIdentityProvider { get; private set; }

		public ISubsetDescriptionProvider SubsetDescriptionProvider { get; private set; }

		/// <summary>
		/// A new provider is created on every access.
		/// </summary>
		public IExchangeRolesProvider ExchangeRolesProvider
		{
			get { return new ExchangeRolesProvider(); }
		}

		public ISubsetNameGetter SubsetNameGetter { get; private set; }

		public ISubsetTypeManager SubsetTypeManager { get; private set; }

		public IActiveDirectoryContainerAccessRightsSetter ActiveDirectoryContainerAccessRightsSetter { get; private set; }

		public DirectoryEntryUserAccessSetter DirectoryEntryUserAccessSetter { get; private set; }

		/// <summary>
		/// Builds a configuration manager whose only storage factory is the profile factory for the
		/// current product version. Logging of storage calls is off, the codec is transparent, and
		/// default subsets come from GetDefaultSubsetsProvider.
		/// </summary>
		public IConfigurationManager CreateProfileConfigurationManager(string installationDirectory, IProfileSettings profile)
		{
			return StorageConfiguration.Create(
				Logger,
				installationDirectory,
				XmlSerializerProvider,
				p => CreateProfileStorageFactory(p, SubsetNameGetter, profile).Yield(),
				StorageConfiguration.NoLoggingAspect,
				StorageConfiguration.TransparentCodecProvider,
				GetDefaultSubsetsProvider);
		}

		public ISubsetStorageFactory CreateProfileStorageFactory(string installationDirectory, IProfileSettings profile)
		{
			return CreateProfileStorageFactory(CreateStorageConfigurationParameters(installationDirectory), SubsetNameGetter, profile);
		}

		/// <summary>
		/// Creates one profile factory per entry in PreviousProductVersions, each with a name
		/// getter for that version, so two previous versions yield two inner factories. Each entry
		/// gets its own parameters and therefore its own full storage graph.
		/// </summary>
		public ISubsetStorageFactory CreateProfilePreviousProductVersionSubsetStorageFactory(string installationDirectory, IProfileSettings profile)
		{
			return new PreviousVersionSubsetStotageFactory(
				SubsetDescriptionProvider,
				Constants.PreviousProductVersions
					.Select(version =>
						CreateProfileStorageFactory(
							CreateStorageConfigurationParameters(installationDirectory),
							new SubsetNameGetter(SubsetDescriptionProvider, version),
							profile))
					.ToArray());
		}

		/// <summary>
		/// Server-level storage uses the out-of-profile status with the current version's subset
		/// names.
		/// </summary>
		public ISubsetStorageFactory CreateServerStorageFactory(string installationDirectory)
		{
			return CreateOutOfProfileStorageFactory(CreateStorageConfigurationParameters(installationDirectory), SubsetNameGetter);
		}

		public ISubsetStorageFactory CreateServerPreviousProductVersionSubsetStorageFactory(string installationDirectory)
		{
			return new PreviousVersionSubsetStotageFactory(
				SubsetDescriptionProvider,
				Constants.PreviousProductVersions
					.Select(version => CreateOutOfProfileStorageFactory(
						CreateStorageConfigurationParameters(installationDirectory),
						new SubsetNameGetter(SubsetDescriptionProvider, version)))
					.ToArray());
		}

		/// <summary>
		/// Profile role SIDs come from settings read through a configuration manager created only
		/// when the lambda runs. Global role SIDs come from Active Directory.
		/// </summary>
		public SubsetUserAccessProvider CreateSubsetUserAccessProvider(string installationDirectory)
		{
			return new SubsetUserAccessProvider(
				new ProfileRoleSidProviderFactory(
					new ProfileSubsetBasedSettingsProvider(() => CreateConfigurationManager(installationDirectory)), Logger),
				CreateGlobalRoleSidProvider(),
				new SubsetRoleAccessProvider(SubsetDescriptionProvider),
				SubsetDescriptionProvider);
		}

		/// <summary>
		/// The checker and the group members data provider share one logger wrapper that reports at
		/// Error severity.
		/// </summary>
		public IDomainUserMemberOfUserRoleChecker CreateDomainUserMemberOfUserRoleChecker()
		{
			ComponentLoggerUntypedWrapper<ActiveDirectoryLoggerEventType> logger =
				new ComponentLoggerUntypedWrapper<ActiveDirectoryLoggerEventType>(this.Logger, EventSeverity.Error);

			ActiveDirectoryGroupMembersProvider groupMembersProvider = new ActiveDirectoryGroupMembersProvider(
				new ActiveDirectoryGroupMembersDataProvider(
					logger,
					this.DirectoryEntryFactory));

			return new DomainUserMemberOfUserRoleChecker(
				this.DirectoryEntryFactory,
				logger,
				this.GetEnglishResourceProvider(),
				groupMembersProvider,
				CreateGlobalRoleSidProvider());
		}

		/// <summary>
		/// The base class receives a single out-of-profile factory for the current product version.
		/// </summary>
		protected override ISubsetStorageFactory[] CreateStorageFactories(StorageConfigurationParameters parameters)
		{
			return CreateOutOfProfileStorageFactory(parameters, SubsetNameGetter).Yield().ToArray();
		}

		/// <summary>
		/// The objectCreator argument is ignored; every call returns a new provider built from the
		/// shared SubsetTypeManager and the English resources.
		/// </summary>
		protected override ISubsetsProvider GetDefaultSubsetsProvider(IObjectCreator objectCreator)
		{
			return new RenviliaDefaultSubsetProvider(SubsetTypeManager, GetEnglishResourceProvider());
		}

		private StorageConfigurationParameters CreateStorageConfigurationParameters(string installationDirectory)
		{
			return StorageConfiguration.CreateStorageConfigurationParameters(
				Logger,
				installationDirectory,
				XmlSerializerProvider,
				StorageConfiguration.TransparentCodecProvider);
		}

		/// <summary>
		/// Profile and out-of-profile factories differ only in the status provider handed to
		/// CreateStorageFactory.
		/// </summary>
		private ISubsetStorageFactory CreateProfileStorageFactory(StorageConfigurationParameters parameters, ISubsetNameGetter subsetNameGetter, IProfileSettings profile)
		{
			return CreateStorageFactory(parameters, subsetNameGetter, new ProfileStatusProvider(profile.Name));
		}

		private ISubsetStorageFactory CreateOutOfProfileStorageFactory(StorageConfigurationParameters parameters, ISubsetNameGetter subsetNameGetter)
		{
			return CreateStorageFactory(parameters, subsetNameGetter, new AlwaysOutOfProfileStatusProvider());
		}

		/// <summary>
		/// Builds a fresh object graph on every call; nothing is cached between calls. The
		/// file-based factory, the user access provider and the Active Directory parameters are
		/// created first, because the big-list and resolver pieces below reuse them. Passing a
		/// different name getter changes only the subset names used in Active Directory.
		/// </summary>
		private ISubsetStorageFactory CreateStorageFactory(StorageConfigurationParameters parameters, ISubsetNameGetter subsetNameGetter, IServerProfileStatusProvider profileStatusProvider)
		{
			var codecFactoryParameters = new SerializableConfigurationStorageFactoryParameters(
				parameters.XmlSubsetSerializerProvider,
				parameters.CryptographyCodecProvider,
				parameters.Logger);

			var internalFileStorageFactory = new TraitBasedFileStorageFactory(
				parameters.ConfigurationPath,
				codecFactoryParameters,
				SubsetDescriptionProvider);

			// This builds the access provider for the installation path, which itself creates a
			// configuration manager lazily for that path.
			var subsetUserAccessProvider = CreateSubsetUserAccessProvider(parameters.InstallationPath);

			var commonOptionsActiveDirectoryStorageParameters = new CommonActiveDirectoryStorageParameters(
				new ComponentLoggerUntypedWrapper<ActiveDirectoryStorageLoggerEvents>(parameters.Logger, EventSeverity.Error),
				GetEnglishResourceProvider(),
				ExchangeServerIdentityProvider,
				DirectoryEntryFactory,
				WellKnownActiveDirectoryPathsProvider,
				HostAndDomainEnvironment.FullMachineName,
				subsetNameGetter,
				subsetUserAccessProvider,
				() => CreateConfigurationManager(parameters.InstallationPath),
				SubsetContainerManager);

			// One cache instance is shared by the Active Directory parameters, the big-list
			// modifier factory and the big-list storage factory within this graph.
			ActiveDirectorySubsetsCacheStub activeDirectorySubsetsCache = new ActiveDirectorySubsetsCacheStub();

			var activeDirectoryConfigurationStorageFactoryParameters =
				new ActiveDirectoryConfigurationStorageFactoryParameters(
					new XmlSubsetSerializerProvider(SubsetTypeManager, XmlSerializerProvider),
					SubsetTypeManager,
					SubsetDescriptionProvider,
					commonOptionsActiveDirectoryStorageParameters,
					activeDirectorySubsetsCache);

			var activeDirectoryStorageFactory = new GlobalSubsetsActiveDirectoryStorageFactory(activeDirectoryConfigurationStorageFactoryParameters);

			// The chooser captures the current ForceInstallServer value and whether the Edge
			// Transport role exists when it is built. Its cluster status is always not clustered,
			// unlike the resolver below, which uses the DAG watcher.
			var bigListStorageChooser =
				new BigListStorageChooser(
					ActiveDirectoryPartitionResolver,
					profileStatusProvider,
					new NotClusteredExchangeClusterStatusProvider(),
					ExchangeServerIdentityProvider,
					WellKnownActiveDirectoryPathsProvider,
					SubsetDescriptionProvider,
					ForceInstallServer,
					ExchangeRolesProvider.IsEdgeTransportRoleExist);

			// The arguments are positional, so their order must match the constructor;
			// activeDirectoryStorageFactory fills two slots. The predicate returns false for every
			// input.
			var subsetStorageFactoryGlobalResolverArguments =
				new SubsetStorageFactoryGlobalResolverArguments(
					profileStatusProvider,
					ForceInstallServer,
					ActiveDirectoryPartitionResolver,
					(t => false),
					internalFileStorageFactory,
					new OverriddenProfileStorageFactory(parameters.ConfigurationPath, profileStatusProvider, codecFactoryParameters, SubsetDescriptionProvider, ForceInstallServer),
					new TraitBasedExplicitStorageFactoryProvider(SubsetDescriptionProvider),
					activeDirectoryStorageFactory,
					new GlobalListFileStorageFactory(internalFileStorageFactory, SubsetTypeManager, HostAndDomainEnvironment.FullMachineName),
					activeDirectoryStorageFactory,
					new ProfileStorageFactory(activeDirectoryConfigurationStorageFactoryParameters, profileStatusProvider),
					new GlobalListStorageFactory(activeDirectoryConfigurationStorageFactoryParameters, new IdentifiableSubsetStorageFactory(activeDirectoryConfigurationStorageFactoryParameters)),
					new OverriddenFileStorageFactory(parameters.ConfigurationPath, codecFactoryParameters, SubsetDescriptionProvider),
					new IdentifiableSubsetStorageFactory(activeDirectoryConfigurationStorageFactoryParameters),
					new BigListSubsetStorageFactory(
						SubsetDescriptionProvider,
						new ActiveDirectoryBigListSubsetStorageParameters(
							DirectoryEntryFactory,
							SubsetTypeManager,
							new ServiceSideBigListSubsetModifierFactory(
								this.DirectoryEntryFactory,
								_xmlSubsetSerializerProvider,
								internalFileStorageFactory,
								subsetUserAccessProvider,
								bigListStorageChooser,
								base.SubsetContainerManager,
								GetDefaultSubsetsProvider(SubsetTypeManager),
								new SubsetUpdatingNotifier(),
								new CurrentWindowsIdentityAuditDataProvider(this.SubsetTypeManager),
								activeDirectorySubsetsCache)),
						bigListStorageChooser,
						internalFileStorageFactory,
						_xmlSubsetSerializerProvider,
						activeDirectorySubsetsCache));

			// Cluster status here comes from the live DAG watcher for this machine's full name.
			var clusterStatusProvider = new ExchangeClusterStatusProvider(
				this.DagClusterWatcher,
				HostAndDomainEnvironment.FullMachineName);

			var resolver = new InstallerStorageFactoryResolver(
				SubsetDescriptionProvider,
				parameters.Logger,
				subsetStorageFactoryGlobalResolverArguments,
				clusterStatusProvider,
				new ClusteredSubsetsActiveDirectoryStorageFactory(activeDirectoryConfigurationStorageFactoryParameters),
				new TraitBasedRegistryStorageFactory(this.SubsetTypeManager, SubsetDescriptionProvider, parameters.Logger));

			// The adapter exposes the resolver as a single ISubsetStorageFactory that logs through
			// the parameters' logger.
			return new SubsetStorageFactoryResolverAdapter(resolver, parameters.Logger);
		}

		/// <summary>
		/// A new provider is created on each call; it logs at Error severity.
		/// </summary>
		private IRoleSidProvider CreateGlobalRoleSidProvider()
		{
			return new GlobalRoleSidProvider(
				this.DirectoryEntryFactory,
				this.GetEnglishResourceProvider(),
				new ComponentLoggerUntypedWrapper<ActiveDirectoryLoggerEventType>(this.Logger, EventSeverity.Error));
		}

		/// <summary>
		/// Reports a fixed status that puts the profile name in both name arguments and sets the
		/// flag to true; the out-of-profile case uses AlwaysOutOfProfileStatusProvider instead.
		/// </summary>
		private class ProfileStatusProvider : IServerProfileStatusProvider
		{
			private readonly string _profileName;

			public ProfileStatusProvider(string profileName)
			{
				_profileName = profileName;
			}

			public ServerProfileStatus GetServerProfileStatus()
			{
				return new ServerProfileStatus(
					_profileName,
					_profileName,
					true);
			}
		}
	}
}
