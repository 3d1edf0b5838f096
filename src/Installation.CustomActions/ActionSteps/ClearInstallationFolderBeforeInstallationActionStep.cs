/*
 * On a fresh install into an existing folder, deletes the top-level files of the installation
 * folder and deletes its subfolders recursively. The Configuration subfolder is kept when the
 * properties ask to reuse configuration and data from the last installation.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class ClearInstallationFolderBeforeInstallationActionStep : RenviliaActionStepBase
    {
        public override bool Impersonate => false;

        public override bool ShouldExecute => IsInstall && Directory.Exists(Properties.InstallationPath);

        public override ActionResult ExecuteAction()
        {
            // Both this path and each entry are made full, so the comparison below sees the same
            // form.
            var kept = Path.Combine(Path.GetFullPath(Properties.InstallationPath), "Configuration");
            foreach (var entry in Directory.GetFileSystemEntries(Properties.InstallationPath).Select(Path.GetFullPath))
            {
                // The comparison ignores case, so "configuration" also matches. A kept folder
                // skips to the else branch, where File.Exists is false for a directory, so nothing
                // is deleted.
                if (Directory.Exists(entry) && !(Properties.UseConfigurationAndDataSavedFromLastInstallation && entry.Equals(kept, StringComparison.OrdinalIgnoreCase)))
                {
                    Directory.Delete(entry, true);
                }
                else if (File.Exists(entry))
                {
                    File.Delete(entry);
                }
            }
            return ActionResult.Success;
        }
    }
}
