/*
 * Restarts the klnagent service on uninstall, upgrade or patch install, while the service is
 * installing and the nagent service is running. Any exception from stopping or starting the
 * service is logged in full. It is then replaced by an ApplicationException with a localized
 * message, so the original is not attached.
 */
using System;
using Enterprise.Common;
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;
using Enterprise.Resources.Strings;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class RestartNagentInOrderToReleaseAssembliesActionStep : RenviliaActionStepBase
    {
        public override bool ShouldExecute
        {
            get
            {
                // The nagent state is queried only when the service is installing. Even when every
                // mode check passes, the final answer comes from base.ShouldExecute.
                if (IsServiceInstalling && NagentServiceStateChecker.IsNagentServiceRunning())
                {
                    if (IsDelete || IsUpgrade || IsPatchInstall)
                    {
                        return base.ShouldExecute;
                    }
                }
                return false;
            }
        }

        public override bool Impersonate => false;

        public override ActionResult ExecuteAction()
        {
            // Stop & start klnagent service if the agent is running.
            var klnagentService = new ServiceManager("klnagent");
            try
            {
                // Stop must finish before start. If StopService throws, StartService is never
                // called.
                klnagentService.StopService();
                klnagentService.StartService();
            }
            catch(Exception error)
            {
                // The full exception text is logged here because the exception thrown next does
                // not carry it.
                Log($"Error occured while restarting service klnagent: {error}.", EventSeverity.Error);
                throw new ApplicationException(InstallerEnvironment.ResourceProvider.GetString_Installer_NagentRestartFailed());
            }
            return ActionResult.Success;
        }
    }
}
