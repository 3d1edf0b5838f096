// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.ActionSteps): generic deferred steps.
using System;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using Enterprise.Common;
using Enterprise.Configuration.Subsets.Updates;
using Microsoft.Deployment.WindowsInstaller;

namespace Enterprise.Installation.CustomActions.ActionSteps
{
    public class DeleteBasesFolderOnUpgradeOrRepairActionStep<TInstallerEnvironment, TActionProperties> : AggregatedActionStepBase<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        private readonly string _basesRelativePath;

        public DeleteBasesFolderOnUpgradeOrRepairActionStep(string basesRelativePath)
        {
            _basesRelativePath = basesRelativePath;
        }

        public override bool ShouldExecute
        {
            get { return IsUpgrade || IsRepair; }
        }

        public override ActionResult ExecuteAction()
        {
            var folder = Path.Combine(Properties.DataPath, _basesRelativePath.Replace('\\', Path.DirectorySeparatorChar));
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            return ActionResult.Success;
        }
    }

    public class SaveInstallationIdActionStepBase<TInstallerEnvironment, TActionProperties> : AggregatedActionStepBase<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        public override bool ShouldExecute => !IsDelete;

        public override ActionResult ExecuteAction()
        {
            const string name = nameof(IInstallationIdentitySubset.InstallationIdentifier);
            ActionStepEnvironment.ConfigurationManager.Modify<IInstallationIdentitySubset>(
                subset => subset.GetType().GetProperty(name).SetValue(subset, Properties.GetType().GetProperty(name).GetValue(Properties)));
            return ActionResult.Success;
        }
    }

    public class CopyInstallationLogActionStep<TInstallerEnvironment, TActionProperties> : AggregatedActionStepBase<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        private string LogFile => Directory.Exists(Properties.TempFolder)
            ? new DirectoryInfo(Properties.TempFolder).GetFiles("MSI*.LOG").OrderBy(file => file.LastWriteTimeUtc).LastOrDefault()?.FullName
            : null;

        public override bool ShouldExecute => !IsDelete && File.Exists(LogFile);

        public override ActionResult ExecuteAction()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Properties.InstallationPath, "logs")).FullName;
            File.Copy(LogFile, Path.Combine(folder, Path.GetFileName(LogFile)), true);
            return ActionResult.Success;
        }
    }

    public class DeleteDlpBootstrapFolderOnUpgradeActionStep<TInstallerEnvironment, TActionProperties> : DeleteBasesFolderOnUpgradeOrRepairActionStep<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        public DeleteDlpBootstrapFolderOnUpgradeActionStep()
            : base("dlp\\bootstrap\\")
        {
        }

        public override bool ShouldExecute
        {
            get { return IsUpgrade; }
        }
    }

    public class ThirdPartyServiceStopperOnExecuteAndStarterOnCommitActionStep<TInstallerEnvironment, TActionProperties> : AggregatedActionStepBase<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        private readonly string _serviceName;
        private readonly Func<TActionProperties, bool> _shouldExecute;

        public ThirdPartyServiceStopperOnExecuteAndStarterOnCommitActionStep(string serviceName, Func<TActionProperties, bool> shouldExecute)
        {
            _serviceName = serviceName;
            _shouldExecute = shouldExecute;
        }

        public override bool ShouldExecute
        {
            get
            {
                return _shouldExecute(Properties) && ServiceController.GetServices()
                    .Any(service => service.ServiceName.Equals(_serviceName, StringComparison.OrdinalIgnoreCase) && service.Status == ServiceControllerStatus.Running);
            }
        }

        public override ActionResult ExecuteAction()
        {
            new ServiceManager(_serviceName).StopService();
            return ActionResult.Success;
        }

        public override void CommitAction()
        {
            new ServiceManager(_serviceName).StartService();
        }

        public override void RollbackAction()
        {
            CommitAction();
        }
    }
}
