/*
 * Removes the product folders during an uninstall and backs them up so that a rollback can put
 * them back. Initialize builds three folder lists. The first holds product folders to delete with
 * a backup. The second holds a temp folder under the data path and a logs folder under the
 * installation path, which are deleted outright. The third holds folders to keep when
 * configuration and database are preserved. ExecuteAction deletes the unbacked folders first, then
 * each backed-up folder while skipping the kept paths. CommitAction disposes the backup holder.
 * RollbackAction restores the backed-up folders in reverse order and then disposes the holder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Enterprise.Common;
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;
using Enterprise.Installation.CustomActions;
using Enterprise.Installation.CustomActions.FileTools;
using Microsoft.Deployment.WindowsInstaller;
using Installation.CustomActions.Actions;
using Enterprise.Common.Collections;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class DeleteRenviliaProductFoldersAfterUninstallActionStep : RenviliaActionStepBase
    {
        private BackedUpFilesHolder _backedUpFilesHolder;
        /// <summary>
        /// All three folder arrays start empty rather than null, so the LINQ calls in the deletion
        /// and restore paths still work on them.
        /// </summary>
        private string[] _foldersToDeleteWithBackup = new string[0];
        private string[] _foldersToDeleteWithoutBackup = new string[0];
        private string[] _foldersToStay = new string[0];
        private string _configurationFolder = string.Empty;

        public override Boolean Impersonate { get { return false; } }

        /// <summary>
        /// The step runs only when the product is being removed.
        /// </summary>
        public override Boolean ShouldExecute { get { return IsDelete; } }

        public override void Initialize(AggregatedActionStepEnvironment<IRenviliaInstallerEnvironment, RenviliaActionProperties> environment)
        {
            base.Initialize(environment);
            IInstallerSessionLogger logger = InstallerEnvironment.Logger;

            // Backed-up copies go under a "ProductFolders" subfolder of the installer temp folder;
            // rollback reads from the same holder.
            String backupFolder = Path.Combine(Properties.TempFolder, "ProductFolders");

            // This must be assigned before GetFoldersToStay is enumerated a few lines below,
            // because that iterator yields this field.
            _configurationFolder = MakeFullFolderName(Properties.InstallationPath, "Configuration");

            _backedUpFilesHolder = new BackedUpFilesHolder(
                backupFolder, logger, "DeleteRenviliaProductFoldersAfterUninstallActionStep"
                );

            _foldersToDeleteWithBackup = Properties.GetProductFolders();
            // ToArray forces the lazy iterator here, so the list of kept folders is fixed at
            // Initialize time and not when the delete runs.
            _foldersToStay = GetFoldersToStay(Properties).ToArray();
            _foldersToDeleteWithoutBackup = new[] { Path.Combine(Properties.DataPath, "temp"), Path.Combine(Properties.InstallationPath, "logs") };

            // In the format string, "{{" and "}}" print literal braces and {2} is a newline. The
            // folders deleted without backup are not included in this log line.
            logger.WriteInformation(string.Format("DeleteRenviliaProductFoldersAfterUninstallActionStep: I will try to remove folders {2}{{{0}}}{2} while keeping the folders {2}{{{1}}}.", _foldersToDeleteWithBackup.JoinToString("," + Environment.NewLine), _foldersToStay.JoinToString("," + Environment.NewLine), Environment.NewLine));
        }

        public override ActionResult ExecuteAction()
        {
            // The handler given here turns any IOException it receives into a new IOException. The
            // new exception carries the localized "cannot delete product folder" message and keeps
            // the original as its inner exception.
            ExceptionHandling.SafeHandleFileBlockedError(DeleteRenviliaProductFoldersCore, ioException => { throw new IOException(ResourcesStringsResourceProviderHelper.GetString_Installer_NotAbleToDeleteProductFolder(ResourceProvider), ioException); });
            return ActionResult.Success;
        }

        public override void CommitAction()
        {
            _backedUpFilesHolder.Dispose();
        }

        public override void RollbackAction()
        {
            // Restoring has to come before Dispose, because the backups must still exist while
            // they are copied back.
            RestoreAllFolders();
            _backedUpFilesHolder.Dispose();
        }

        private void DeleteRenviliaProductFoldersCore()
        {
            // The unbacked folders are joined to the kept ones so that the backed-up deletion
            // skips them and never copies them into the backup.
            var foldersToStay = _foldersToDeleteWithoutBackup.Concat(_foldersToStay).ToArray();
            var preservedFiles = new BottomUpRecursiveFileSystemEnumerator().ExceptFor(foldersToStay);

            // Missing folders are filtered out so that Directory.Delete does not throw for them.
            // These deletions are recursive and unbacked, so rollback cannot restore them.
            foreach (var folderToDelete in _foldersToDeleteWithoutBackup.Where(Directory.Exists))
            {
                Directory.Delete(folderToDelete, true);
            }

            foreach (var folder in _foldersToDeleteWithBackup)
            {
                _backedUpFilesHolder.DeleteWithBackupFolderRecursively(folder, preservedFiles);
            }
        }

        private void RestoreAllFolders()
        {
            // Restoring in the reverse of the deletion order undoes the steps last-in, first-out.
            foreach (string folder in _foldersToDeleteWithBackup.Reverse())
            {
                _backedUpFilesHolder.RestoreFolderRecursively(folder);
            }
        }

        private IEnumerable<string> GetFoldersToStay(CommonActionProperties actionProperties)
        {   
            // When configuration and database are not kept, the sequence is empty and every
            // product folder is deleted in full.
            if (!Properties.KeepConfigurationAndDatabaseAfterUninstall)
            {
                yield break;
            }

            yield return _configurationFolder;

            // The data store folder is kept only when the service is part of this installation.
            if (IsServiceInstalling)
            {
                yield return MakeFullFolderName(actionProperties.DataPath, "store");
            }
        }

        /// <summary>
        /// The parent is normalised before the name is appended. For example, parent
        /// @"C:\App\Bin\.." and name "Configuration" give @"C:\App\Configuration". A relative
        /// parent is resolved against the current directory.
        /// </summary>
        private static string MakeFullFolderName(string parentFolderName, string folderName)
        {
            return Path.Combine(Path.GetFullPath(parentFolderName), folderName);
        }
    }
}
