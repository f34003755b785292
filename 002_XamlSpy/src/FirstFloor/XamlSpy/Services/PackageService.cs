/*
 * Serves the running app's installed package to RPC callers: package location details, a
 * description of its file system, folder and file listings, search, and paged file reads.
 * GetPackage builds its result once and caches it in package_info. The path-based methods each
 * resolve the path against the folder from StorageExtensions.GetRootFolder(3) and pass the result
 * on to StorageExtensions helpers. Search is the exception and works directly on the installed
 * location.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Storage;

namespace FirstFloor.XamlSpy.Services {
    public class PackageService : RpcService {
        private PackageInfo package_info;

        public PackageService()
            : base(StringObfuscator.PackageService) {
        }

        public PackageInfo GetPackage() {
            // The first call fixes the result, so later calls return the same instance even if
            // RemoteDebugInfo.Current only becomes non-null afterwards.
            if (this.package_info == null) {
                this.package_info = new PackageInfo {
                    Source = new System.Uri(Package.Current.InstalledLocation.Path),
                };
                // LocalFileSource is filled in only when remote debug info exists and is otherwise
                // left unset.
                if (RemoteDebugInfo.Current != null) {
                    this.package_info.LocalFileSource = RemoteDebugInfo.Current.PackageRootFolder;
                }
            }
            return this.package_info;
        }

        public VirtualFileSystemInfo GetFileSystemInfo() {
            var installed_location = Package.Current.InstalledLocation;
            // The install folder is reported as a read-only, uncompressed local folder; Name is
            // just the last segment of the install path.
            return new VirtualFileSystemInfo {
                Name = Path.GetFileName(installed_location.Path),
                IsCompressed = false,
                LogicalType = LogicalFileSystemType.ApplicationPackage,
                Type = VirtualFileSystemType.LocalFileFolder,
                IsReadOnly = true,
            };
        }

        public async Task<object> GetFolderOrFile(string path) {
            var entry = await StorageExtensions.GetEntry(StorageExtensions.GetRootFolder(3), path);
            // A path that resolves to nothing becomes a FileNotFoundException carrying the
            // requested path, so callers never receive null.
            if (entry == null) { throw new FileNotFoundException(path); }
            return entry;
        }

        public async Task<object> GetFoldersAndFiles(string path) {
            var root = StorageExtensions.GetRootFolder(3);
            var folder = await  StorageExtensions.GetFolder(root, path);
            return await StorageExtensions.GetEntries(root, folder);
        }

        public async Task<object> GetAllFoldersAndFiles(string path) {
            var root = StorageExtensions.GetRootFolder(3);
            var folder = await  StorageExtensions.GetFolder(root, path);
            return await StorageExtensions.GetAllEntries(root, folder);
        }

        public async Task<object> Search(SearchQuery query) {
            return await StorageExtensions.Search(Package.Current.InstalledLocation, query);
        }

        /// <summary>
        /// pageIndex and pageSize reach ReadPage unchecked.
        /// </summary>
        public async Task<object> ReadFilePage(string path, int pageIndex, int pageSize) {
            var file = await StorageExtensions.GetFile(StorageExtensions.GetRootFolder(3), path);
            return await StorageExtensions.ReadPage(file, pageIndex, pageSize);
        }
    }
}
