/*
 * Removes the anti-phishing bases folder on upgrade or repair. It delegates to the generic
 * bases-folder deletion step with the relative path bases\ap\bases\ and turns impersonation off.
 */
using Enterprise.Installation.CustomActions.ActionSteps;

namespace Installation.CustomActions.ActionSteps
{
    public class DeleteAntiphishingBasesOnUpgradeOrRepairActionStep : DelegatingRenviliaActionStep
    {
        public DeleteAntiphishingBasesOnUpgradeOrRepairActionStep()
            : base(new DeleteBasesFolderOnUpgradeOrRepairActionStep<IRenviliaInstallerEnvironment, Actions.RenviliaActionProperties>("bases\\ap\\bases\\"))
        { }

        public override bool Impersonate => false;
    }
}
