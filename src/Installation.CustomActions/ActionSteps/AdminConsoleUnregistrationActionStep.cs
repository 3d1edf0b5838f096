/*
 * Removes the MMC snap-in registration. It gives the base unregistration step the same snap-in key
 * path and 32-bit local machine root that the registration step writes to, and it turns off
 * impersonation.
 */
using Enterprise.Common.Helpers;
using Enterprise.Installation.CustomActions.ActionSteps;
using Enterprise.Resources.Strings;
using Microsoft.Win32;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class AdminConsoleUnregistrationActionStep :
        AdminConsoleUnregistrationActionStep<IRenviliaInstallerEnvironment, Actions.RenviliaActionProperties>,
        IImpersonationAwareActionStep
    {
        public bool Impersonate => false;

        protected override string InstallationRegistryPath => @"SOFTWARE\Microsoft\MMC\SnapIns\FX:{ccf061c4-b4b1-405f-9af6-e04741f5e7e3}";

        protected override RegistryKey LocalMachineKey => RegistryHelper.LocalMachine32;
    }
}
