/*
 * Menu command that brings the explorer tool window into view and creates it if needed. A missing
 * window or frame raises NotSupportedException, and a failing HRESULT from Show is turned into an
 * exception by ErrorHandler.ThrowOnFailure.
 */
using System;
using System.ComponentModel.Composition;
using FirstFloor.XamlSpy.VisualStudio.Shell;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation
{
    [Export(typeof (ShellCommand))]
    public class ShowXamlSpyExplorerCommand : ShellCommand
    {
        public ShowXamlSpyExplorerCommand()
            : base(CommandIdentifiers.XamlSpyCommandSet, 257, null)
        {
            IsGlobalCommand = true;
        }

        [Import]
        private SpyServiceProvider ServiceProvider { get; set; }

        /// <inheritdoc />
        protected override void OnExecute(object parameter)
        {
            // Instance 0 with create set to true returns the single existing explorer window, or
            // creates it on first use.
            var window = ServiceProvider.Package.FindToolWindow(typeof (ExplorerToolWindow), 0, true);
            if (window == null || window.Frame == null)
            {
                throw new NotSupportedException(ToolWindowStrings.CanNotCreateWindow());
            }
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame) window.Frame).Show());
        }
    }
}
