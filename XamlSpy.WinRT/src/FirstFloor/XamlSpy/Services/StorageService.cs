/*
 * Publishes app storage over an RPC service so a remote client can list stores, browse and search
 * entries, read and write files page by page, and create, rename or delete folders and files. Each
 * call turns a numeric store type into a root folder through FileEntryLoader and then resolves its
 * path relative to that root. Results go back as plain objects. File renames and deletes also
 * raise private events, which other code in the assembly subscribes to through the internal Add
 * and Remove pairs.
 */
using FirstFloor.XamlSpy.SL.RpcServices;
using FirstFloor.XamlSpy.Threading;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;

namespace FirstFloor.XamlSpy.Services
{
    public partial class StorageService:RpcService
    {
        public StorageService()
            : base("StorageService")
        {
        }

        /// <summary>
        /// These events are private, so code outside this class can attach or detach handlers only
        /// through the internal Add and Remove methods below.
        /// </summary>
        private event EventHandler<StorageEventArgs> FileSystemCreated;
        private event EventHandler<StorageEventArgs> FileSystemDeleted;
        private event EventHandler<StorageEventArgs> FileSystemRenamed;

        internal void AddCreatedHandler(EventHandler<StorageEventArgs> handler)
        {
            FileSystemCreated += handler;
        }

        internal void RemoveCreatedHandler(EventHandler<StorageEventArgs> handler)
        {
            FileSystemCreated -= handler;
        }

        internal void AddRenamedHandler(EventHandler<StorageEventArgs> handler)
        {
            FileSystemRenamed += handler;
        }

        internal void RemoveRenamedHandler(EventHandler<StorageEventArgs> handler)
        {
            FileSystemRenamed -= handler;
        }

        internal void AddDeletedHandler(EventHandler<StorageEventArgs> handler)
        {
            FileSystemDeleted += handler;
        }

        internal void RemoveDeletedHandler(EventHandler<StorageEventArgs> handler)
        {
            FileSystemDeleted -= handler;
        }

        /// <summary>
        /// With no handlers attached nothing happens. Otherwise each raise builds a new
        /// StorageEventArgs holding the store type and path.
        /// </summary>
        private void RaiseFileSystemCreated(int storeType, String path)
        {
            if (FileSystemCreated != null)
                FileSystemCreated(this, new StorageEventArgs(storeType, path));
        }

        private void RaiseFileSystemDeleted(int storeType, String path)
        {
            if (FileSystemDeleted != null)
                FileSystemDeleted(this, new StorageEventArgs(storeType, path));
        }

        private void RaiseFileSystemRenamed(int storeType, String path)
        {
            if (FileSystemRenamed != null)
                FileSystemRenamed(this, new StorageEventArgs(storeType, path));
        }
        
        /// <summary>
        /// Turns the lazy sequence of stores into an array, so the caller gets both stores at once.
        /// </summary>
        public VirtualFileSystemInfo[] GetStorageFileSystems()
        {
            return GetAvailableStorageStores().ToArray();
        }

        public async Task<object> GetFolderOrFile(int storeType, string path)
        {
            // A null result becomes a FileNotFoundException carrying the requested path, so the
            // caller never receives null for a missing entry.
            var entry = await FileEntryLoader.GetFileSystemEntry(FileEntryLoader.GetRootFolder(storeType), path);
            if (entry == null)
                throw new FileNotFoundException(path);
            return entry;
        }

        /// <summary>
        /// The path is first resolved to a folder under the root, and its direct entries are then
        /// listed against the same root.
        /// </summary>
        public async Task<object> GetFoldersAndFiles(int storeType, string path)
        {
            var root = FileEntryLoader.GetRootFolder(storeType);
            var folder = await FileEntryLoader.NavigateToFolder(root, path);
            return await FileEntryLoader.GetFileSystemEntries(root, folder);
        }

        /// <summary>
        /// Resolves the folder the same way as GetFoldersAndFiles, but returns the extended entry
        /// listing.
        /// </summary>
        public async Task<object> GetAllFoldersAndFiles(int storeType, string path)
        {
            var root = FileEntryLoader.GetRootFolder(storeType);
            var folder = await FileEntryLoader.NavigateToFolder(root, path);
            return await FileEntryLoader.GetExtendedFileSystemEntries(root, folder);
        }

        public async Task<object> Search(int storeType, SearchQuery query)
        {
            return await FileEntryLoader.Search(FileEntryLoader.GetRootFolder(storeType), query);
        }

        /// <summary>
        /// The page index and size are passed to FileEntryLoader unchanged; this method does no
        /// range checking of its own.
        /// </summary>
        public async Task<object> ReadFilePage(int storeType, string path, int pageIndex, int pageSize)
        {
            var file = await FileEntryLoader.NavigateToFile(FileEntryLoader.GetRootFolder(storeType), path);
            return await FileEntryLoader.ReadFilePage(file, pageIndex, pageSize);
        }

