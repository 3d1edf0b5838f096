/*
 * Recursively deletes the bases folder under the data path when the service is being removed with
 * its configuration and database kept. A missing folder is not an error: the step returns success
 * without doing anything. A blocked-file error from the delete is rethrown as an IOException with
 * a localized message, keeping the original exception as the inner exception. Log entries record
 * the attempt and the success.
 */
using System.IO;
using Enterprise.Common;
using Enterprise.Common.Logging;
using Enterprise.Common.Localizing;
using Microsoft.Deployment.WindowsInstaller;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class DeleteBasesFolderOnUninstallActionStep : RenviliaActionStepBase
    {
        public override bool ShouldExecute
        {
            get { return IsServiceInstalling && IsDelete && Properties.KeepConfigurationAndDatabaseAfterUninstall; }
        }

        public override ActionResult ExecuteAction()
        {
            string basesFolder = Path.Combine(Properties.DataPath, "bases");
            if (Directory.Exists(basesFolder))
            {
                InstallerEnvironment.Logger.WriteInformation("Bases folder found. Trying to delete...");                   
                // The recursive delete removes every file and subfolder. Only the blocked-file
                // case handled by SafeHandleFileBlockedError is converted to the localized
                // IOException.
                ExceptionHandling.SafeHandleFileBlockedError(
                    () => Directory.Delete(basesFolder, true),
                    ioException =>
                        {
                            throw new IOException(ResourceProvider.GetString_Installer_NotAbleToDeleteProductBasesFolder(), ioException);
                        });
                InstallerEnvironment.Logger.WriteInformation("Bases folder successfully deleted.");
            }
            return ActionResult.Success;
        }
    }
}
