/*
 * Menu command that brings the properties tool window into view. It follows the same
 * find-or-create and show steps as the explorer command: a missing window or frame raises
 * NotSupportedException, and a failed Show raises through ErrorHandler.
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
    public class ShowXamlSpyPropertiesFromExplorerCommand : ShellCommand
    {
        public ShowXamlSpyPropertiesFromExplorerCommand()
            : base(CommandIdentifiers.XamlSpyCommandSet, 297, null)
        {
            // Set explicitly to false, unlike the explorer, enable and project-selection commands,
            // which set it to true.
            this.IsGlobalCommand = false;
        }

        [Import]
        private SpyServiceProvider ServiceProvider { get; set; }

        /// <inheritdoc />
        protected override void OnExecute(object parameter)
        {
            var window = this.ServiceProvider.Package.FindToolWindow(typeof(PropertiesToolWindow), 0, true);
            if ((window == null) || (window.Frame == null))
            {
                throw new NotSupportedException(ToolWindowStrings.CanNotCreateWindow());
            }
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
        }
    }
}
