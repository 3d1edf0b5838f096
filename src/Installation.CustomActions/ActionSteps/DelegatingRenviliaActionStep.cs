/*
 * Adapts a generic aggregated action step to RenviliaActionStepBase by forwarding ShouldExecute,
 * the progress text, execute, commit and rollback to the wrapped step. Members such as Impersonate
 * are not forwarded, so subclasses override them themselves.
 */
using Enterprise.Installation.CustomActions;
using Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public class DelegatingRenviliaActionStep : RenviliaActionStepBase
    {
        private readonly IAggregatedActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties> _innerStep;

        public DelegatingRenviliaActionStep(IAggregatedActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties> innerStep)
            => _innerStep = innerStep;

        public override bool ShouldExecute => _innerStep.ShouldExecute;

        public override string ExecuteProgressBarText => _innerStep.ExecuteProgressBarText;

        public override void Initialize(AggregatedActionStepEnvironment<IRenviliaInstallerEnvironment, RenviliaActionProperties> environment)
        {
            // The base is initialized first so this wrapper's own environment-backed members work.
            // The inner step then receives the same environment.
            base.Initialize(environment);
            _innerStep.Initialize(environment);
        }

        public override ActionResult ExecuteAction() => _innerStep.ExecuteAction();

        public override void CommitAction() => _innerStep.CommitAction();

        public override void RollbackAction() => _innerStep.RollbackAction();
    }
}
