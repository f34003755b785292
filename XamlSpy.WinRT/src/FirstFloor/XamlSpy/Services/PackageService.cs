using System;
using System.Threading.Tasks;
using FirstFloor.XamlSpy.SL.RpcServices;
using System.IO;
using Windows.ApplicationModel;
using Windows.Storage;

namespace FirstFloor.XamlSpy.Services {
	/// <summary>
	/// Provides access to application's package folders and files.
	/// </summary>
	public class PackageService : RpcService {
		#region Implementation
		/// <summary>
		/// Cached by GetPackage on first call and reused; it is never reset for the life of the
		/// service.
		/// </summary>
		PackageInfo package;
		/// <summary>
		/// Creates a new instance of the PackageService.
		/// </summary>
		public PackageService() : base("Package") { }
		/// <summary>
		/// Returns application and package information.
		/// </summary>
		/// <returns>PackageInfo.</returns>
		public PackageInfo GetPackage() {
			// Built only once, so the local URI is read from the plugin at first call; if the
			// plugin instance is null then, LocalFileSource stays unset on the cached info.
			if (package==null) {
				package = new PackageInfo();
				package.Source = new Uri(Windows.ApplicationModel.Package.Current.InstalledLocation.Path);
				if (XamlSpyNetworkPlugin.Instance!=null)
					package.LocalFileSource = XamlSpyNetworkPlugin.Instance.GetLocalUri();
			}
			return package;
		}
		/// <summary>
		/// Returns information about the application package storage.
		/// </summary>
		/// <returns>VirtualFileSystemInfo.</returns>
		public VirtualFileSystemInfo GetFileSystemInfo() {
			var folder = Windows.ApplicationModel.Package.Current.InstalledLocation;
			return new VirtualFileSystemInfo() {
				Name = System.IO.Path.GetFileName(folder.Path),
				IsCompressed = false,
				LogicalType = LogicalFileSystemType.ApplicationPackage,
				Type = VirtualFileSystemType.LocalFileFolder,
				IsReadOnly = true,
				LocalPath = XamlSpyNetworkPlugin.Instance != null ? folder.Path : null
			};
		}
		/// <summary>
		/// Async. Gets information about a file or a folder. 
		/// </summary>
		/// <param name="path">File or folder path.</param>
		/// <returns>FileSystemEntryInfo.</returns>
		public async Task<object> GetFolderOrFile(string path) {
			// Every path lookup in this service passes the same folder selector 3 to GetRootFolder, so
			// paths resolve against one common root.
			var itemInfo = await FileEntryLoader.GetFileSystemEntry(FileEntryLoader.GetRootFolder(3), path); 
			// A null result means nothing exists at the path; it is reported to the caller as
			// FileNotFoundException carrying the requested path.
			if (itemInfo == null) {
				throw new FileNotFoundException(path);
			}
			return itemInfo;
		}
		/// <summary>
		/// Async. Returns files and folders in the specified folder.
		/// </summary>
		/// <param name="path">Folder path.</param>
		/// <returns>FileSystemEntryInfo[].</returns>
		public async Task<object> GetFoldersAndFiles(string path) {
			// The root is passed along with the subfolder so the returned entries can be described
			// relative to it.
			var folder = FileEntryLoader.GetRootFolder(3);
			var subfolder = await FileEntryLoader.NavigateToFolder(folder, path);
			return await FileEntryLoader.GetFileSystemEntries(folder, subfolder);
		}
		/// <summary>
		/// Async. Returns all files and folders in the specified folder including files and folders in all subfolders.
		/// </summary>
		/// <param name="path">Folder path.</param>
		/// <returns>FileSystemEntryInfo[].</returns>
		public async Task<object> GetAllFoldersAndFiles(string path) {
			// Same as GetFoldersAndFiles, except the listing recurses through every subfolder, so
			// cost grows with the whole tree.
			var folder = FileEntryLoader.GetRootFolder(3);
			var subfolder = await FileEntryLoader.NavigateToFolder(folder, path);
			return await FileEntryLoader.GetExtendedFileSystemEntries(folder, subfolder);
		}

		/// <summary>
		/// Async. Searches the installed application files for the specified query.
		/// </summary>
		/// <param name="query"></param>
		/// <returns>FileSystemEntryInfo[].</returns>
		public async Task<object> Search(SearchQuery query) {
			// Search starts from the installed package location directly instead of the folder
			// from GetRootFolder(3).
			var folder = Windows.ApplicationModel.Package.Current.InstalledLocation;
			return await FileEntryLoader.Search(folder, query);
		}
		/// <summary>
		/// Async. Returns file page.
		/// </summary>
		/// <param name="path"></param>
		/// <param name="pageIndex">Zero-based page index.</param>
		/// <param name="pageSize"></param>
		/// <returns>FilePage.</returns>
		public async Task<object> ReadFilePage(string path, int pageIndex, int pageSize) {
			// Page size and index are passed through unchecked; FileEntryLoader decides what zero,
			// negative or past-the-end values return.
			var folder = FileEntryLoader.GetRootFolder(3);
			var file = await FileEntryLoader.NavigateToFile(folder, path);
			return await FileEntryLoader.ReadFilePage(file, pageIndex, pageSize);
		}
		#endregion
	}
}
