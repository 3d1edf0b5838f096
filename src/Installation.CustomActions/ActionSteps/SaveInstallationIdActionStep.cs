/*
 * Delegates to the shared installation-id step. It runs with impersonation, and only when the
 * service is installing, saved configuration is not being reused, and the base ShouldExecute also
 * returns true.
 */
using Enterprise.Installation.CustomActions.ActionSteps;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class SaveInstallationIdActionStep : DelegatingRenviliaActionStep
    {
        public SaveInstallationIdActionStep() : base(new SaveInstallationIdActionStepBase<IRenviliaInstallerEnvironment, Actions.RenviliaActionProperties>()) {}

        public override bool Impersonate { get { return true; } }

        public override bool ShouldExecute
        {
            get
            {
                // The base check is evaluated last, so it is reached only after the two local
                // conditions pass.
                return IsServiceInstalling && !Properties.UseConfigurationAndDataSavedFromLastInstallation && base.ShouldExecute;
            }
        }
    }
}
