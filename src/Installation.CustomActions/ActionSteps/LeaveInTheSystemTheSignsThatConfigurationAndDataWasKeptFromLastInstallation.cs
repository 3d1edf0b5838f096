/*
 * At commit time, records in an HKLM key whether configuration and data were kept. When they were
 * kept, it writes the value "1"; otherwise it deletes the value, so a later installation can test
 * for its presence.
 */
using Enterprise.Common;
using Microsoft.Win32;
using Enterprise.Common.Localizing;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class LeaveInTheSystemTheSignsThatConfigurationAndDataWasKeptFromLastInstallation : RenviliaActionStepBase
    {
        public override bool Impersonate { get { return false; } }

        public override void CommitAction()
        {
            // CreateSubKey opens the key, creating it if it does not exist, and returns it
            // writable. The path comes from a brand-invariant resource.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ResourcesBrandInvariantResourceProviderHelper.GetString_Installer_ProductFoldersSubsetRegistryPath(ActionStepEnvironment.ResourceProvider)))
            {
                AdvancedGuard.CheckValuesNotNull(new { key });

                if (ActionStepEnvironment.Properties.KeepConfigurationAndDatabaseAfterUninstall)
                {
                    key.SetValue("ConfigurationAndDataWasKeptFromLastInstallation", "1");
                }
                else
                {
                    // Passing false stops DeleteValue from throwing when the value is already
                    // absent.
                    key.DeleteValue("ConfigurationAndDataWasKeptFromLastInstallation", false);
                }
            }
        }
    }
}
