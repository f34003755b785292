/*
 * Exposes the installed application package over RPC under the service name "Package": its
 * location, a read-only file-system description, entry lookup, directory listings, paged file
 * reads and wildcard name search. Path-based calls resolve against the folder that
 * StorageHelper.GetAppFolder(3) returns and hand the work to StorageHelper, while Search walks
 * Package.Current.InstalledLocation itself. GetPackage is the only member that keeps state: it
 * builds a PackageInfo once and reuses it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Windows.Storage;
using Windows.Storage.Search;
using Windows.ApplicationModel;
using StorageFolder = Windows.Storage.StorageFolder;

namespace FirstFloor.XamlSpy.Services
{
    public class PackageService : RpcService
    {
        public PackageService()
            : base("Package")
        { }

        PackageInfo package;

        public PackageInfo GetPackage()
        {
            if (package == null)
            {
                package = new PackageInfo();
                package.Source = new Uri(Windows.ApplicationModel.Package.Current.InstalledLocation.Path);

                // LocalFileSource is filled only when a host exists at the first call; since the
                // result is cached, a host that appears later is not reflected.
                if (AppHost.GetCurrent() != null)
                    package.LocalFileSource = AppHost.GetCurrent().GetLocalFilePath();
            }

            return package;
        }

        public VirtualFileSystemInfo GetFileSystemInfo()
        {
            var folder = Windows.ApplicationModel.Package.Current.InstalledLocation;

            // The name is the last segment of the install path, and the package is reported as
            // uncompressed and read-only.
            return new VirtualFileSystemInfo
            {
                Name = Path.GetFileName(folder.Path),
                IsCompressed = false,
                LogicalType = LogicalFileSystemType.ApplicationPackage,
                Type = VirtualFileSystemType.Unknown,
                IsReadOnly = true
            };
        }

        public async Task<Object> GetFolderOrFile(String path)
        {
            var result = await StorageHelper.GetEntryByPath(StorageHelper.GetAppFolder(3), path);
            // A path that resolves to nothing becomes a FileNotFoundException carrying the path,
            // not a null result.
            if (result == null)
                throw new FileNotFoundException(path);

            return result;
        }

        public async Task<Object> GetFoldersAndFiles(String path)
        {
            var folder = StorageHelper.GetAppFolder(3);
            var directory = await StorageHelper.GetFolderByPath(folder, path);

            return await StorageHelper.ListEntries(folder, directory);
        }

        public async Task<object> GetAllFoldersAndFiles(string path)
        {
            var package = StorageHelper.GetAppFolder(3);
            var folder = await StorageHelper.GetFolderByPath(package, path);

            return await StorageHelper.ListEntriesRecursive(package, folder);
        }

        public async Task<Object> Search(SearchQuery query)
        {
            string term = SearchTextHelper.GetStorageSearchTerm(query.SearchTerm);
            return await SearchFolder(Package.Current.InstalledLocation, term, query.MaxResults);
        }

        async Task<FileSystemEntry[]> SearchFolder(StorageFolder folder, String filter, int maxResults)
        {
            // A leading or trailing '*' is stripped and remembered for Match. For example,
            // "*.xaml" becomes ".xaml" with startsWith, and "App*" becomes "App" with endsWith. A
            // lone "*" becomes an empty term that matches every name, and the length check stops
            // it from being cut twice.
            bool startsWith = filter.StartsWith("*");
            bool endsWith = filter.EndsWith("*");

            if (startsWith)
                filter = filter.Substring(1);

            if (endsWith && filter.Length > 0)
                filter = filter.Substring(0, filter.Length - 1);

            var queue = new Queue<StorageFolder>();
            var result = new List<FileSystemEntry>();

            queue.Enqueue(folder);

            // This is a breadth-first walk. The root is read at least once, and every subfolder is
            // queued whether or not its name matches. Entries are built relative to the root
            // folder, not the folder being read.
            do
            {
                var current = queue.Dequeue();
                var subfolders = await current.GetFoldersAsync();

                foreach (var subfolder in subfolders)
                {
                    queue.Enqueue(subfolder);

                    if (!Match(subfolder.Name, filter, startsWith, endsWith))
                        continue;

                    var entry = await StorageHelper.GetFolderEntry(folder, subfolder);

                    result.Add(entry);
                }

                var files = await current.GetFilesAsync();

                foreach (var file in files)
                {
                    if (!Match (file.Name, filter, startsWith, endsWith))
                        continue;

                    var entry = await StorageHelper.GetFileEntry(folder, file);

                    result.Add(entry);
                }
            }
            while ((queue.Count > 0) && (result.Count < maxResults));

            // The limit is tested only after a whole folder is read, so all matches from the last
            // folder are kept and the array can exceed maxResults.
            return result.ToArray();
        }
        
        /// <summary>
        /// Names are compared ordinally, ignoring case. Both flags or neither means contains, a
        /// leading star means ends-with, and a trailing star means starts-with.
        /// </summary>
        bool Match (string value, string term, bool startsWith, bool endsWith)
        {
            if (term.Length == 0)
                return true;

            if (startsWith && endsWith)
                return value.IndexOf(term, StringComparison.OrdinalIgnoreCase) != -1;

            if (startsWith)
                return value.EndsWith(term, StringComparison.OrdinalIgnoreCase);

            if (endsWith)
                return value.StartsWith(term, StringComparison.OrdinalIgnoreCase);

            return value.IndexOf(term, StringComparison.OrdinalIgnoreCase) != -1;
        }

        public async Task<object> ReadFilePage(String path, int pageIndex, int pageSize)
        {
            var file = await StorageHelper.GetFileByPath(StorageHelper.GetAppFolder(3), path);
            return await StorageHelper.ReadFilePage(file, pageIndex, pageSize);
        }
    }
}
