/*
 * Opens files in the editor and sends saved edits of files from a virtual file system back to
 * their source. OpenFileAsync first gets a local copy, opens it through DTE, and records the local
 * path together with its source file system and remote path. It does this only when the copy is in
 * temporary storage and the file system is writable. WriteToLocalDocumentAsync later finds a
 * record by the document's full path and uploads the local file over the remote one, while
 * RemovePendingUpdate drops the record. The record map is shared by these paths and is always
 * accessed under syncLock.
 */
using EnvDTE;
using FirstFloor.XamlSpy.ApplicationServices;
using FirstFloor.XamlSpy.IO;
using FirstFloor.XamlSpy.Presentation;
using FirstFloor.XamlSpy.VisualStudio.Shell;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace FirstFloor.XamlSpy.VisualStudio.ApplicationServices
{
    [Export(typeof(IFileService))]
    public partial class FileService : IFileService
    {
        private Events events;

        private DocumentEvents documentEvents;

        private ExplorerViewModel explorerViewModel;

        private NotificationViewModel notificationViewModel;

        private SpyServiceProvider serviceProvider;

        /// <summary>
        /// Keys are local file paths, looked up with Document.FullName through the default ordinal
        /// comparer. A key therefore matches only an identical string, including case.
        /// </summary>
        private Dictionary<string, PendingFile> pendingUpdates = new Dictionary<string, PendingFile>();

        private object syncLock = new object();

        public FileService()
        {
        }

        [Import]
        private ExplorerViewModel Explorer
        {
            get { return this.explorerViewModel; }
            set { this.explorerViewModel = value; }
        }

        [Import]
        private NotificationViewModel Notifications
        {
            get { return this.notificationViewModel; }
            set { this.notificationViewModel = value; }
        }

        [Import]
        private SpyServiceProvider ServiceProvider
        {
            get { return this.serviceProvider; }
            set { this.serviceProvider = value; }
        }

        private void OpenDocument(DTE dte, string localPath, bool openWith)
        {
            // With openWith, the user-choose view lets the user pick the editor; otherwise DTE
            // opens the file with a fixed view kind.
            if (openWith)
            {
                IVsUIHierarchy vsUIHierarchy;
                uint itemId;
                IVsWindowFrame vsWindowFrame;
                VsShellUtilities.OpenDocument(this.serviceProvider, localPath, VSConstants.LOGVIEWID_UserChooseView, out vsUIHierarchy, out itemId, out vsWindowFrame);
                return;
            }
            dte.ItemOperations.OpenFile(localPath, StringDecoder.GetString(1355813424));
        }

        /// <summary>
        /// Opens a file already on disk. Without a DTE the call does nothing, and no update is ever
        /// tracked for such files.
        /// </summary>
        public void OpenFile(string localPath, bool openWith)
        {
            DTE dte = this.serviceProvider.GetDTE();
            if (dte != null)
            {
                this.OpenDocument(dte, localPath, openWith);
            }
        }

        public async Task OpenFileAsync(IVirtualFileSystem fs, FileSystemEntry entry, bool openWith)
        {
            // The local copy is fetched before DTE is checked. The record is added only after the
            // document has been opened.
            LocalPath localPath = await FileSystemExtensions.GetOrCreateLocalFilePathAsync(fs, entry, LocalFileOptions.None, null);
            DTE dte = this.ServiceProvider.GetDTE();
            if (dte != null)
            {
                this.OpenDocument(dte, localPath.Path, openWith);
                this.RegisterPendingUpdate(dte, fs, entry, localPath);
            }
        }

        private void RegisterPendingUpdate(DTE dte, IVirtualFileSystem fs, FileSystemEntry entry, LocalPath local)
        {
            // Only temporary copies of writable sources are tracked; saves of any other file stay
            // local.
            if (!local.InTempStorage || fs.FileSystemInfo.IsReadOnly)
            {
                return;
            }
            PendingFile pendingFile = new PendingFile();
            pendingFile.LocalFilePath = local.Path;
            pendingFile.FileSystem = fs;
            pendingFile.RemotePath = entry.Path;
            lock (this.syncLock)
            {
                // Assigning through the indexer replaces an earlier record for the same local path
                // instead of throwing on a duplicate key.
                this.pendingUpdates[pendingFile.LocalFilePath] = pendingFile;
            }
            this.AttachDocumentEvents(dte);
        }

        private void RemovePendingUpdate(Document document)
        {
            lock (this.syncLock)
            {
                // Removing a path that was never registered does nothing.
                this.pendingUpdates.Remove(document.FullName);
            }
        }

        /// <summary>
        /// Being async void, callers can neither await it nor see its exceptions. The lookup runs
        /// under the lock, which is released before the await because C# does not allow awaiting
        /// inside a lock. A document with no record is ignored.
        /// </summary>
        private async void WriteToLocalDocumentAsync(Document document)
        {
            string fullName = document.FullName;
            PendingFile pendingFile;
            lock (this.syncLock)
            {
                if (!this.pendingUpdates.TryGetValue(fullName, out pendingFile))
                {
                    return;
                }
            }
            try
            {
                // FileShare.ReadWrite lets the file be read while the editor still has it open.
                // The record is kept after the upload, so every later save uploads again.
                using (FileStream stream = File.Open(fullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    await pendingFile.FileSystem.WriteFileAsync(stream, pendingFile.RemotePath, PathCollisionOption.ReplaceExisting, null);
                }
            }
            catch (Exception ex)
            {
                // The exception's message is passed as a format argument to the save-failed text.
                this.Notifications.AddNotification(5, NotificationStatus.Error, ToolWindowStrings.GetSaveFailedMessage(), new object[] { ExceptionHelper.GetErrorMessage(ex) });
            }
        }

        /// <summary>
        /// Links a temporary local copy to the file system and remote path it was made from.
        /// </summary>
        private sealed class PendingFile
        {
            private string localFilePath;

            private IVirtualFileSystem fileSystem;

            private string remotePath;

            private Guid id;

            public PendingFile()
            {
            }

            public string LocalFilePath
            {
                get { return this.localFilePath; }
                set { this.localFilePath = value; }
            }

            public IVirtualFileSystem FileSystem
            {
                get { return this.fileSystem; }
                set { this.fileSystem = value; }
            }

            public string RemotePath
            {
                get { return this.remotePath; }
                set { this.remotePath = value; }
            }
        }
    }
}
