// Stand-in for the maker's platform (Enterprise.Installation.CustomActions): the steps of an aggregated (deferred) action.
using System;
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;
using Enterprise.Configuration;
using Microsoft.Deployment.WindowsInstaller;

namespace Enterprise.Installation.CustomActions
{
    public interface IAggregatedActionStep<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        bool ShouldExecute { get; }

        string ExecuteProgressBarText { get; }

        void Initialize(AggregatedActionStepEnvironment<TInstallerEnvironment, TActionProperties> environment);

        ActionResult ExecuteAction();

        void CommitAction();

        void RollbackAction();
    }

    public class AggregatedActionStepEnvironment<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        private IConfigurationManager _configurationManager;

        public AggregatedActionStepEnvironment(TInstallerEnvironment installerEnvironment, TActionProperties properties, IResourceProvider resourceProvider)
        {
            InstallerEnvironment = installerEnvironment;
            Properties = properties;
            ResourceProvider = resourceProvider;
        }

        public TInstallerEnvironment InstallerEnvironment { get; }

        public TActionProperties Properties { get; }

        public IResourceProvider ResourceProvider { get; }

        public IConfigurationManager ConfigurationManager => _configurationManager
            ?? (_configurationManager = InstallerEnvironment.CreateConfigurationManager(Properties.InstallationPath));

        public void Log(string message, EventSeverity severity) => InstallerEnvironment.Logger.Write(message, severity);
    }

    public abstract class AggregatedActionStepBase<TInstallerEnvironment, TActionProperties> : IAggregatedActionStep<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        public virtual bool ShouldExecute => true;

        public virtual string ExecuteProgressBarText => null;

        protected AggregatedActionStepEnvironment<TInstallerEnvironment, TActionProperties> ActionStepEnvironment { get; private set; }

        protected TInstallerEnvironment InstallerEnvironment => ActionStepEnvironment.InstallerEnvironment;

        protected TActionProperties Properties => ActionStepEnvironment.Properties;

        protected IResourceProvider ResourceProvider => ActionStepEnvironment.ResourceProvider;

        protected bool IsInstall => Properties.InstallationMode == InstallationMode.Install;

        protected bool IsUpgrade => Properties.InstallationMode == InstallationMode.Upgrade;

        protected bool IsRepair => Properties.InstallationMode == InstallationMode.Repair;

        protected bool IsDelete
            => Properties.InstallationMode == InstallationMode.Uninstall || Properties.InstallationMode == InstallationMode.ForceUninstall;

        protected bool IsPatchInstall => Properties.InstallationMode == InstallationMode.Patching;

        protected bool IsInstallOrUpgrade => IsInstall || IsUpgrade;

        protected bool IsInstallOrUpgradeOrRepair => IsInstallOrUpgrade || IsRepair;

        protected bool IsServiceInstalling => Properties.IsServiceInstalled;

        public virtual void Initialize(AggregatedActionStepEnvironment<TInstallerEnvironment, TActionProperties> environment)
            => ActionStepEnvironment = environment;

        public virtual ActionResult ExecuteAction() => ActionResult.Success;

        public virtual void CommitAction()
        { }

        public virtual void RollbackAction()
        { }

        protected void Log(string message, EventSeverity severity) => ActionStepEnvironment.Log(message, severity);

        protected void ExecuteIgnoringErrors(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                InstallerEnvironment.Logger.WriteException(GetType().Name + ": error ignored.", exception, false);
            }
        }
    }
}
