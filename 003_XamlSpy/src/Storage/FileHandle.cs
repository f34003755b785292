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
        /// Opens the file at the full path, creating it when it doesn't exist.
        /// </summary>
        public static async Task<FileHandle> CreateFileHandle(string path, FileAccessMode mode)
        {
            var folder = await StorageFolder.GetFolderFromPathAsync(Path.GetDirectoryName(path));
            var file = await folder.CreateFileAsync(Path.GetFileName(path), CreationCollisionOption.OpenIfExists);
            var stream = mode == FileAccessMode.Read ? await file.OpenStreamForReadAsync() : await file.OpenStreamForWriteAsync();
            stream.Seek(0, SeekOrigin.End);
            return new FileHandle(stream);
        }

        public void Dispose()
        {
            FileStream.Dispose();
        }
    }
}
