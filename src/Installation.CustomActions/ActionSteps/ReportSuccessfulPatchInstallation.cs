/*
 * In patching mode only, shows the user an informational message at commit time saying that the
 * patch was installed successfully.
 */
using Enterprise.Common.Localizing;
using Enterprise.Installation.CustomActions;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class ReportSuccessfulPatchInstallation : RenviliaActionStepBase
    {
        public override bool ShouldExecute { get { return Properties.InstallationMode == InstallationMode.Patching; } }

        public override void CommitAction()
        {
            InstallerEnvironment.UserInteractionPerformer.InformUser(ResourcesStringsResourceProviderHelper.GetString_PatchInstallation_Succeeded(ResourceProvider), InstallerMessageBoxIcon.Information);
        }
    }
}
