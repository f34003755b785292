/*
 * Backs the explorer's file commands on the node selected in the explorer. Each command's
 * CanExecute reads the selection through a few derived properties (entry, file, folder, target
 * folder, storage), so the same node enables or disables every command at once. Long-running work
 * goes through Run to the explorer's RunOperation, which takes either a plain task or one that
 * accepts a cancellation token. Copy and cut only record the node and the mode in two fields.
 * Paste, and a delete of that node, consume or clear them. Added and pasted items are found again
 * after a refresh of their folder and then selected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy.IO;
using FirstFloor.XamlSpy.Presentation.Explorer;

namespace FirstFloor.XamlSpy.Presentation
{
    /// <summary>
    /// The explorer's commands on the files of an app's package and storages, for the selected
    /// node: open, add, copy or cut and paste, delete, back up and restore.
    /// </summary>
    public class FileSystemViewModel
    {
        /// <summary>
        /// Base name of an added folder; AddFolderAsync creates it with GenerateUniqueName, so a
        /// second add in the same folder does not collide with the first.
        /// </summary>
        private const string NewFolderName = "New folder";
        /// <summary>The name and content of a new file of each kind that AddFileCommand takes.</summary>
        private static readonly Dictionary<string, KeyValuePair<string, string>> NewFiles = new Dictionary<string, KeyValuePair<string, string>> {
            { "text", new KeyValuePair<string, string>("New file.txt", "") },
            { "xml", new KeyValuePair<string, string>("New file.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n") }
        };

        /// <summary>
        /// Source of the selection and of the file and dialog services; commands may also set its
        /// SelectedNode to select results.
        /// </summary>
        private readonly ExplorerViewModel explorer;
        /// <summary>
        /// The node copied or cut, held by reference: its content is read only when pasting, so a
        /// paste copies what the item holds at that moment.
        /// </summary>
        private FileSystemEntryNode clipboard;
        /// <summary>
        /// When true, a paste deletes the source once the copy has been written.
        /// </summary>
        private bool clipboardIsCut;

        public FileSystemViewModel(ExplorerViewModel explorer)
        {
            this.explorer = explorer;
            // Passes false as the last argument; OpenFileWithCommand passes true. Disabled when
            // the host provides no file service.
            OpenFileCommand = new RelayCommand(o => Run(() => explorer.FileService.OpenFileAsync(SelectedFile.FileSystem, SelectedFile.Entry, false)), o => SelectedFile != null && explorer.FileService != null);
            OpenFileWithCommand = new RelayCommand(o => Run(() => explorer.FileService.OpenFileAsync(SelectedFile.FileSystem, SelectedFile.Entry, true)), o => SelectedFile != null && explorer.FileService != null);
            // Shell-executing a directory path opens it in the system's file browser; CanExecute
            // checks that the directory exists on disk each time it is asked.
            OpenFolderCommand = new RelayCommand(o => Process.Start(new ProcessStartInfo(GetLocalFolder(SelectedFolder)) { UseShellExecute = true }), o => GetLocalFolder(SelectedFolder) != null);
            AddFolderCommand = new RelayCommand(o => Run(AddFolderAsync), o => TargetFolder != null);
            // CanExecute requires the parameter to be a key of NewFiles, so an unknown kind leaves
            // the command disabled instead of failing at NewFiles[kind].
            AddFileCommand = new RelayCommand(o => Run(() => AddFileAsync((string)o)), o => TargetFolder != null && o is string && NewFiles.ContainsKey((string)o));
            CopyCommand = new RelayCommand(o => SetClipboard(false), o => SelectedEntry != null);
            // Cut needs a writable entry because the paste will delete it; copy is also allowed
            // from read-only entries.
            CutCommand = new RelayCommand(o => SetClipboard(true), o => SelectedEntry != null && !SelectedEntry.IsReadOnly);
            PasteCommand = new RelayCommand(o => Run(PasteAsync), o => clipboard != null && TargetFolder != null);
            DeleteCommand = new RelayCommand(o => Run(DeleteAsync), o => SelectedEntry != null && !SelectedEntry.IsReadOnly);
            BackupCommand = new RelayCommand(o => Run(token => FileSystemBackup.BackupAsync(SelectedStorage.FileSystem, GetBackupPath(SelectedStorage), token)), o => SelectedStorage != null);
            // Enabled only when a backup file for this storage already exists on this machine.
            RestoreCommand = new RelayCommand(o => Run(RestoreAsync), o => SelectedStorage != null && File.Exists(GetBackupPath(SelectedStorage)));
        }

        public ICommand OpenFileCommand { get; private set; }

        /// <summary>Opens the file with a program the user chooses.</summary>
        public ICommand OpenFileWithCommand { get; private set; }

        /// <summary>Opens the folder of a file system that lies on this machine.</summary>
        public ICommand OpenFolderCommand { get; private set; }

        public ICommand AddFolderCommand { get; private set; }

        /// <summary>Adds a file of the kind the parameter names: "text" or "xml".</summary>
        public ICommand AddFileCommand { get; private set; }

        public ICommand CopyCommand { get; private set; }

        public ICommand CutCommand { get; private set; }

        public ICommand PasteCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }

        /// <summary>Backs the selected storage up into a zip file of this machine, replacing its last backup.</summary>
        public ICommand BackupCommand { get; private set; }

        /// <summary>Writes the storage's last backup back into it.</summary>
        public ICommand RestoreCommand { get; private set; }

        /// <summary>
        /// Any selected file or folder entry.
        /// </summary>
        private FileSystemEntryNode SelectedEntry
        {
            get { return explorer.SelectedNode as FileSystemEntryNode; }
        }

        private FileSystemEntryNode SelectedFile
        {
            get { return SelectedEntry != null && !SelectedEntry.IsFolder ? SelectedEntry : null; }
        }

        /// <summary>
        /// Accepts any FileSystemItemNode that is a folder, not just entry nodes.
        /// </summary>
        private FileSystemItemNode SelectedFolder
        {
            get
            {
                var node = explorer.SelectedNode as FileSystemItemNode;
                return node != null && node.IsFolder ? node : null;
            }
        }

        /// <summary>The folder that added and pasted items go to: the selected folder, or the folder of the selected file; none in a read-only file system.</summary>
        private FileSystemItemNode TargetFolder
        {
            get
            {
                var node = explorer.SelectedNode as FileSystemItemNode;
                if (node != null && !node.IsFolder) {
                    node = node.Parent as FileSystemItemNode;
                }
                // Example: a file in a writable folder yields that folder. The result is null if
                // the parent is not a FileSystemItemNode or is read-only.
                return node != null && !node.IsReadOnly ? node : null;
            }
        }

        /// <summary>
        /// Only a writable storage qualifies, so backup and restore stay disabled for read-only
        /// nodes.
        /// </summary>
        private FileSystemNode SelectedStorage
        {
            get
            {
                var node = explorer.SelectedNode as FileSystemNode;
                return node != null && node.IsStorage && !node.IsReadOnly ? node : null;
            }
        }

        /// <summary>
        /// Two overloads, so operations both with and without a cancellation token can be passed as
        /// method groups.
        /// </summary>
        private void Run(Func<Task> operation)
        {
            explorer.RunOperation(operation);
        }

        private void Run(Func<CancellationToken, Task> operation)
        {
            explorer.RunOperation(operation);
        }

        /// <summary>
        /// Null when the file system has no local path or the folder does not exist there.
        /// </summary>
        private static string GetLocalFolder(FileSystemItemNode folder)
        {
            if (folder == null || string.IsNullOrEmpty(folder.FileSystem.FileSystemInfo.LocalPath)) {
                return null;
            }
            // The leading slash is trimmed because Path.Combine drops the first argument when the
            // second is rooted. Example: LocalPath "C:\data" and "/Local/Cache" give
            // "C:\data\Local/Cache".
            var path = Path.Combine(folder.FileSystem.FileSystemInfo.LocalPath, folder.Path.TrimStart('/', '\\'));
            return Directory.Exists(path) ? path : null;
        }

        private static string GetBackupPath(FileSystemNode storage)
        {
            // Backups are keyed by the app's name, or by its client id when the app has no name,
            // together with the storage's display name.
            return FileSystemBackup.GetBackupPath(storage.App.Info.Name ?? storage.App.Info.ClientId.ToString(), storage.DisplayName);
        }

        private async Task AddFolderAsync()
        {
            // The target is read once, before any await, so a change of selection during the
            // operation does not redirect it.
            var folder = TargetFolder;
            var entry = await folder.FileSystem.CreateFolderAsync(FileSystemExtensions.CombinePath(folder.Path, NewFolderName), PathCollisionOption.GenerateUniqueName);
            // The created entry's path, which may carry a generated unique name, is what
            // ShowNewAsync looks for; editing starts so the user can rename it at once.
            await ShowNewAsync(folder, entry.Path, true);
        }

        private async Task AddFileAsync(string kind)
        {
            var folder = TargetFolder;
            string path;
            var file = NewFiles[kind];
            using (var content = new MemoryStream(Encoding.UTF8.GetBytes(file.Value))) {
                // WriteFileAsync returns the path actually written, which can differ from the
                // requested one when a unique name was generated.
                path = await folder.FileSystem.WriteFileAsync(content, FileSystemExtensions.CombinePath(folder.Path, file.Key), PathCollisionOption.GenerateUniqueName, null);
            }
            await ShowNewAsync(folder, path, true);
        }

        /// <summary>Reloads the folder and selects the new item in it, editing its name when asked.</summary>
        private async Task ShowNewAsync(FileSystemItemNode folder, string path, bool edit)
        {
            // The folder is refreshed first because its child nodes do not yet include the new
            // item.
            await folder.RefreshAsync();
            folder.IsExpanded = true;
            // Paths are compared with SamePath rather than by reference; if no node matches, the
            // selection stays as it was.
            var added = folder.GetNodes().OfType<FileSystemEntryNode>().FirstOrDefault(n => FileSystemExtensions.SamePath(n.Path, path));
            if (added != null) {
                explorer.SelectedNode = added;
                added.IsEditing = edit;
            }
        }

        private void SetClipboard(bool cut)
        {
            clipboard = SelectedEntry;
            clipboardIsCut = cut;
        }

        /// <summary>Copies the item on the clipboard, with all it holds, into the target folder; a cut item is then deleted.</summary>
        private async Task PasteAsync(CancellationToken token)
        {
            // Target and source are captured before the first await, so later selection changes or
            // clipboard changes do not affect this paste.
            var folder = TargetFolder;
            var source = clipboard;
            var name = source.DisplayName;
            string path;
            if (source.IsFolder) {
                // Only the top folder gets a unique name. Everything beneath it goes into this new
                // folder, so the nested writes below replace or reopen rather than rename.
                path = (await folder.FileSystem.CreateFolderAsync(FileSystemExtensions.CombinePath(folder.Path, name), PathCollisionOption.GenerateUniqueName)).Path;
                // Normalizes separators so the prefix can be cut off. Example: source
                // "\Local\Data" gives prefix "/Local/Data/", and entry "/Local/Data/sub/a.txt"
                // gives relative "sub/a.txt". Substring relies on every entry path starting with
                // that prefix.
                var prefix = source.Path.Replace('\\', '/').TrimEnd('/') + "/";
                foreach (var entry in await source.FileSystem.GetAllFoldersAndFilesAsync(source.Path)) {
                    var relative = entry.Path.Replace('\\', '/').Substring(prefix.Length);
                    var target = FileSystemExtensions.CombinePath(path, relative);
                    if (entry.IsFile) {
                        await CopyFileAsync(source.FileSystem, entry.Path, folder.FileSystem, target, PathCollisionOption.ReplaceExisting, token);
                    }
                    else {
                        // Folders are created explicitly, so empty subfolders are copied too.
                        await folder.FileSystem.CreateFolderAsync(target, PathCollisionOption.OpenIfExists);
                    }
                }
            }
            else {
                path = await CopyFileAsync(source.FileSystem, source.Path, folder.FileSystem, FileSystemExtensions.CombinePath(folder.Path, name), PathCollisionOption.GenerateUniqueName, token);
            }
            // The delete comes only after every copy has finished, so a copy that throws leaves
            // the source in place. Clearing the clipboard prevents a second paste of the deleted
            // item.
            if (clipboardIsCut) {
                clipboard = null;
                await source.FileSystem.DeleteAsync(source.Path);
                // The parent is read before Remove detaches the node. It is refreshed unless it is
                // the target folder, which ShowNewAsync refreshes anyway.
                var parent = source.Parent;
                source.Remove();
                if (parent != null && parent != folder) {
                    await parent.RefreshAsync();
                }
            }
            // A pasted item is selected without starting a rename.
            await ShowNewAsync(folder, path, false);
        }

        private static async Task<string> CopyFileAsync(IVirtualFileSystem from, string fromPath, IVirtualFileSystem to, string toPath, PathCollisionOption option, CancellationToken token)
        {
            // The whole file is buffered in memory, which lets the copy cross between different
            // file systems.
            using (var content = new MemoryStream()) {
                await from.ReadFileAsync(fromPath, content, null, token);
                // Reading leaves the stream at its end; it must be rewound or the write would copy
                // nothing.
                content.Position = 0;
                return await to.WriteFileAsync(content, toPath, option, null, token);
            }
        }

        /// <summary>Deletes the selected folder or file, once the user agrees where the host can ask.</summary>
        private async Task DeleteAsync()
        {
            var entry = SelectedEntry;
            // With no dialog service the entry is deleted without asking; any answer other than OK
            // cancels.
            if (explorer.DialogService != null && explorer.DialogService.ShowMessage("'" + entry.DisplayName + "' will be deleted permanently.", MessageBoxButton.OKCancel, MessageBoxImage.Warning) != MessageBoxResult.OK) {
                return;
            }
            // The node is removed from the tree only after the file system delete succeeds, and
            // its parent is selected first so the selection never points at a removed node.
            await entry.FileSystem.DeleteAsync(entry.Path);
            explorer.SelectedNode = entry.Parent;
            entry.Remove();
            // Keeps a later paste from reading a deleted entry.
            if (clipboard == entry) {
                clipboard = null;
            }
        }

        private async Task RestoreAsync(CancellationToken token)
        {
            var storage = SelectedStorage;
            await FileSystemBackup.RestoreAsync(storage.FileSystem, GetBackupPath(storage), token);
            // Refreshes the storage node so the tree shows the restored content.
            await storage.RefreshAsync();
        }
    }
}
