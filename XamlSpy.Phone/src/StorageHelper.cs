/*
 * Maps app storage locations to folders and turns the folders and files in them into
 * FileSystemEntry records whose paths are relative to a root folder. Folder and file entries are
 * built by GetFolderEntry and GetFileEntry; the listing, path lookup and search methods all
 * produce their results through these two. Relative paths pass through NormalizeRelativePath
 * before being joined onto a folder's absolute path, so dot segments are resolved and climbing
 * above the base folder is rejected. ReadFilePage reads a file in fixed-size pages by byte offset.
 */
using FirstFloor.XamlSpy;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Storage;
using Windows.Storage.FileProperties;
using Windows.Storage.Search;

internal static class StorageHelper
{
	/// <summary>
	/// Maps 0 to local, 1 to roaming, 2 to temporary app data and 3 to the installed package
	/// folder; any other value throws InvalidOperationException with the value formatted into the
	/// message.
	/// </summary>
	public static StorageFolder GetAppFolder(int location)
	{
		if (location == 0)
		{
			return ApplicationData.Current.LocalFolder;
		}
		if (location == 1)
		{
			return ApplicationData.Current.RoamingFolder;
		}
		if (location == 2)
		{
			return ApplicationData.Current.TemporaryFolder;
		}
		if (location == 3)
		{
			return Package.Current.InstalledLocation;
		}
		throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringTable.Get(342502804), location));
	}

	public static async Task<FileSystemEntry> GetFolderEntry(StorageFolder rootFolder, StorageFolder folder)
	{
		if (rootFolder == null)
		{
			throw new ArgumentNullException(StringTable.Get(342502479));
		}
		if (folder == null)
		{
			throw new ArgumentNullException(StringTable.Get(342502494));
		}
		BasicProperties basicProperties = await folder.GetBasicPropertiesAsync();
		// Folders have no byte size, so Size is set to -1 and ContentType is left null to tell
		// them apart from files.
		return new FileSystemEntry
		{
			Path = SearchTextHelper.GetRelativePath(rootFolder.Path, folder.Path),
			IsFile = false,
			Size = -1L,
			ContentType = null,
			CreationTime = new DateTime?(folder.DateCreated.DateTime),
			LastWriteTime = new DateTime?(basicProperties.DateModified.DateTime)
		};
	}

	public static async Task<FileSystemEntry> GetFileEntry(StorageFolder rootFolder, StorageFile file)
	{
		if (rootFolder == null)
		{
			throw new ArgumentNullException(StringTable.Get(342502479));
		}
		if (file == null)
		{
			throw new ArgumentNullException(StringTable.Get(342502509));
		}
		string contentType;
		// The MIME type is worked out from the name with the open stream supplied through a
		// delegate; the stream is disposed when the using block ends, so GetMimeType must finish
		// with it before returning.
		using (Stream stream = await file.OpenStreamForReadAsync())
		{
			contentType = SearchTextHelper.GetMimeType(file.Name, () => stream);
		}
		BasicProperties basicProperties = await file.GetBasicPropertiesAsync();
		return new FileSystemEntry
		{
			Path = SearchTextHelper.GetRelativePath(rootFolder.Path, file.Path),
			IsFile = true,
			Size = (long)basicProperties.Size,
			ContentType = contentType,
			CreationTime = new DateTime?(file.DateCreated.DateTime),
			LastWriteTime = new DateTime?(basicProperties.DateModified.DateTime)
		};
	}

	/// <summary>
	/// Lists only the direct children of folder, with every subfolder before every file; paths are
	/// made relative to baseFolder, not to folder.
	/// </summary>
	public static async Task<FileSystemEntry[]> ListEntries(StorageFolder baseFolder, StorageFolder folder)
	{
		if (folder == null)
		{
			throw new ArgumentNullException(StringTable.Get(342502494));
		}
		List<FileSystemEntry> ret = new List<FileSystemEntry>();
		foreach (StorageFolder subFolder in await folder.GetFoldersAsync())
		{
			ret.Add(await StorageHelper.GetFolderEntry(baseFolder, subFolder));
		}
		foreach (StorageFile file in await folder.GetFilesAsync())
		{
			ret.Add(await StorageHelper.GetFileEntry(baseFolder, file));
		}
		return ret.ToArray();
	}

	/// <summary>
	/// Walks the path one segment at a time, opening each folder or creating it if it is missing,
	/// and returns the deepest one; a null or empty path returns folder unchanged.
	/// </summary>
	public static async Task<StorageFolder> EnsureFolder(StorageFolder folder, string path)
	{
		if (!string.IsNullOrEmpty(path))
		{
			if (Path.IsPathRooted(path))
			{
				throw new ArgumentException(ErrorMessages.PathNotRelative());
			}
			string[] array = path.Split(new char[]
			{
				'\\',
				'/'
			});
			StorageFolder current = folder;
			for (int i = 0; i < array.Length; i++)
			{
				string name = array[i];
				// Empty segments from doubled or trailing separators and "." segments are skipped,
				// so "a//./b/" creates or opens a, then b.
				if (name.Length == 0 || name == ".")
				{
					continue;
				}
				current = await current.CreateFolderAsync(name, CreationCollisionOption.OpenIfExists);
			}
			return current;
		}
		return folder;
	}

	public static async Task<StorageFolder> GetFolderByPath(StorageFolder folder, string relativePath)
	{
		StorageFolder result;
		if (string.IsNullOrEmpty(relativePath))
		{
			result = folder;
		}
		else
		{
			if (Path.IsPathRooted(relativePath))
			{
				throw new ArgumentException(ErrorMessages.PathNotRelative());
			}
			// The normalized path is joined onto the base folder's absolute path, because
			// GetFolderFromPathAsync takes a full path rather than a path relative to a folder.
			result = await StorageFolder.GetFolderFromPathAsync(Path.Combine(folder.Path, StorageHelper.NormalizeRelativePath(relativePath)));
		}
		return result;
	}

	public static async Task<StorageFile> GetFileByPath(StorageFolder folder, string relativePath)
	{
		if (Path.IsPathRooted(relativePath))
		{
			throw new ArgumentException(ErrorMessages.PathNotRelative());
		}
		return await StorageFile.GetFileFromPathAsync(Path.Combine(folder.Path, StorageHelper.NormalizeRelativePath(relativePath)));
	}

	/// <summary>
	/// Splits on both slash kinds and rebuilds the path with backslashes, resolving dot segments;
	/// for example "a/b/../c" becomes "a\c".
	/// </summary>
	private static string NormalizeRelativePath(string relativePath)
	{
		if (string.IsNullOrEmpty(relativePath))
		{
			return relativePath;
		}
		List<string> parts = new List<string>();
		foreach (string part in relativePath.Split(new char[] { '\\', '/' }))
		{
			if (part.Length == 0 || part == ".")
			{
				continue;
			}
			// Any segment made only of dots and spaces, such as "..", removes the previous
			// segment; when there is nothing to remove, as in "../x", the path would leave the
			// base folder and is rejected.
			if (part.TrimEnd(' ', '.').Length == 0)
			{
				if (parts.Count == 0)
				{
					throw new ArgumentException(ErrorMessages.PathNotRelative());
				}
				parts.RemoveAt(parts.Count - 1);
			}
			else
			{
				parts.Add(part);
			}
		}
		return string.Join("\\", parts.ToArray());
	}

	/// <summary>
	/// Returns folder itself for an empty path and null when the parent directory holds nothing
	/// with that name.
	/// </summary>
	public static async Task<IStorageItem> FindItemByPath(StorageFolder folder, string path)
	{
		IStorageItem result;
		if (string.IsNullOrEmpty(path))
		{
			result = folder;
		}
		else
		{
			string directoryName = Path.GetDirectoryName(path);
			StorageFolder dir = await StorageHelper.GetFolderByPath(folder, directoryName);
			string name = Path.GetFileName(path);
			// Subfolders are searched before files, so if a folder and a file share a name, the
			// folder is returned.
			StorageFolder subFolder = (await dir.GetFoldersAsync()).FirstOrDefault((StorageFolder item) => item.Name == name);
			result = ((subFolder != null) ? subFolder : ((await dir.GetFilesAsync()).FirstOrDefault((StorageFile item) => item.Name == name) as IStorageItem));
		}
		return result;
	}

	/// <summary>
	/// Returns null when FindItemByPath finds nothing or finds an item that is neither a folder nor
	/// a file.
	/// </summary>
	public static async Task<FileSystemEntry> GetEntryByPath(StorageFolder folder, string path)
	{
		IStorageItem item = await StorageHelper.FindItemByPath(folder, path);
		StorageFolder subFolder;
		FileSystemEntry result;
		if ((subFolder = (item as StorageFolder)) != null)
		{
			result = await StorageHelper.GetFolderEntry(folder, subFolder);
		}
		else
		{
			StorageFile file;
			if ((file = (item as StorageFile)) != null)
			{
				result = await StorageHelper.GetFileEntry(folder, file);
			}
			else
			{
				result = null;
			}
		}
		return result;
	}

	/// <summary>
	/// Breadth-first walk driven by a queue: each subfolder is recorded and queued for a later
	/// pass, and the start folder itself is never added to the results. The loop runs at least once
	/// because the start folder is queued first, and it stops once a pass leaves the queue empty.
	/// </summary>
	public static async Task<FileSystemEntryInfo[]> ListEntriesRecursive(StorageFolder rootFolder, StorageFolder startFolder)
	{
		if (rootFolder == null)
		{
			throw new ArgumentNullException(StringTable.Get(342502518));
		}
		if (startFolder == null)
		{
			throw new ArgumentNullException(StringTable.Get(342502494));
		}
		List<FileSystemEntryInfo> list = new List<FileSystemEntryInfo>();
		Queue<StorageFolder> queue = new Queue<StorageFolder>();
		queue.Enqueue(startFolder);
		while (true)
		{
			StorageFolder storageFolder = queue.Dequeue();
			foreach (StorageFolder subFolder in await storageFolder.GetFoldersAsync())
			{
				queue.Enqueue(subFolder);
				list.Add(new FileSystemEntryInfo
				{
					Path = SearchTextHelper.GetRelativePath(rootFolder.Path, subFolder.Path),
					IsFile = false
				});
			}
			foreach (StorageFile file in await storageFolder.GetFilesAsync())
			{
				list.Add(new FileSystemEntryInfo
				{
					Path = SearchTextHelper.GetRelativePath(rootFolder.Path, file.Path),
					IsFile = true
				});
			}
			if (queue.Count <= 0)
			{
				break;
			}
		}
		return list.ToArray();
	}

	public static async Task<FileSystemEntry[]> SearchEntries(StorageFolder folder, SearchQuery query)
	{
		if (folder == null)
		{
			throw new ArgumentNullException(StringTable.Get(342502494));
		}
		if (query == null)
		{
			throw new ArgumentNullException(StringTable.Get(342502792));
		}
		string applicationSearchFilter = SearchTextHelper.GetStorageSearchTerm(query.SearchTerm);
		// FolderDepth.Deep searches the whole subtree; the application search filter holds the
		// term produced by SearchTextHelper.
		QueryOptions queryOptions = new QueryOptions(CommonFileQuery.DefaultQuery, null);
		queryOptions.FolderDepth = FolderDepth.Deep;
		queryOptions.ApplicationSearchFilter = applicationSearchFilter;
		StorageItemQueryResult storageItemQueryResult = folder.CreateItemQueryWithOptions(queryOptions);
		List<FileSystemEntry> list = new List<FileSystemEntry>();
		// MaxResults is applied only after GetItemsAsync has returned every match, and items that
		// are neither folders nor files are skipped.
		foreach (IStorageItem item in (await storageItemQueryResult.GetItemsAsync()).Take(query.MaxResults))
		{
			StorageFolder subFolder;
			if ((subFolder = (item as StorageFolder)) == null)
			{
				StorageFile file;
				if ((file = (item as StorageFile)) != null)
				{
					list.Add(await StorageHelper.GetFileEntry(folder, file));
				}
			}
			else
			{
				list.Add(await StorageHelper.GetFolderEntry(folder, subFolder));
			}
		}
		return list.ToArray();
	}

	public static async Task<FilePage> ReadFilePage(this StorageFile file, int pageIndex, int pageSize)
	{
		FilePage result;
		using (Stream stream = await file.OpenStreamForReadAsync())
		{
			// The byte offset is pageIndex times pageSize; for pageSize 4096, pageIndex 2 and a
			// 10000-byte file, the offset is 8192 and the page holds min(4096, 1808) = 1808 bytes.
			int num = pageIndex * pageSize;
			byte[] array = new byte[0];
			// A page starting at or past the end gets empty Data, but TotalFileSize still reports
			// the file length so the caller can work out the page count.
			if (num < stream.Length)
			{
				array = new byte[Math.Min((long)pageSize, stream.Length - (long)num)];
				stream.Seek((long)num, SeekOrigin.Begin);
				stream.ReadExactly(array, 0, array.Length);
			}
			result = new FilePage
			{
				Data = array,
				TotalFileSize = stream.Length
			};
		}
		return result;
	}
}
