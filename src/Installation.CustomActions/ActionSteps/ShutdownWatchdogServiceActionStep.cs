/*
 * On service runs that are not plain installs, disables and stops the service. On rollback it sets
 * the service back to Automatic and starts it. Initialize creates the service manager from a
 * brand-invariant name, so it must run before ExecuteAction or RollbackAction.
 */
using Enterprise.Common;
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;
using Enterprise.Installation.CustomActions;
using Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class ShutdownWatchdogServiceActionStep : RenviliaActionStepBase
    {
        private ServiceManager _serviceManager;

        public override bool Impersonate { get { return false; } }

        /// <summary>
        /// The step is skipped for plain installs and for runs that do not involve the service.
        /// </summary>
        public override bool ShouldExecute { get { return !IsInstall && IsServiceInstalling; } }

        public override ActionResult ExecuteAction()
        {
            StopWatchdog();
            return ActionResult.Success;
        }

        public override void RollbackAction()
        {
            // The startup type is restored before the start, because Windows refuses to start a
            // service whose startup type is Disabled.
            EnableWatchdog();
            StartWatchdog();
        }

        private void StopWatchdog()
        {
            // The service is disabled before it is stopped, so Windows will not start it again
            // while this run continues.
            _serviceManager.ChangeServiceStartupType(ServiceStartupType.Disabled);
            _serviceManager.StopService();
        }

        private void EnableWatchdog()
        {
            _serviceManager.ChangeServiceStartupType(ServiceStartupType.Automatic);
        }

        private void StartWatchdog()
        {
            _serviceManager.StartService();
        }

        public override void Initialize(AggregatedActionStepEnvironment<IRenviliaInstallerEnvironment, RenviliaActionProperties> environment)
        {
            base.Initialize(environment);
            // The same resource-based service name is used by the step that re-enables the
            // service.
            _serviceManager = new ServiceManager(ResourcesBrandInvariantResourceProviderHelper.GetString_Installer_ServiceName(ResourceProvider));
        }
    }
}
