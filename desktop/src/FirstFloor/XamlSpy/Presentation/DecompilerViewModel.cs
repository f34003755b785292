using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy.IO;
using FirstFloor.XamlSpy.Presentation.Explorer;
using FirstFloor.XamlSpy.Reflection;

namespace FirstFloor.XamlSpy.Presentation
{
    /// <summary>Opens the selected assembly of an app in a decompiler, the command's parameter.</summary>
    public class DecompilerViewModel
    {
        private readonly ExplorerViewModel explorer;

        public DecompilerViewModel(ExplorerViewModel explorer)
        {
            this.explorer = explorer;
            DotPeek = new DotPeek();
            ILSpy = new ILSpy();
            JustDecompile = new JustDecompile();
            Reflector = new Reflector();
            OpenWithCommand = new RelayCommand(o => explorer.RunOperation(token => OpenAsync((IDecompiler)o, token)), o => CanOpen(o as IDecompiler));
        }

        public ICommand OpenWithCommand { get; private set; }

        public IDecompiler DotPeek { get; private set; }

        public IDecompiler ILSpy { get; private set; }

        public IDecompiler JustDecompile { get; private set; }

        public IDecompiler Reflector { get; private set; }

        /// <summary>An assembly file is selected and the decompiler's program is set in the settings.</summary>
        private bool CanOpen(IDecompiler decompiler)
        {
            var file = explorer.SelectedNode as FileSystemEntryNode;
            return decompiler != null && file != null && !file.IsFolder && IsAssembly(file.Path) && decompiler.IsValidExePath(decompiler.GetExePath(explorer.Config));
        }

        public static bool IsAssembly(string path)
        {
            // "Lib.DLL" gives ".DLL" and matches case-insensitively; "App.config" gives ".config"
            // and is rejected.
            var extension = Path.GetExtension(path);
            return string.Equals(extension, ".dll", StringComparison.OrdinalIgnoreCase) || string.Equals(extension, ".exe", StringComparison.OrdinalIgnoreCase);
        }

        private async Task OpenAsync(IDecompiler decompiler, CancellationToken token)
        {
            var file = (FileSystemEntryNode)explorer.SelectedNode;
            var local = await file.FileSystem.GetOrCreateLocalFilePathAsync(file.Entry, LocalFileOptions.None, null, token);
            decompiler.Open(decompiler.GetExePath(explorer.Config), local.Path);
        }
    }
}
