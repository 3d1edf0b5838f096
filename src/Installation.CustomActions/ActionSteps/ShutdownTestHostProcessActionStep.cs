using System.Diagnostics;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    /// <summary>
    /// If interrupt installation while installation of tests host forcely then host will remain in memory and don't allow do repeat installation.
    /// So close it before deleting agent.
    /// </summary>
    public class ShutdownTestHostProcessActionStep : RenviliaActionStepBase
    {
        public override bool Impersonate => false;

        public override bool ShouldExecute => !IsInstall; 

        public override ActionResult ExecuteAction()
        {
            // Every process with this name is killed, not just one.
            Process[] processes = Process.GetProcessesByName("Renvilia.TestHost");
            foreach (Process testHostProcess in processes)
            {
                testHostProcess.Kill();
            }
            return ActionResult.Success;
        }

        /// <summary>
        /// Rollback is empty because killed processes cannot be restored.
        /// </summary>
        public override void RollbackAction()
        { }
    }
}
