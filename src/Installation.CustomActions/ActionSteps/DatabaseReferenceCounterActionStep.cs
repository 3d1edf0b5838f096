/*
 * Keeps a registry count of service installations that use the database: an install adds one and a
 * delete subtracts one.
 */
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class DatabaseReferenceCounterActionStep : RenviliaActionStepBase
    {
        private const string CounterName = "DatabaseReferenceCount";

        public override bool Impersonate => false;

        public override bool ShouldExecute => IsServiceInstalling && (IsInstall || IsDelete);

        public override ActionResult ExecuteAction()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DaldarioLab\Renvilia"))
            {
                // A missing value reads as 0, so the first install writes 1 and a later delete
                // writes 0. A boxed int is stored as a DWORD, and a value of another type makes
                // the cast throw.
                key.SetValue(CounterName, (int)key.GetValue(CounterName, 0) + (IsInstall ? 1 : -1));
            }
            return ActionResult.Success;
        }
    }
}
