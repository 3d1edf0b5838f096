// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.FileTools): folder deletion with backup and restore.
using System;

namespace Enterprise.Installation.CustomActions.FileTools
{
    public sealed class BackedUpFilesHolder : IDisposable
    {
        private readonly string _backupFolder;
        private readonly IInstallerSessionLogger _logger;
        private readonly string _ownerName;

        public BackedUpFilesHolder(string backupFolder, IInstallerSessionLogger logger, string ownerName)
        {
            _backupFolder = backupFolder;
            _logger = logger;
            _ownerName = ownerName;
        }

        public void DeleteWithBackupFolderRecursively(string folder, BottomUpRecursiveFileSystemEnumerator preservedFiles)
        {
            throw new NotImplementedException();
        }

        public void RestoreFolderRecursively(string folder)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }
    }

    public class BottomUpRecursiveFileSystemEnumerator
    {
        public BottomUpRecursiveFileSystemEnumerator ExceptFor(string[] foldersToStay)
        {
            throw new NotImplementedException();
        }
    }
}
