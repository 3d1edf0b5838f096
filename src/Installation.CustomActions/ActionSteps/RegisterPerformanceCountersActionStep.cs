/*
 * Registers performance counters on install, upgrade or repair when the service is part of this
 * installation. On rollback it deletes all three counter categories.
 */
using System;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class RegisterPerformanceCountersActionStep : PerformanceCountersActionStepBase
    {
        public override Boolean ShouldExecute { get { return IsInstallOrUpgradeOrRepair && IsServiceInstalling; } }

        public override ActionResult ExecuteAction()
        {
            RegisterPerformanceCounters();
            return ActionResult.Success;
        }

        public override void RollbackAction()
        {
            UnregisterPerformanceCounters();
        }
    }
}