        public async Task<object> WriteFilePage(int storeType, string path, byte []page, PathCollisionOption option)
        {
            // The page is appended to the file at path within the store, which an existing file
            // is first handled as the option says (OpenIfExists keeps it, so later pages append);
            // a path that resolves outside the store root is refused before any file is created.
            // The path written is returned, as the desktop reads it.
            var root = FileEntryLoader.GetRootFolder(storeType).Path;
            // GetFullPath collapses ".." segments before the root check. For example, a root of
            // C:\Local with a path of ..\x normalises to C:\x, which is then refused.
            var fullPath = Path.GetFullPath(FileHelper.CombinePath(root, path));
            if (!IsWithinRoot(root, fullPath))
            {
                throw new UnauthorizedAccessException();
            }
            // The cast keeps the numeric value of PathCollisionOption, so its members must line up
            // with those of CreationCollisionOption.
            using (var fileHandle=await FileHandle.CreateFileHandle(fullPath, FileAccessMode.ReadWrite, (CreationCollisionOption)option))
            {
                await fileHandle.FileStream.WriteAsync(page, 0, page.Length);
                // The buffered bytes are flushed while the handle is still open, before the using
                // block disposes it.
                fileHandle.FileStream.Flush();
                // The path is read back from the handle, so the result reflects the file actually
                // opened, not just the name that was requested.
                fullPath = fileHandle.FilePath;
            }
            return FileHelper.GetRelativePath(root, fullPath);
        }

        public async Task<object> CreateFolder(int storeType, string path, PathCollisionOption option)
        {
            var folder = FileEntryLoader.GetRootFolder(storeType);
            // The path is split into a parent folder and a last segment. For example, a\b\new
            // gives the parent a\b and the name new. The root check below runs on the resolved
            // parent, and the new folder is created directly inside it.
            var parent = Path.GetDirectoryName(path);
            var name = Path.GetFileName(path);
            var parentFolder = await FileEntryLoader.GetFolder(folder, parent);
            if (!IsWithinRoot(folder.Path, parentFolder.Path))
            {
                throw new UnauthorizedAccessException();
            }
            var newfolder = await parentFolder.CreateFolderAsync(name, (CreationCollisionOption)option);
            return await FileEntryLoader.GetFileSystemEntry(folder, newfolder);
        }

        public async Task<object> RenameFolderOrFile(int storeType, string path, string newFileName, PathCollisionOption option)
        {
            var folder = FileEntryLoader.GetRootFolder(storeType);
            var item = await FileEntryLoader.GetFolderOrFile(folder, path);

            // Renaming a folder returns its new entry without raising any event.
            var subFolder = item as StorageFolder;
            if (subFolder != null)
            {
                await subFolder.RenameAsync(newFileName, (NameCollisionOption)option);
                return await FileEntryLoader.GetFileSystemEntry(folder,subFolder);
            }

            var file = item as StorageFile;
            if (file != null)
            {
                await file.RenameAsync(newFileName, (NameCollisionOption)option);
                // For files, a Deleted event for the old path is raised first, followed by a
                // Created event for the renamed file.
                RaiseFileSystemDeleted(storeType, path );
                RaiseFileSystemCreated(storeType, FileHelper.CombinePath(folder.Path,file.Path));
                return await FileEntryLoader.GetFileSystemEntry(folder,file);
            }

            // Reached only when the item is neither a StorageFolder nor a StorageFile. The message
            // is formatted with the invariant culture.
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Neither folder nor file found at '{0}'", path));
        }


        /// <summary>
        /// Paths are handled one at a time, in order. If a call throws partway through, items
        /// deleted earlier in the loop stay deleted.
        /// </summary>
        public async Task<object> DeleteFoldersAndFiles(int storeType, string[] paths)
        {
            var root = FileEntryLoader.GetRootFolder(storeType);
            foreach (var path in paths)
            {
                var item = await FileEntryLoader.GetFolderOrFile(root, path);
                var folder = item as StorageFolder;
                if (folder != null)
                {
                    // PermanentDelete removes the item outright instead of moving it to the
                    // recycle bin. A deleted folder raises no event.
                    await folder.DeleteAsync(StorageDeleteOption.PermanentDelete);
                }
                else
                {
                    var file = item as StorageFile;
                    if (file != null)
                    {
                        await file.DeleteAsync(StorageDeleteOption.PermanentDelete);
                        // Only file deletions raise FileSystemDeleted, using the path as the
                        // caller sent it. Items that are neither a folder nor a file are skipped
                        // without error.
                        RaiseFileSystemDeleted(storeType, path );
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The Identifier is the store type itself, so a client can send it back as storeType in
        /// later calls. LocalPath is filled in only when XamlSpyNetworkPlugin.Instance is set.
        /// </summary>
        private VirtualFileSystemInfo FromStoreTypeToVirtualFileSystemInfo(int storeType, string name, long size, long freeSpace)
        {
            var root = FileEntryLoader.GetRootFolder(storeType);
            return new VirtualFileSystemInfo()
            {
                Identifier = storeType,
                Name = name,
                Type = VirtualFileSystemType.LocalFileFolder,
                LogicalType = LogicalFileSystemType.IsolatedStorageFile,
                IsCompressed = false,
                IsReadOnly = false,
                Size = size,
                FreeSpace = freeSpace,
                LocalPath = XamlSpyNetworkPlugin.Instance != null ? root.Path : null,
            };
        }

        /// <summary>
        /// Yields exactly two stores in a fixed order, with identifiers 1 and 2. Both pass -1 for
        /// size and free space rather than measured values.
        /// </summary>
        private IEnumerable<VirtualFileSystemInfo> GetAvailableStorageStores()
        {
            yield return FromStoreTypeToVirtualFileSystemInfo(1, "Documents", -1, -1);
            yield return FromStoreTypeToVirtualFileSystemInfo(2, "Local", -1, -1);
        }
    }
}
