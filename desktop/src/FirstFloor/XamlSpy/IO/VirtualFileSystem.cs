using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FirstFloor.XamlSpy.Networking;

namespace FirstFloor.XamlSpy.IO
{
    /// <summary>
    /// A file system of a connected app: one of its storages or its package, read and written
    /// through the app's services. Paths are relative to the file system's root.
    /// </summary>
    public interface IVirtualFileSystem
    {
        VirtualFileSystemInfo FileSystemInfo { get; }

        /// <summary>The folders and files directly in the folder.</summary>
        Task<FileSystemEntry[]> GetFoldersAndFilesAsync(string path);

        /// <summary>The folders and files in the folder and all folders below it.</summary>
        Task<FileSystemEntryInfo[]> GetAllFoldersAndFilesAsync(string path);

        Task<FileSystemEntry[]> SearchAsync(SearchQuery query);

        /// <summary>Copies the file's content into the stream; a cancellation stops it between pages.</summary>
        Task ReadFileAsync(string path, Stream target, IProgress<double> progress, CancellationToken token = default(CancellationToken));

        /// <summary>Writes the stream's content to the file; answers the path written, which the collision option may have changed.</summary>
        Task<string> WriteFileAsync(Stream source, string path, PathCollisionOption option, IProgress<double> progress, CancellationToken token = default(CancellationToken));

        Task<FileSystemEntry> CreateFolderAsync(string path, PathCollisionOption option);

        /// <summary>Gives the folder or file another name in the same folder.</summary>
        Task<FileSystemEntry> RenameAsync(string path, string newName, PathCollisionOption option);

        Task DeleteAsync(params string[] paths);
    }

    /// <summary>
    /// A file system served by an app's storage service (one store of it) or package service, over
    /// the link to the app. Files travel in pages; a package is read-only.
    /// </summary>
    public sealed class RemoteFileSystem : IVirtualFileSystem
    {
        /// <summary>The size of the pages in which files are read and written.</summary>
        public const int PageSize = 64 * 1024;

        private readonly AppConnection link;
        private readonly string serviceName;
        private readonly object[] store;

        /// <param name="link">The link to the app.</param>
        /// <param name="serviceName">The app's storage or package service.</param>
        /// <param name="info">The file system, as the service describes it.</param>
        /// <param name="storeType">The store of a storage service; null for a package.</param>
        public RemoteFileSystem(AppConnection link, string serviceName, VirtualFileSystemInfo info, int? storeType)
        {
            this.link = link;
            this.serviceName = serviceName;
            FileSystemInfo = info;
            store = storeType.HasValue ? new object[] { storeType.Value } : new object[0];
        }

        public VirtualFileSystemInfo FileSystemInfo { get; private set; }

        /// <summary>Calls the service; enums go as their numbers, which are among the wire's known types.</summary>
        private Task<T> InvokeAsync<T>(string method, params object[] args)
        {
            return link.InvokeAsync<T>(serviceName, method, store.Concat(args).ToArray());
        }

        private void CheckWritable()
        {
            if (FileSystemInfo.IsReadOnly) {
                throw new IOException("The file system '" + FileSystemInfo.Name + "' is read-only.");
            }
        }

        public async Task<FileSystemEntry[]> GetFoldersAndFilesAsync(string path)
        {
            return await InvokeAsync<FileSystemEntry[]>("GetFoldersAndFiles", path) ?? new FileSystemEntry[0];
        }

        public async Task<FileSystemEntryInfo[]> GetAllFoldersAndFilesAsync(string path)
        {
            return await InvokeAsync<FileSystemEntryInfo[]>("GetAllFoldersAndFiles", path) ?? new FileSystemEntryInfo[0];
        }

        public async Task<FileSystemEntry[]> SearchAsync(SearchQuery query)
        {
            return await InvokeAsync<FileSystemEntry[]>("Search", query) ?? new FileSystemEntry[0];
        }

