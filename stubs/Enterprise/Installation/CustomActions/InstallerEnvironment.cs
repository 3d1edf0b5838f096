// Stand-in for the maker's platform (Enterprise.Installation.CustomActions): the environment every action runs in.
using System;
using System.Globalization;
using Enterprise.Common;
using Enterprise.Common.ActiveDirectory;
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;
using Enterprise.Common.XmlSerialization;
using Enterprise.Configuration;
using Enterprise.Configuration.Loader;
using Enterprise.Configuration.Storage;
using Microsoft.Deployment.WindowsInstaller;
using AdDirectoryEntryFactory = Enterprise.Common.ActiveDirectory.DirectoryEntryFactory;

namespace Enterprise.Installation.CustomActions
{
    public interface IInstallerEnvironment
    {
        IInstallerSession Session { get; }

        IInstallerSessionLogger Logger { get; }

        IComponentLogger VerboseLogger { get; }

        IResourceProvider ResourceProvider { get; }

        IUserInteractionPerformer UserInteractionPerformer { get; }

        IActiveDirectoryPartitionResolver ActiveDirectoryPartitionResolver { get; }

        IDirectoryEntryFactory DirectoryEntryFactory { get; }

        IXmlSerializerProvider XmlSerializerProvider { get; }

        ICryptographyCodec CryptographyCodec { get; }

        ISubsetContainerManager SubsetContainerManager { get; }

        IConfigurationManager CreateConfigurationManager(string installationDirectory);
    }

    public abstract class InstallerEnvironment : IInstallerEnvironment
    {
        private const string ProductLanguageProperty = "ProductLanguage";

        private readonly IResourceProviderFactory _resourceProviderFactory;
        private IResourceProvider _resourceProvider;
        private IUserInteractionPerformer _userInteractionPerformer;
        private AdDirectoryEntryFactory _directoryEntryFactory;
        private IActiveDirectoryPartitionResolver _activeDirectoryPartitionResolver;
        private IXmlSerializerProvider _xmlSerializerProvider;
        private ICryptographyCodec _cryptographyCodec;
        private ISubsetContainerManager _subsetContainerManager;
        private IWellKnownActiveDirectoryPathsProvider _wellKnownActiveDirectoryPathsProvider;

        protected InstallerEnvironment(IInstallerSession installerSession, IInstallerSessionLogger installerSessionLogger, IInstallationProgressConsumer installationProgressConsumer, IResourceProviderFactory resourceProviderFactory, IResourceProvider invariantResourceProvider)
        {
            Session = installerSession;
            Logger = installerSessionLogger;
            InstallationProgressConsumer = installationProgressConsumer;
            _resourceProviderFactory = resourceProviderFactory;
            InvariantResourceProvider = invariantResourceProvider;
        }

        public IInstallerSession Session { get; private set; }

        public IInstallerSessionLogger Logger { get; private set; }

        public IComponentLogger VerboseLogger
        {
            get { return Logger; }
        }

        public IInstallationProgressConsumer InstallationProgressConsumer { get; private set; }

        public IResourceProvider ResourceProvider
        {
            get { return _resourceProvider ?? (_resourceProvider = CreateResourceProvider(GetSessionCulture())); }
        }

        public IResourceProvider InvariantResourceProvider { get; private set; }

        public IUserInteractionPerformer UserInteractionPerformer
        {
            get { return _userInteractionPerformer ?? (_userInteractionPerformer = new SessionUserInteractionPerformer(Session, Logger)); }
        }

        public IActiveDirectoryPartitionResolver ActiveDirectoryPartitionResolver
        {
            get
            {
                return _activeDirectoryPartitionResolver
                    ?? (_activeDirectoryPartitionResolver = new ActiveDirectoryPartitionResolver(ConcreteDirectoryEntryFactory, Logger));
            }
        }

        public IDirectoryEntryFactory DirectoryEntryFactory
        {
            get { return ConcreteDirectoryEntryFactory; }
        }

        public IXmlSerializerProvider XmlSerializerProvider
        {
            get { return _xmlSerializerProvider ?? (_xmlSerializerProvider = new XmlSerializerProvider()); }
        }

        public ICryptographyCodec CryptographyCodec
        {
            get { return _cryptographyCodec ?? (_cryptographyCodec = new TransparentCryptographyCodec()); }
        }

