using Enterprise.Common;
using Enterprise.Common.Logging;
using Microsoft.Deployment.WindowsInstaller;
using Installation.CustomActions;

namespace Installation.CustomActions.ActionSteps
{
    /// <summary>
    /// Represents action step for unregistering performance counters.
    /// </summary>
    public sealed class UnregisterPerformanceCountersActionStep : PerformanceCountersActionStepBase
    {
        #region IAggregatedActionStep methods implementation

        /// <summary>
        /// Gets a value indicating whether this instance should execute.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if this instance should execute; otherwise, <c>false</c>.
        /// </returns>
        public override bool ShouldExecute
        {
            // Runs only on removal while IsServiceInstalling is set, which is the opposite
            // IsDelete test to the service start step.
            get { return IsDelete && IsServiceInstalling; }
        }

        /// <summary>
        /// Gets action result.
        /// </summary>
        /// <returns>Action result.</returns>
        public override ActionResult ExecuteAction()
        {
            UnregisterPerformanceCounters();
            return ActionResult.Success;
        }

        public override void RollbackAction()
        {
            // Rollback registers the counters again, so a failed uninstall leaves them in place.
            RegisterPerformanceCounters();
        }
        #endregion
    }
}
