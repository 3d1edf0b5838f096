/*
 * On a new installation only, shows an information message for each of the Exchange 2007 and 2010
 * role registry keys found under LocalMachine, so both messages can appear one after the other.
 * The action always returns Success, so setup continues after the warnings.
 */
namespace Installation.CustomActions.Actions
{
    using Enterprise.Common.Localizing;
    using Enterprise.Common.RegistryTools;
    using Microsoft.Deployment.WindowsInstaller;
    using Microsoft.Win32;

    /// <summary>
    /// Shows a warning dialog that RENVILIA for Exchange server version is not supported the server components aren't installed.
    /// </summary>
    public sealed class WarnIfServerComponentsNotInstallableAction : ExchangeCustomActionBase
    {
        public WarnIfServerComponentsNotInstallableAction(IRenviliaInstallerEnvironment installerEnvironment) : base(installerEnvironment)
        {
        }

        protected override ActionResult ExecuteAction()
        {
            // Any installation mode other than New skips both registry checks and shows nothing.
            if (GetInstallationMode() == Enterprise.Installation.CustomActions.InstallationMode.New)
            {
                if (Registry.LocalMachine.KeyExists(ExchangeConstants.MicrosoftExchange2007RoleRegistryKeyPath))
                {
                    InstallerEnvironment.UserInteractionPerformer.InformUser(
                        ResourcesStringsResourceProviderHelper.GetString_Exchange2007NotSupportedWarning(InstallerEnvironment.ResourceProvider),
                        Enterprise.Installation.CustomActions.InstallerMessageBoxIcon.Information);
                }

                if (Registry.LocalMachine.KeyExists(ExchangeConstants.MicrosoftExchange2010RoleRegistryKeyPath))
                {
                    InstallerEnvironment.UserInteractionPerformer.InformUser(
                        ResourcesStringsResourceProviderHelper.GetString_Exchange2010NotSupportedWarning(InstallerEnvironment.ResourceProvider),
                        Enterprise.Installation.CustomActions.InstallerMessageBoxIcon.Information);
                }
            }

            // Success is returned whether or not a warning was shown, so the messages inform the
            // user without blocking installation.
            return ActionResult.Success;
        }
    }
}