        public ISubsetContainerManager SubsetContainerManager
        {
            get
            {
                return _subsetContainerManager
                    ?? (_subsetContainerManager = new SubsetContainerManager(DirectoryEntryFactory, ActiveDirectoryPartitionResolver));
            }
        }

        public IWellKnownActiveDirectoryPathsProvider WellKnownActiveDirectoryPathsProvider
        {
            get
            {
                return _wellKnownActiveDirectoryPathsProvider
                    ?? (_wellKnownActiveDirectoryPathsProvider = new WellKnownActiveDirectoryPathsProvider(ResourceProvider, ActiveDirectoryPartitionResolver));
            }
        }

        private AdDirectoryEntryFactory ConcreteDirectoryEntryFactory
        {
            get { return _directoryEntryFactory ?? (_directoryEntryFactory = new AdDirectoryEntryFactory(Logger, false, true)); }
        }

        public IConfigurationManager CreateConfigurationManager(string installationDirectory)
        {
            return StorageConfiguration.Create(
                Logger,
                installationDirectory,
                XmlSerializerProvider,
                CreateStorageFactories,
                StorageConfiguration.NoLoggingAspect,
                StorageConfiguration.TransparentCodecProvider,
                GetDefaultSubsetsProvider);
        }

        public IResourceProvider GetEnglishResourceProvider()
        {
            return CreateResourceProvider(new CultureInfo("en-US"));
        }

        internal void UseCulture(CultureInfo culture)
        {
            _resourceProvider = CreateResourceProvider(culture);
        }

        protected abstract ISubsetStorageFactory[] CreateStorageFactories(StorageConfigurationParameters parameters);

        protected virtual ISubsetsProvider GetDefaultSubsetsProvider(IObjectCreator objectCreator)
        {
            return new NoSubsetProvider();
        }

        private IResourceProvider CreateResourceProvider(CultureInfo culture)
        {
            return new FallbackResourceProvider(_resourceProviderFactory.CreateResourceProvider(culture), InvariantResourceProvider);
        }

        private CultureInfo GetSessionCulture()
        {
            int lcid;
            if (int.TryParse(Session[ProductLanguageProperty], NumberStyles.Integer, CultureInfo.InvariantCulture, out lcid) && lcid > 0)
            {
                try
                {
                    return CultureInfo.GetCultureInfo(lcid);
                }
                catch (CultureNotFoundException)
                {
                }
            }
            return CultureInfo.CurrentUICulture;
        }

        private sealed class FallbackResourceProvider : IResourceProvider
        {
            private readonly IResourceProvider _provider;
            private readonly IResourceProvider _fallback;

            public FallbackResourceProvider(IResourceProvider provider, IResourceProvider fallback)
            {
                _provider = provider;
                _fallback = fallback;
            }

            public CultureInfo Culture
            {
                get { return _provider.Culture; }
            }

            public string GetString(string name)
            {
                return _provider.GetString(name) ?? _fallback.GetString(name);
            }
        }

        private sealed class SessionUserInteractionPerformer : IUserInteractionPerformer
        {
            private const int MessageBoxOk = 0x00000000;
            private const int MessageBoxIconError = 0x00000010;
            private const int MessageBoxIconWarning = 0x00000030;
            private const int MessageBoxIconInformation = 0x00000040;

            private readonly IInstallerSession _session;
            private readonly IComponentLogger _logger;

            public SessionUserInteractionPerformer(IInstallerSession session, IComponentLogger logger)
            {
                _session = session;
                _logger = logger;
            }

            public void InformUser(string message, InstallerMessageBoxIcon icon)
            {
                var installerSession = _session as InstallerSession;
                if (installerSession == null)
                {
                    _logger.WriteInformation(message);
                    return;
                }

                InstallMessage messageType;
                int style;
                switch (icon)
                {
                    case InstallerMessageBoxIcon.Error:
                        messageType = InstallMessage.Error;
                        style = MessageBoxIconError;
                        break;
                    case InstallerMessageBoxIcon.Warning:
                        messageType = InstallMessage.Warning;
                        style = MessageBoxIconWarning;
                        break;
                    default:
                        messageType = InstallMessage.User;
                        style = MessageBoxIconInformation;
                        break;
                }

                installerSession.Session.Send(messageType | (InstallMessage)(MessageBoxOk | style), message);
            }
        }
    }

    public interface IUserInteractionPerformer
    {
        void InformUser(string message, InstallerMessageBoxIcon icon);
    }

    public enum InstallerMessageBoxIcon
    {
        Error,
        Warning,
        Information
    }
}
