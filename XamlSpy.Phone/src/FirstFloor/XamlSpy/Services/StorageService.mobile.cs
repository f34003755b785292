/*
 * Lists isolated-storage folders and files under a start path, breadth-first, turning each name
 * into an entry through a caller-supplied resolver. EnumerateEntries drains a queue of paths,
 * using EnumerateFolders and EnumerateFiles to list and prefix names for each level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;

namespace FirstFloor.XamlSpy.Services
{
	public partial class StorageService : RpcService
	{
		private IEnumerable<VirtualFileSystemInfo> EnumerateFileSystems()
		{
			var info = GetStorageInfo(ApplicationStore);
			if (info != null)
			{
				yield return info;
			}
		}

		private IEnumerable<string> EnumerateFolders(IsolatedStorageFile store, string path, string searchPattern)
		{
			if (!string.IsNullOrEmpty(path))
			{
				// With path "logs" and pattern "*.txt" the query becomes "logs\*.txt"; the
				// returned names lack the folder, so it is joined back below.
				searchPattern = string.Format(CultureInfo.InvariantCulture, @"{0}\{1}", new object[] { path, searchPattern });
			}
			foreach (var name in store.GetDirectoryNames(searchPattern))
			{
				string filename = name;
				if (path != null)
				{
					filename = Path.Combine(path, name);
				}
				yield return filename;
			}
		}

		private IEnumerable<string> EnumerateFiles(IsolatedStorageFile store, string path, string searchPattern)
		{
			if (!string.IsNullOrEmpty(path))
			{
				searchPattern = string.Format(CultureInfo.InvariantCulture, @"{0}\{1}", new object[] { path, searchPattern });
			}
			foreach (var name in store.GetFileNames(searchPattern))
			{
				string filename = name;
				if (path != null)
				{
					filename = Path.Combine(path, name);
				}
				yield return filename;
			}
		}

		private IEnumerable<T> EnumerateEntries<T>(IsolatedStorageFile store, string path, string searchPattern, Func<string, bool, T> resolver) where T : FileSystemEntryInfo
		{
			var queue = new Queue<string>();
			queue.Enqueue(path);
			while (queue.Count > 0)
			{
				path = queue.Dequeue();

				foreach (var filename in EnumerateFolders(store, path, searchPattern))
				{
					// The flag tells the resolver false for folders and true for files.
					yield return resolver(filename, false);
				}
				foreach (var filename in EnumerateFiles(store, path, searchPattern))
				{
					yield return resolver(filename, true);
				}
				// Folders are listed again with the same pattern, so only matching subfolders are
				// descended, each after all entries at this level.
				foreach (var directory in EnumerateFolders(store, path, searchPattern))
				{
					queue.Enqueue(directory);
				}
			}
		}
	}
}
