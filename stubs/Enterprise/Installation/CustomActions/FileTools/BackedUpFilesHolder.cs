// Stand-in for the maker's platform (Enterprise.Installation.CustomActions.FileTools): folder deletion with backup and restore.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Enterprise.Common.Logging;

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
            foreach (var entry in preservedFiles.Enumerate(folder))
            {
                Directory.CreateDirectory(File.Exists(entry) ? Path.GetDirectoryName(BackupOf(entry)) : BackupOf(entry));
                if (File.Exists(entry))
                {
                    File.Open(entry, FileMode.Open, FileAccess.Read, FileShare.None).Dispose();
                    File.Move(entry, BackupOf(entry));
                }
                else if (!Directory.EnumerateFileSystemEntries(entry).Any())
                {
                    Directory.Delete(entry);
                }
            }
        }

        public void RestoreFolderRecursively(string folder)
        {
            var backup = BackupOf(folder);
            if (!Directory.Exists(backup))
            {
                return;
            }
            _logger.WriteInformation(_ownerName + ": restoring " + folder);
            foreach (var directory in Directory.GetDirectories(backup, "*", SearchOption.AllDirectories).Concat(new[] { backup }))
            {
                Directory.CreateDirectory(folder + directory.Substring(backup.Length));
            }
            foreach (var file in Directory.GetFiles(backup, "*", SearchOption.AllDirectories))
            {
                File.Move(file, folder + file.Substring(backup.Length));
            }
            Directory.Delete(backup, true);
        }

        public void Dispose()
        {
            if (Directory.Exists(_backupFolder))
            {
                Directory.Delete(_backupFolder, true);
            }
        }

        private string BackupOf(string path) => Path.Combine(_backupFolder, path.Substring(Path.GetPathRoot(path).Length));
    }

    public class BottomUpRecursiveFileSystemEnumerator
    {
        private string[] _foldersToStay = new string[0];

        public BottomUpRecursiveFileSystemEnumerator ExceptFor(string[] foldersToStay)
        {
            return new BottomUpRecursiveFileSystemEnumerator { _foldersToStay = _foldersToStay.Concat(foldersToStay.Select(Path.GetFullPath)).ToArray() };
        }

        public IEnumerable<string> Enumerate(string folder)
        {
            return !Directory.Exists(folder) || _foldersToStay.Contains(Path.GetFullPath(folder), StringComparer.OrdinalIgnoreCase)
                ? new string[0]
                : Directory.GetDirectories(folder).SelectMany(Enumerate).Concat(Directory.GetFiles(folder)).Concat(new[] { folder });
        }
    }
}
