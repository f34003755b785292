using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FirstFloor.XamlSpy.IO;

namespace FirstFloor.XamlSpy.Presentation.Explorer
{
    /// <summary>A node of a file system of an app: the file system itself, or a folder or file in it.</summary>
    public abstract class FileSystemItemNode : Node
    {
        protected FileSystemItemNode(ExplorerViewModel explorer, AppNode app, IVirtualFileSystem fileSystem)
            : base(explorer)
        {
            Explorer = explorer;
            App = app;
            FileSystem = fileSystem;
        }

        protected ExplorerViewModel Explorer { get; private set; }

        public AppNode App { get; private set; }

        public IVirtualFileSystem FileSystem { get; private set; }

        /// <summary>The path in the file system; the root's is empty.</summary>
        public abstract string Path { get; }

        public abstract bool IsFolder { get; }

        public bool IsReadOnly
        {
            get { return FileSystem.FileSystemInfo.IsReadOnly; }
        }

        public override bool HasNodes
        {
            get { return IsFolder; }
        }

        /// <summary>Lists the folder; an item shown before keeps its node, so what is selected or expanded stays in the tree.</summary>
        protected override async Task<IEnumerable<Node>> LoadNodesAsync()
        {
            var entries = await FileSystem.GetFoldersAndFilesAsync(Path);
            var shown = GetNodes().OfType<FileSystemEntryNode>().ToArray();
            return entries.OrderBy(e => e.IsFile).ThenBy(e => e.Path).Select(e => {
                var node = shown.FirstOrDefault(n => n.IsFolder != e.IsFile && FileSystemExtensions.SamePath(n.Path, e.Path)) ?? new FileSystemEntryNode(Explorer, App, FileSystem, e);
                node.SetEntry(e);
                return node;
            }).ToArray();
        }

        /// <summary>The loaded folder node at the path, at or below this node.</summary>
        internal FileSystemItemNode FindFolder(string path)
        {
            if (IsFolder && FileSystemExtensions.SamePath(Path, path)) {
                return this;
            }
            return GetNodes().OfType<FileSystemItemNode>().Select(n => n.FindFolder(path)).FirstOrDefault(n => n != null);
        }
    }

    /// <summary>An app's package or one of its storages.</summary>
    public class FileSystemNode : FileSystemItemNode
    {
        public FileSystemNode(ExplorerViewModel explorer, AppNode app, IVirtualFileSystem fileSystem)
            : base(explorer, app, fileSystem)
        {
            DisplayName = fileSystem.FileSystemInfo.Name;
            IconPath = "/Images/FileSystem.png";
        }

        /// <summary>Whether this is one of the app's storages, not its package.</summary>
        public bool IsStorage
        {
            get { return FileSystem.FileSystemInfo.LogicalType != LogicalFileSystemType.ApplicationPackage && FileSystem.FileSystemInfo.Identifier.HasValue; }
        }

        public override string Path
        {
            get { return string.Empty; }
        }

        public override bool IsFolder
        {
            get { return true; }
        }
    }

    /// <summary>A folder or file of a file system.</summary>
    public class FileSystemEntryNode : FileSystemItemNode
    {
        public FileSystemEntryNode(ExplorerViewModel explorer, AppNode app, IVirtualFileSystem fileSystem, FileSystemEntry entry)
            : base(explorer, app, fileSystem)
        {
            SetEntry(entry);
        }

        public FileSystemEntry Entry { get; private set; }

        public override string Path
        {
            get { return Entry.Path; }
        }

        public override bool IsFolder
        {
            get { return !Entry.IsFile; }
        }

        public override bool CanRename
        {
            get { return !IsReadOnly; }
        }

        internal void SetEntry(FileSystemEntry entry)
        {
            Entry = entry;
            DisplayName = entry.Path.TrimEnd('/', '\\').Split('/', '\\').Last();
            IconPath = entry.IsFile ? "/Images/File.png" : "/Images/Folder.png";
        }

        public override async Task RenameAsync(string name)
        {
            ExplorerViewModel.CheckFileName(name);
            SetEntry(await FileSystem.RenameAsync(Path, name, PathCollisionOption.FailIfExists));
            if (IsLoaded) {
                // The paths of what the folder holds changed with it.
                await RefreshAsync();
            }
        }
    }
}
