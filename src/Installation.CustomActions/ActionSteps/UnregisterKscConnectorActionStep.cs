/*
 * On any run that is not an install, deletes the ConnInstalled value under the connector key in
 * the 32-bit registry view. Rollback writes it back as DWORD 1.
 */
using Enterprise.Common.Helpers;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class UnregisterKscConnectorActionStep : RenviliaActionStepBase
    {
        private const string ConnectorPath = @"SOFTWARE\NorveVia\Components\34\1103\1.0.0.0";

        public override bool Impersonate => false;

        /// <summary>
        /// Execution requires the value to be present, so ExecuteAction opens the key and deletes
        /// the value with no null checks.
        /// </summary>
        public override bool ShouldExecute => !IsInstall && RegistryHelper.GetValue(RegistryHelper.LocalMachine32, ConnectorPath, "ConnInstalled") != null;

        public override ActionResult ExecuteAction()
        {
            using (var key = RegistryHelper.LocalMachine32.OpenSubKey(ConnectorPath, true))
            {
                key.DeleteValue("ConnInstalled");
            }
            return ActionResult.Success;
        }

        public override void RollbackAction()
        {
            // CreateSubKey also recreates the key if it is missing. The restored value is always
            // 1, whatever the value held before.
            using (var key = RegistryHelper.LocalMachine32.CreateSubKey(ConnectorPath))
            {
                key.SetValue("ConnInstalled", 1, RegistryValueKind.DWord);
            }
        }
    }
}
