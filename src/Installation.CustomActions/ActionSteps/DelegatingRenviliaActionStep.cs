using Enterprise.Installation.CustomActions;
using Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public class DelegatingRenviliaActionStep : RenviliaActionStepBase
    {
        private readonly IAggregatedActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties> _innerStep;

        public DelegatingRenviliaActionStep(IAggregatedActionStep<IRenviliaInstallerEnvironment, RenviliaActionProperties> innerStep)
        {
            _innerStep = innerStep;
        }

        public override bool ShouldExecute => InnerStep.ShouldExecute;

        public override string ExecuteProgressBarText => InnerStep.ExecuteProgressBarText;

        public override void Initialize(AggregatedActionStepEnvironment<IRenviliaInstallerEnvironment, RenviliaActionProperties> environment)
        {
            base.Initialize(environment);
            InnerStep.Initialize(environment);
        }

        public override ActionResult ExecuteAction()
        {
            return InnerStep.ExecuteAction();
        }

        public override void CommitAction()
        {
            InnerStep.CommitAction();
        }

        public override void RollbackAction()
        {
            InnerStep.RollbackAction();
        }

        private AggregatedActionStepBase<IRenviliaInstallerEnvironment, RenviliaActionProperties> InnerStep
        {
            get { return (AggregatedActionStepBase<IRenviliaInstallerEnvironment, RenviliaActionProperties>)_innerStep; }
        }
    }
}
