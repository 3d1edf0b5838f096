/*
 * At commit time, rewrites the product's uninstall entry under HKLM so that both its modify and
 * uninstall commands run MsiExec removal with verbose logging to a file in the temp folder. The
 * step runs on every run that is not a removal.
 */
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class FixUninstallLinkInAddRemoveProgramsActionStep : RenviliaActionStepBase
    {
        public override bool Impersonate { get { return false; } }

        public override bool ShouldExecute { get { return !IsDelete; } }

        public override void CommitAction()
        {
            string productId = ResourcesBrandInvariantResourceProviderHelper.GetString_Installation_ProductId(ResourceProvider);
            string productUninstallKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + productId;
            // The key is opened for writing. If it is missing, an error is logged and commit
            // returns without throwing, so the installation still completes.
            using (RegistryKey productUninstallKey = Registry.LocalMachine.OpenSubKey(productUninstallKeyPath, true))
            {
                if (productUninstallKey == null)
                {
                    ActionStepEnvironment.Log("Product registry key for Add\\Remove Programs not found", EventSeverity.Error);
                    return;
                }

                // ModifyPath and UninstallString receive the same removal command.
                SetUninstallCommandForRegistryValue("ModifyPath", productId, productUninstallKey);
                SetUninstallCommandForRegistryValue("UninstallString", productId, productUninstallKey);
            }
        }

        private static void SetUninstallCommandForRegistryValue(string registryValueName, string productId, RegistryKey key)
        {
            // For a product id P, the stored value is MsiExec.exe /XP /l*vx
            // "%TEMP%\kseinstall.log", with the id appended directly after /X. It is written as a
            // plain string value with %TEMP% left unexpanded.
            key.SetValue(registryValueName, @"MsiExec.exe /X" + productId + @" /l*vx ""%TEMP%\kseinstall.log""");
        }
    }
}
