/*
 * Describes the four app storage areas and appends bytes to files inside them. WriteFile maps the
 * store number to its root folder and resolves the directory part of the path. It refuses folders
 * outside that root, then creates or opens the file and appends the data at its end. It raises a
 * change notification and returns the path relative to the root.
 */
namespace FirstFloor.XamlSpy.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using Windows.Storage;
    using Windows.Storage.Streams;

    //based on http://msdn.microsoft.com/en-us/library/windows/apps/JJ899183.aspx
    public partial class StorageService : RpcService
    {
        private IEnumerable<VirtualFileSystemInfo> EnumerateFileSystems()
        {
            yield return FromStoreTypeToVirtualFileSystemInfo(0, "Local Storage", long.MaxValue, long.MaxValue);
            yield return FromStoreTypeToVirtualFileSystemInfo(4, "Temporary Storage", long.MaxValue, long.MaxValue);
            // RoamingStorageQuota is in kilobytes, so multiplying by 1024 gives bytes. The other
            // stores pass long.MaxValue for both limits.
            yield return FromStoreTypeToVirtualFileSystemInfo(1, "Roaming Storage", (long)Windows.Storage.ApplicationData.Current.RoamingStorageQuota * 1024, 0);
            yield return FromStoreTypeToVirtualFileSystemInfo(2, "Installed File Storage", long.MaxValue, long.MaxValue);
        }

        public async Task<object> WriteFile(int storeType, string path, CreationCollisionOption option, byte[] data)
        {
            var root = FileEntryLoader.GetRootFolder(storeType);
            var directory = Path.GetDirectoryName(path);
            var folder = await FileEntryLoader.GetFolder(root, directory);
            // The check uses the resolved folder path, so a directory part that resolves outside
            // the store root is refused before any file is created.
            if (!IsWithinRoot(root.Path, folder.Path))
            {
                throw new UnauthorizedAccessException();
            }
            var file = await folder.CreateFileAsync(Path.GetFileName(path), option);

            var created = false;
            using (var stream = await file.OpenStreamForWriteAsync())
            {
                // Empty length counts as new, so an existing empty file also raises Created.
                // Writing 5 bytes to a 10-byte file leaves 15 bytes and raises Renamed.
                created = stream.Length == 0;
                stream.Seek(0, SeekOrigin.End);
                stream.Write(data, 0, data.Length);
            }

            var relativePath = FileHelper.GetRelativePath(root.Path, file.Path);
            if (created)
            {
                RaiseFileSystemCreated(storeType, relativePath);
            }
            else
            {
                RaiseFileSystemRenamed(storeType, relativePath);
            }
            return relativePath;
        }

        /// <summary>
        /// Trailing separators are trimmed and the comparison ignores case. With root
        /// C:\Data\Local, C:\Data\Local\a passes but C:\Data\LocalX fails, because a prefix match
        /// needs a separator after it.
        /// </summary>
        private static bool IsWithinRoot(string rootPath, string path)
        {
            var basePath = rootPath.TrimEnd('\\', '/');
            var target = path.TrimEnd('\\', '/');
            return string.Equals(target, basePath, StringComparison.OrdinalIgnoreCase)
                || target.StartsWith(basePath + "\\", StringComparison.OrdinalIgnoreCase)
                || target.StartsWith(basePath + "/", StringComparison.OrdinalIgnoreCase);
        }
    }
}
