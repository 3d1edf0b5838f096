// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.ActionSteps): generic deferred steps.
using System;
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

        public override ActionResult ExecuteAction()
        {
            throw new NotImplementedException();
        }
    }

    public class SaveInstallationIdActionStepBase<TInstallerEnvironment, TActionProperties> : AggregatedActionStepBase<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        public override ActionResult ExecuteAction()
        {
            throw new NotImplementedException();
        }
    }

    public class CopyInstallationLogActionStep<TInstallerEnvironment, TActionProperties> : AggregatedActionStepBase<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        public override ActionResult ExecuteAction()
        {
            throw new NotImplementedException();
        }
    }

    public class DeleteDlpBootstrapFolderOnUpgradeActionStep<TInstallerEnvironment, TActionProperties> : AggregatedActionStepBase<TInstallerEnvironment, TActionProperties>
        where TInstallerEnvironment : IInstallerEnvironment
        where TActionProperties : CommonActionProperties
    {
        public override ActionResult ExecuteAction()
        {
            throw new NotImplementedException();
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

        public override ActionResult ExecuteAction()
        {
            throw new NotImplementedException();
        }
    }
}
