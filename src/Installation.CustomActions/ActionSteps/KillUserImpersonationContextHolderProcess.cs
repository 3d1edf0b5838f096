/*
 * On commit, kills the process whose id is stored as the installing user's token holder, without
 * impersonation.
 */
using System.Diagnostics;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class KillUserImpersonationContextHolderProcess : RenviliaActionStepBase
    {
        public override bool Impersonate => false;

        public override void CommitAction()
        {
            // GetProcessById throws ArgumentException if no process with that id is running, so
            // commit fails in that case.
            using (var process = Process.GetProcessById(Properties.InstallingUserTokenHolderPid))
            {
                process.Kill();
            }
        }
    }
}
