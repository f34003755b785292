using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FirstFloor.XamlSpy.IO
{
    /// <summary>Backs up the files of a virtual file system into a zip file on this machine, and writes them back.</summary>
    public static class FileSystemBackup
    {
        /// <summary>Where the backup of a file system of an app is kept: one zip file a file system.</summary>
        public static string GetBackupPath(string appName, string fileSystemName)
        {
            var folder = IOUtility.GetAppDataFolder(Path.Combine("Backups", ToFileName(appName)));
            return Path.Combine(folder, ToFileName(fileSystemName) + ".zip");
        }

        /// <summary>The name with each character that a file name can't hold made '_'.</summary>
        private static string ToFileName(string name)
        {
            var invalid = Path.GetInvalidFileNameChars();
            return new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }

        /// <summary>Writes every file of the file system, with its path, into the zip file, replacing it.</summary>
        public static async Task BackupAsync(IVirtualFileSystem fs, string zipPath, CancellationToken token = default(CancellationToken))
        {
            var entries = await fs.GetAllFoldersAndFilesAsync(string.Empty);
            var temp = zipPath + ".tmp";
            // A backup that was cancelled, or failed, left it.
            File.Delete(temp);
            using (var zip = ZipFile.Open(temp, ZipArchiveMode.Create)) {
                foreach (var entry in entries) {
                    var name = entry.Path.Replace('\\', '/').TrimStart('/');
                    if (!entry.IsFile) {
                        zip.CreateEntry(name.TrimEnd('/') + "/");
                        continue;
                    }
                    using (var target = zip.CreateEntry(name).Open()) {
                        await fs.ReadFileAsync(entry.Path, target, null, token);
                    }
                }
            }
            File.Copy(temp, zipPath, true);
            File.Delete(temp);
        }

        /// <summary>Writes the folders and files of the zip file back into the file system, replacing files of the same path.</summary>
        public static async Task RestoreAsync(IVirtualFileSystem fs, string zipPath, CancellationToken token = default(CancellationToken))
        {
            using (var zip = ZipFile.OpenRead(zipPath)) {
                foreach (var entry in zip.Entries) {
                    if (entry.FullName.EndsWith("/")) {
                        await fs.CreateFolderAsync(entry.FullName.TrimEnd('/'), PathCollisionOption.OpenIfExists);
                        continue;
                    }
                    using (var source = new MemoryStream()) {
                        using (var data = entry.Open()) {
                            data.CopyTo(source);
                        }
                        source.Position = 0;
                        await fs.WriteFileAsync(source, entry.FullName, PathCollisionOption.ReplaceExisting, null, token);
                    }
                }
            }
        }
    }
}
