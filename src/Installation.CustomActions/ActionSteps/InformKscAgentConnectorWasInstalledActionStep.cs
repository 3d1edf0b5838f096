/*
 * Records that the connector is installed by writing the DWORD ConnInstalled = 1 under a fixed
 * component key in the 32-bit local machine registry. It runs without impersonation, and only when
 * the service is installing, the nagent service is running, and the base step allows it.
 */
using System.Collections.Generic;
using Enterprise.Common.Collections;
using Enterprise.Common.Helpers;
using Enterprise.Common.Logging;
using Enterprise.Installation.CustomActions;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class InformKscAgentConnectorWasInstalledActionStep : RenviliaActionStepBase
    {
        public override bool ShouldExecute
        {
            get
            {
                // Because && short-circuits, the nagent service state is queried only while the
                // service is installing, and base.ShouldExecute is consulted only when both
                // earlier checks pass.
                return IsServiceInstalling && NagentServiceStateChecker.IsNagentServiceRunning() && base.ShouldExecute;
            }
        }

        public override bool Impersonate => false;

        public override ActionResult ExecuteAction()
        {
            InformConnectorInformationChanged();
            return ActionResult.Success;
        }

        private static void InformConnectorInformationChanged()
        {
            // Wraps the single value in a one-item sequence to match what SetRegistryValues
            // expects.
            IEnumerable<RegistryValueElement> customRegistryValues = new RegistryValueElement(
                registryPath: @"SOFTWARE\NorveVia\Components\34\1103\1.0.0.0",
                name: "ConnInstalled",
                value: 1,
                valueKind: RegistryValueKind.DWord).Yield();

            RegistryValueElement.SetRegistryValues(RegistryHelper.LocalMachine32, customRegistryValues);
        }
    }
}
