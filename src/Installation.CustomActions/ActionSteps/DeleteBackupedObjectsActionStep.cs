/*
 * Only commit is overridden. It creates a BackedUpFilesHolder over ProductFolders in the temp
 * folder and disposes it at once, without impersonation.
 */
using System.IO;
using Enterprise.Installation.CustomActions.FileTools;

namespace Installation.CustomActions.ActionSteps
{
    public sealed class DeleteBackupedObjectsActionStep : RenviliaActionStepBase
    {
        public override bool Impersonate => false;

        public override void CommitAction()
        {
            new BackedUpFilesHolder(Path.Combine(Properties.TempFolder, "ProductFolders"), InstallerEnvironment.Logger, GetType().Name).Dispose();
        }
    }
}
