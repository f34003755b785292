/*
 * Finds the app's storage folders and files by store number and relative path, and describes them
 * as FileSystemEntry records with paths relative to the store's root folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FirstFloor.XamlSpy;
using Windows.Storage;
using Windows.Storage.FileProperties;
using Windows.Storage.Search;

internal static class FileEntryLoader
{
    /// <summary>
    /// Store numbers as StorageService lists them (1 Documents, 2 Local), the package's installed
    /// folder (3), and the local (0) and temporary (4) stores of StorageService.WriteFile.cs.
    /// </summary>
    public static StorageFolder GetRootFolder(int storeType)
    {
        switch (storeType) {
            case 0:
            case 2:
                return ApplicationData.Current.LocalFolder;
            case 1:
                return KnownFolders.DocumentsLibrary;
            case 3:
                return Windows.ApplicationModel.Package.Current.InstalledLocation;
            case 4:
                return ApplicationData.Current.TemporaryFolder;
        }
        throw new ArgumentOutOfRangeException("storeType", storeType, "Unknown store.");
    }

    /// <summary>
    /// The folder at path under root, as the file system resolves it (".." is not refused here).
    /// </summary>
    public static async Task<StorageFolder> GetFolder(StorageFolder root, string path)
    {
        if (string.IsNullOrEmpty(path)) {
            return root;
        }
        return await StorageFolder.GetFolderFromPathAsync(Path.GetFullPath(Path.Combine(root.Path, path)));
    }

    /// <summary>
    /// The folder at a relative path that may not leave root.
    /// </summary>
    public static async Task<StorageFolder> NavigateToFolder(StorageFolder root, string path)
    {
        var relative = NormalizeRelativePath(path);
        return relative.Length == 0 ? root : await StorageFolder.GetFolderFromPathAsync(Path.Combine(root.Path, relative));
    }

    public static async Task<StorageFile> NavigateToFile(StorageFolder root, string path)
    {
        return await StorageFile.GetFileFromPathAsync(Path.Combine(root.Path, NormalizeRelativePath(path)));
    }

    /// <summary>
    /// The folder or file at path, a folder winning over a file of the same name; null when neither exists.
    /// </summary>
    public static async Task<IStorageItem> GetFolderOrFile(StorageFolder root, string path)
    {
        var relative = NormalizeRelativePath(path);
        if (relative.Length == 0) {
            return root;
        }
        var folder = await NavigateToFolder(root, Path.GetDirectoryName(relative));
        var name = Path.GetFileName(relative);
        var item = (await folder.GetFoldersAsync()).FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
        return item ?? (IStorageItem)(await folder.GetFilesAsync()).FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// The entry at path, or null when nothing is there.
    /// </summary>
    public static async Task<FileSystemEntry> GetFileSystemEntry(StorageFolder root, string path)
    {
        var item = await GetFolderOrFile(root, path);
        var folder = item as StorageFolder;
        if (folder != null) {
            return await GetFileSystemEntry(root, folder);
        }
        var file = item as StorageFile;
        return file == null ? null : await GetFileSystemEntry(root, file);
    }

    public static async Task<FileSystemEntry> GetFileSystemEntry(StorageFolder root, StorageFolder folder)
    {
        BasicProperties properties = await folder.GetBasicPropertiesAsync();
        return new FileSystemEntry {
            Path = FileHelper.GetRelativePath(root.Path, folder.Path),
            IsFile = false,
            Size = -1,
            CreationTime = folder.DateCreated.DateTime,
            LastWriteTime = properties.DateModified.DateTime
        };
    }

    public static async Task<FileSystemEntry> GetFileSystemEntry(StorageFolder root, StorageFile file)
    {
        BasicProperties properties = await file.GetBasicPropertiesAsync();
        return new FileSystemEntry {
            Path = FileHelper.GetRelativePath(root.Path, file.Path),
            IsFile = true,
            Size = (long)properties.Size,
            ContentType = file.ContentType,
            CreationTime = file.DateCreated.DateTime,
            LastWriteTime = properties.DateModified.DateTime
        };
    }

    /// <summary>
    /// The folders, then the files, directly in folder.
    /// </summary>
    public static async Task<FileSystemEntry[]> GetFileSystemEntries(StorageFolder root, StorageFolder folder)
    {
        var entries = new List<FileSystemEntry>();
        foreach (var subFolder in await folder.GetFoldersAsync()) {
            entries.Add(await GetFileSystemEntry(root, subFolder));
        }
        foreach (var file in await folder.GetFilesAsync()) {
            entries.Add(await GetFileSystemEntry(root, file));
        }
        return entries.ToArray();
    }

    /// <summary>
    /// Every folder and file under folder, level by level.
    /// </summary>
    public static async Task<FileSystemEntryInfo[]> GetExtendedFileSystemEntries(StorageFolder root, StorageFolder folder)
    {
        var entries = new List<FileSystemEntryInfo>();
        var pending = new Queue<StorageFolder>();
        pending.Enqueue(folder);
        while (pending.Count > 0) {
            var current = pending.Dequeue();
            foreach (var subFolder in await current.GetFoldersAsync()) {
                pending.Enqueue(subFolder);
                entries.Add(new FileSystemEntryInfo { Path = FileHelper.GetRelativePath(root.Path, subFolder.Path), IsFile = false });
            }
            foreach (var file in await current.GetFilesAsync()) {
                entries.Add(new FileSystemEntryInfo { Path = FileHelper.GetRelativePath(root.Path, file.Path), IsFile = true });
            }
        }
        return entries.ToArray();
    }

    /// <summary>
    /// Folders and files under folder whose name holds (or, for an exact search, is) the search term.
    /// </summary>
    public static async Task<FileSystemEntry[]> Search(StorageFolder folder, SearchQuery query)
    {
        if (query == null) {
            throw new ArgumentNullException("query");
        }
        var options = new QueryOptions(CommonFileQuery.DefaultQuery, null) {
            FolderDepth = FolderDepth.Deep,
            ApplicationSearchFilter = string.Format(CultureInfo.InvariantCulture, query.SearchExact ? "System.FileName:=\"{0}\"" : "System.FileName:~~\"{0}\"", query.SearchTerm)
        };
        var entries = new List<FileSystemEntry>();
        foreach (var item in (await folder.CreateItemQueryWithOptions(options).GetItemsAsync()).Take(query.MaxResults)) {
            var subFolder = item as StorageFolder;
            if (subFolder != null) {
                entries.Add(await GetFileSystemEntry(folder, subFolder));
            }
            else if (item is StorageFile) {
                entries.Add(await GetFileSystemEntry(folder, (StorageFile)item));
            }
        }
        return entries.ToArray();
    }

    /// <summary>
    /// Page pageIndex of pageSize bytes; past the end the data is empty, the total size is always given.
    /// </summary>
    public static async Task<FilePage> ReadFilePage(StorageFile file, int pageIndex, int pageSize)
    {
        using (var stream = await file.OpenStreamForReadAsync()) {
            return FileHelper.ReadPage(stream, pageIndex, pageSize);
        }
    }

    /// <summary>
    /// Drops empty and "." segments and folds ".." steps; a step above the root throws.
    /// </summary>
    private static string NormalizeRelativePath(string path)
    {
        var parts = new List<string>();
        foreach (var part in (path ?? string.Empty).Split('\\', '/')) {
            if (part.Length == 0 || part == ".") {
                continue;
            }
            if (part == "..") {
                if (parts.Count == 0) {
                    throw new UnauthorizedAccessException("The path leaves the store: " + path);
                }
                parts.RemoveAt(parts.Count - 1);
            }
            else if (part.IndexOf(':') >= 0) {
                throw new UnauthorizedAccessException("The path leaves the store: " + path);
            }
            else {
                parts.Add(part);
            }
        }
        return string.Join("\\", parts);
    }
}
