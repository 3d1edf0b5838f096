/*
 * On any run that is not an install, opens every file under the existing product folders
 * exclusively. It then aborts with one message listing the files another process holds.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Enterprise.Common;
using Installation.CustomActions.Actions;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class CheckFilesLockActionStep : RenviliaActionStepBase
    {
        public override bool Impersonate => false;

        public override bool ShouldExecute => !IsInstall;

        public override ActionResult ExecuteAction()
        {
            var lockedFiles = new List<string>();
            // Folders that do not exist are filtered out first, so Directory.GetFiles never sees a
            // missing path.
            foreach (var file in Properties.GetProductFolders().Where(Directory.Exists).SelectMany(folder => Directory.GetFiles(folder, "*", SearchOption.AllDirectories)))
            {
                // FileShare.None makes the open fail while another handle exists. The second
                // delegate records the path, so every locked file is gathered before a single
                // exception lists them all.
                ExceptionHandling.SafeHandleFileBlockedError(() => File.Open(file, FileMode.Open, FileAccess.Read, FileShare.None).Dispose(), exception => lockedFiles.Add(file));
            }
            if (lockedFiles.Count > 0)
            {
                throw new HumanReadableException("Close the programs that use these files and run the installation again: " + string.Join(", ", lockedFiles));
            }
            return ActionResult.Success;
        }
    }
}
