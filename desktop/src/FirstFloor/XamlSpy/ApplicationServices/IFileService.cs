using System.Threading.Tasks;
using FirstFloor.XamlSpy.IO;

namespace FirstFloor.XamlSpy.ApplicationServices
{
    /// <summary>Opens files for the user, in the host's editor or with a program of the user's choice.</summary>
    public interface IFileService
    {
        void OpenFile(string localPath, bool openWith);

        /// <summary>Opens a file of an app's file system from a copy on this machine; a host may write the saved copy back.</summary>
        Task OpenFileAsync(IVirtualFileSystem fs, FileSystemEntry entry, bool openWith);
    }
}
