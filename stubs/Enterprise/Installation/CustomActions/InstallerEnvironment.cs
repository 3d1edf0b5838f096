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
        private readonly IResourceProviderFactory _resourceProviderFactory;
        private IResourceProvider _resourceProvider;
        private IWellKnownActiveDirectoryPathsProvider _wellKnownActiveDirectoryPathsProvider;

        protected InstallerEnvironment(IInstallerSession installerSession, IInstallerSessionLogger installerSessionLogger, IInstallationProgressConsumer installationProgressConsumer, IResourceProviderFactory resourceProviderFactory, IResourceProvider invariantResourceProvider)
        {
            Session = installerSession;
            Logger = installerSessionLogger;
            InstallationProgressConsumer = installationProgressConsumer;
            _resourceProviderFactory = resourceProviderFactory;
            InvariantResourceProvider = invariantResourceProvider;
            UserInteractionPerformer = new SessionUserInteractionPerformer(((InstallerSession)installerSession).Session);
            var directoryEntryFactory = new AdDirectoryEntryFactory(installerSessionLogger, false, true);
            DirectoryEntryFactory = directoryEntryFactory;
            ActiveDirectoryPartitionResolver = new ActiveDirectoryPartitionResolver(directoryEntryFactory, installerSessionLogger);
            SubsetContainerManager = new SubsetContainerManager(directoryEntryFactory, ActiveDirectoryPartitionResolver);
        }

        public IInstallerSession Session { get; }

        public IInstallerSessionLogger Logger { get; }

        public IComponentLogger VerboseLogger => Logger;

        public IInstallationProgressConsumer InstallationProgressConsumer { get; }

        public IResourceProvider ResourceProvider => _resourceProvider ?? (_resourceProvider = CreateResourceProvider(GetSessionCulture()));

        public IResourceProvider InvariantResourceProvider { get; }

        public IUserInteractionPerformer UserInteractionPerformer { get; }

        public IActiveDirectoryPartitionResolver ActiveDirectoryPartitionResolver { get; }

        public IDirectoryEntryFactory DirectoryEntryFactory { get; }

        public IXmlSerializerProvider XmlSerializerProvider { get; } = new XmlSerializerProvider();

        public ICryptographyCodec CryptographyCodec { get; } = new TransparentCryptographyCodec();

        public ISubsetContainerManager SubsetContainerManager { get; }

        public IWellKnownActiveDirectoryPathsProvider WellKnownActiveDirectoryPathsProvider => _wellKnownActiveDirectoryPathsProvider
            ?? (_wellKnownActiveDirectoryPathsProvider = new WellKnownActiveDirectoryPathsProvider(ResourceProvider, ActiveDirectoryPartitionResolver));

        public IConfigurationManager CreateConfigurationManager(string installationDirectory) => StorageConfiguration.Create(
            Logger,
            installationDirectory,
            XmlSerializerProvider,
            CreateStorageFactories,
            StorageConfiguration.NoLoggingAspect,
            StorageConfiguration.TransparentCodecProvider,
            GetDefaultSubsetsProvider);

        public IResourceProvider GetEnglishResourceProvider() => CreateResourceProvider(new CultureInfo("en-US"));

        internal void UseCulture(CultureInfo culture) => _resourceProvider = CreateResourceProvider(culture);

        protected abstract ISubsetStorageFactory[] CreateStorageFactories(StorageConfigurationParameters parameters);

        protected virtual ISubsetsProvider GetDefaultSubsetsProvider(IObjectCreator objectCreator) => new NoSubsetProvider();

        private IResourceProvider CreateResourceProvider(CultureInfo culture)
            => new AggregatedResourceProvider(culture, _resourceProviderFactory.CreateResourceProvider(culture), InvariantResourceProvider);

        private CultureInfo GetSessionCulture()
            => int.TryParse(Session["ProductLanguage"], out var lcid) && lcid > 0 ? CultureInfo.GetCultureInfo(lcid) : CultureInfo.CurrentUICulture;

        // Message boxes with an OK button and the icon's MB_ICON* style.
        private sealed class SessionUserInteractionPerformer : IUserInteractionPerformer
        {
            private readonly Session _session;

            public SessionUserInteractionPerformer(Session session) => _session = session;

            public void InformUser(string message, InstallerMessageBoxIcon icon) => _session.Send(
                icon == InstallerMessageBoxIcon.Error ? InstallMessage.Error | (InstallMessage)0x10
                : icon == InstallerMessageBoxIcon.Warning ? InstallMessage.Warning | (InstallMessage)0x30
                : InstallMessage.User | (InstallMessage)0x40,
                message);
        }
    }

    internal static class InstallerEnvironmentExtensions
    {
        // Logs why the action failed and tells the user when the exception is meant for them.
        public static ActionResult Fail(this IInstallerEnvironment installerEnvironment, object action, Exception exception)
        {
            installerEnvironment.Logger.WriteException(action.GetType().Name + " failed.", exception, true);
            if (exception is HumanReadableException)
            {
                installerEnvironment.UserInteractionPerformer.InformUser(exception.Message, InstallerMessageBoxIcon.Error);
            }
            return ActionResult.Failure;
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
