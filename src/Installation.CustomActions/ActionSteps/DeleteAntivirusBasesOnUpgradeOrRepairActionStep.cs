/*
 * Wraps the shared bases-folder deletion step for the antivirus bases path, relative with a
 * trailing separator, and runs it without impersonation.
 */
using Enterprise.Installation.CustomActions.ActionSteps;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class DeleteAntivirusBasesOnUpgradeOrRepairActionStep : DelegatingRenviliaActionStep
    {
        public DeleteAntivirusBasesOnUpgradeOrRepairActionStep()
            : base(new DeleteBasesFolderOnUpgradeOrRepairActionStep<IRenviliaInstallerEnvironment, Actions.RenviliaActionProperties>("bases\\av\\bases\\"))
        { }

        public override bool Impersonate => false;
    }
}
