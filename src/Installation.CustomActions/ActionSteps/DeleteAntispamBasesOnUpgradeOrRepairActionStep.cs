/*
 * Wraps the shared bases-folder deletion step for the antispam bases path, relative with a
 * trailing separator, and runs it without impersonation.
 */
using Enterprise.Installation.CustomActions.ActionSteps;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class DeleteAntispamBasesOnUpgradeOrRepairActionStep : DelegatingRenviliaActionStep
    {
        public DeleteAntispamBasesOnUpgradeOrRepairActionStep()
            : base(new DeleteBasesFolderOnUpgradeOrRepairActionStep<IRenviliaInstallerEnvironment, Actions.RenviliaActionProperties>("bases\\as\\bases\\"))
        { }

        public override bool Impersonate => false;
    }
}
