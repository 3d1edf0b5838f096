/*
 * Sets the product service's startup type to Automatic on runs that are not removals and that
 * install the service. The service name is read from a brand-invariant resource in Initialize, so
 * Initialize must run before ExecuteAction.
 */
using Enterprise.Common;
using Enterprise.Common.Localizing;
using Enterprise.Installation.CustomActions;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class EnableWatchdogServiceActionStep : RenviliaActionStepBase
    {
        private ServiceManager _serviceManager;

        public override bool Impersonate { get { return false; } }

        /// <summary>
        /// The step is skipped for removals and for installs that leave out the service.
        /// </summary>
        public override bool ShouldExecute { get { return !IsDelete && IsServiceInstalling; } }

        public override void Initialize(AggregatedActionStepEnvironment<IRenviliaInstallerEnvironment, Actions.RenviliaActionProperties> environment)
        {
            base.Initialize(environment);
            _serviceManager = new ServiceManager(ResourcesBrandInvariantResourceProviderHelper.GetString_Installer_ServiceName(ResourceProvider));
        }

        public override ActionResult ExecuteAction()
        {
            // Only the startup type changes; this step does not start the service.
            _serviceManager.ChangeServiceStartupType(ServiceStartupType.Automatic);
            return ActionResult.Success;
        }
    }
}
