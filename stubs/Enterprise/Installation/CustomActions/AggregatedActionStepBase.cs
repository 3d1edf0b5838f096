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

        public TInstallerEnvironment InstallerEnvironment { get; private set; }

        public TActionProperties Properties { get; private set; }

        public IResourceProvider ResourceProvider { get; private set; }

        public IConfigurationManager ConfigurationManager
        {
            get
            {
                return _configurationManager
                    ?? (_configurationManager = InstallerEnvironment.CreateConfigurationManager(Properties.InstallationPath));
            }
        }

        public void Log(string message, EventSeverity severity)
        {
            InstallerEnvironment.Logger.Write(message, severity);
        }
    }

    public abstract class AggregatedActionStepBase<TInstallerEnvironment, TActionProperties> : IAggregatedActionStep<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        public virtual bool ShouldExecute
        {
            get { return true; }
        }

        public virtual string ExecuteProgressBarText
        {
            get { return null; }
        }

        protected AggregatedActionStepEnvironment<TInstallerEnvironment, TActionProperties> ActionStepEnvironment { get; private set; }

        protected TInstallerEnvironment InstallerEnvironment
        {
            get { return ActionStepEnvironment.InstallerEnvironment; }
        }

        protected TActionProperties Properties
        {
            get { return ActionStepEnvironment.Properties; }
        }

        protected IResourceProvider ResourceProvider
        {
            get { return ActionStepEnvironment.ResourceProvider; }
        }

        protected bool IsInstall
        {
            get { return Properties.InstallationMode == InstallationMode.Install; }
        }

        protected bool IsUpgrade
        {
            get { return Properties.InstallationMode == InstallationMode.Upgrade; }
        }

        protected bool IsRepair
        {
            get { return Properties.InstallationMode == InstallationMode.Repair; }
        }

        protected bool IsDelete
        {
            get { return Properties.InstallationMode == InstallationMode.Uninstall || Properties.InstallationMode == InstallationMode.ForceUninstall; }
        }

        protected bool IsPatchInstall
        {
            get { return Properties.InstallationMode == InstallationMode.Patching; }
        }

        protected bool IsInstallOrUpgrade
        {
            get { return IsInstall || IsUpgrade; }
        }

        protected bool IsInstallOrUpgradeOrRepair
        {
            get { return IsInstallOrUpgrade || IsRepair; }
        }

        protected bool IsServiceInstalling
        {
            get { return Properties.IsServiceInstalled; }
        }

        public virtual void Initialize(AggregatedActionStepEnvironment<TInstallerEnvironment, TActionProperties> environment)
        {
            ActionStepEnvironment = environment;
        }

        public virtual ActionResult ExecuteAction()
        {
            return ActionResult.Success;
        }

        public virtual void CommitAction()
        {
        }

        public virtual void RollbackAction()
        {
        }

        protected void Log(string message, EventSeverity severity)
        {
            ActionStepEnvironment.Log(message, severity);
        }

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