        public async Task ReadFileAsync(string path, Stream target, IProgress<double> progress, CancellationToken token = default(CancellationToken))
        {
            long read = 0;
            for (int index = 0; ; index++) {
                token.ThrowIfCancellationRequested();
                var page = await InvokeAsync<FilePage>("ReadFilePage", path, index, PageSize);
                target.Write(page.Data, 0, page.Data.Length);
                read += page.Data.Length;
                if (progress != null) {
                    progress.Report(page.TotalFileSize == 0 ? 1 : (double)read / page.TotalFileSize);
                }
                if (page.Data.Length < PageSize || read >= page.TotalFileSize) {
                    return;
                }
            }
        }

        public async Task<string> WriteFileAsync(Stream source, string path, PathCollisionOption option, IProgress<double> progress, CancellationToken token = default(CancellationToken))
        {
            CheckWritable();
            var buffer = new byte[PageSize];
            bool first = true;
            long written = 0;
            int count;
            // The first page creates or replaces the file as the option says; the others are appended.
            while ((count = ReadPage(source, buffer)) > 0 || first) {
                token.ThrowIfCancellationRequested();
                var page = new byte[count];
                Array.Copy(buffer, page, count);
                path = await InvokeAsync<string>("WriteFilePage", path, page, (int)(first ? option : PathCollisionOption.OpenIfExists));
                first = false;
                written += count;
                if (progress != null && source.CanSeek) {
                    progress.Report(source.Length == 0 ? 1 : (double)written / source.Length);
                }
            }
            return path;
        }

        private static int ReadPage(Stream source, byte[] buffer)
        {
            int filled = 0, read;
            while (filled < buffer.Length && (read = source.Read(buffer, filled, buffer.Length - filled)) > 0) {
                filled += read;
            }
            return filled;
        }

        public Task<FileSystemEntry> CreateFolderAsync(string path, PathCollisionOption option)
        {
            CheckWritable();
            return InvokeAsync<FileSystemEntry>("CreateFolder", path, (int)option);
        }

        public Task<FileSystemEntry> RenameAsync(string path, string newName, PathCollisionOption option)
        {
            CheckWritable();
            return InvokeAsync<FileSystemEntry>("RenameFolderOrFile", path, newName, (int)option);
        }

        public Task DeleteAsync(params string[] paths)
        {
            CheckWritable();
            return InvokeAsync<object>("DeleteFoldersAndFiles", new object[] { paths });
        }
    }

    /// <summary>A file on this machine that stands for a file of a virtual file system.</summary>
    public class LocalPath
    {
        public string Path { get; set; }

        /// <summary>Whether the file is a copy in the temp folder, rather than the file itself.</summary>
        public bool InTempStorage { get; set; }
    }

    [Flags]
    public enum LocalFileOptions
    {
        None = 0
    }

    public static class FileSystemExtensions
    {
        /// <summary>
        /// The file on this machine: the file itself where the file system lies on this machine
        /// (its LocalPath), else a copy read into a folder of its own in the temp folder.
        /// </summary>
        public static async Task<LocalPath> GetOrCreateLocalFilePathAsync(this IVirtualFileSystem fs, FileSystemEntry entry, LocalFileOptions options, IProgress<double> progress, CancellationToken token = default(CancellationToken))
        {
            var root = fs.FileSystemInfo.LocalPath;
            if (!string.IsNullOrEmpty(root)) {
                var local = System.IO.Path.Combine(root, entry.Path.TrimStart('/', '\\'));
                if (File.Exists(local)) {
                    return new LocalPath { Path = local };
                }
            }
            var storage = DiskStorage.RootStorage.CreateSubStorage();
            var path = storage.GetFullPath(System.IO.Path.GetFileName(entry.Path.TrimEnd('/', '\\')));
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            using (var target = File.Create(path)) {
                await fs.ReadFileAsync(entry.Path, target, progress, token);
            }
            return new LocalPath { Path = path, InTempStorage = true };
        }

        /// <summary>Whether two paths of a file system name the same item, whatever their separators and case.</summary>
        public static bool SamePath(string a, string b)
        {
            return string.Equals((a ?? string.Empty).Replace('\\', '/').Trim('/'), (b ?? string.Empty).Replace('\\', '/').Trim('/'), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The path of a folder or file in the folder.</summary>
        public static string CombinePath(string folder, string name)
        {
            return string.IsNullOrEmpty(folder) ? name : folder.TrimEnd('/', '\\') + "/" + name;
        }
    }
}
