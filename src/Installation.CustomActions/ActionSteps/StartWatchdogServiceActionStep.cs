using System;
using Enterprise.Common;
using Enterprise.Common.Localizing;
using Enterprise.Installation.CustomActions;
using Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    /// <summary>
    /// Represents action step for starting of Watchdog service.
    /// </summary>
    public sealed class StartWatchdogServiceActionStep : RenviliaActionStepBase
    {
        #region fields

        private ServiceManager _serviceManager;

        #endregion

        #region IAggregatedActionStep methods implementation

        /// <summary>
        /// Gets a value indicating whether this instance should impersonate.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance should impersonate; otherwise, <c>false</c>.
        /// </value>
        public override bool Impersonate
        {
            get { return false; }
        }

        /// <summary>
        /// Gets progress bar text for action step execution
        /// </summary>
        public override string ExecuteProgressBarText
        {
            get { return EnterpriseResourcesStringsResourceProviderHelper.GetString_Installer_ProgressTextStartServices(ResourceProvider); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance should execute.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance should execute; otherwise, <c>false</c>.
        /// </value>
        public override bool ShouldExecute
        {
            // Runs only when the service is being installed, and never on removal, so an uninstall
            // never starts the service.
            get { return !IsDelete && IsServiceInstalling; }
        }

        /// <summary>
        /// Initializes with the specified environment.
        /// </summary>
        /// <param name="environment">The environment.</param>
        public override void Initialize(AggregatedActionStepEnvironment<IRenviliaInstallerEnvironment, RenviliaActionProperties> environment)
        {
            base.Initialize(environment);
            // The service name is looked up through ResourceProvider, so this must stay after
            // base.Initialize. _serviceManager is set only here, so ExecuteAction and
            // RollbackAction must not run before Initialize.
            _serviceManager = new ServiceManager(ResourcesBrandInvariantResourceProviderHelper.GetString_Installer_ServiceName(ResourceProvider));
        }

        /// <summary>
        /// Gets action result.
        /// </summary>
        /// <returns>Action result.</returns>
        public override ActionResult ExecuteAction()
        {
            _serviceManager.StartService();
            return ActionResult.Success;
        }

        public override void RollbackAction()
        {
            // Rollback undoes a successful start by stopping the same named service.
            _serviceManager.StopService();
        }

        #endregion
    }
}
