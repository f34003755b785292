/*
 * An open stream on a storage file, positioned at its end, so that successive writes append.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage;

namespace FirstFloor.XamlSpy.Threading
{
    internal sealed class FileHandle : IDisposable
    {
        private FileHandle(Stream stream)
        {
            FileStream = stream;
        }

        public Stream FileStream { get; private set; }

        /// <summary>
        /// The full path of the file opened, which a unique name generated for it may change.
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// Opens the file at the full path, creating it when it doesn't exist; an existing file is
        /// handled as the collision option says.
        /// </summary>
        public static async Task<FileHandle> CreateFileHandle(string path, FileAccessMode mode, CreationCollisionOption option)
        {
            var folder = await StorageFolder.GetFolderFromPathAsync(Path.GetDirectoryName(path));
            var file = await folder.CreateFileAsync(Path.GetFileName(path), option);
            var stream = mode == FileAccessMode.Read ? await file.OpenStreamForReadAsync() : await file.OpenStreamForWriteAsync();
            stream.Seek(0, SeekOrigin.End);
            return new FileHandle(stream) { FilePath = file.Path };
        }

        public void Dispose()
        {
            FileStream.Dispose();
        }
    }
}
