/*
 * During an upgrade, deletes files under the installation folder that are queued for boot-time
 * rename. It also removes their queue entries.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class DeleteMovedAssembliesForUpgradeActionStep : RenviliaActionStepBase
    {
        private const string Pending = "PendingFileRenameOperations";

        public override bool Impersonate => false;

        public override bool ShouldExecute => IsUpgrade;

        public override ActionResult ExecuteAction()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager"))
            {
                var operations = (string[])key.GetValue(Pending, new string[0]);
                // PendingFileRenameOperations holds source and destination pairs, so even indexes
                // are sources. For example, with [A,B,C,D] and only A under the install path,
                // moved is [A].
                var moved = operations.Where((path, i) => i % 2 == 0 && path.StartsWith(Path.GetFullPath(Properties.InstallationPath))).ToArray();
                Array.ForEach(moved, File.Delete);
                // i - i % 2 maps each index to its pair's source index, so both halves of a
                // matched pair go. In the example, [C,D] is written back.
                key.SetValue(Pending, operations.Where((path, i) => !moved.Contains(operations[i - i % 2])).ToArray());
            }
            return ActionResult.Success;
        }
    }
}
