/*
 * Provides a global shell command that brings up the properties tool window, creating it through
 * the package when needed and showing its frame.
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
    public class ShowXamlSpyPropertiesCommand : ShellCommand
    {
        public ShowXamlSpyPropertiesCommand()
            : base(CommandIdentifiers.XamlSpyCommandSet, 296, null)
        {
            IsGlobalCommand = true;
        }

        /// <summary>
        /// Supplied by composition after construction, so it is not yet set inside the constructor.
        /// </summary>
        [Import]
        private SpyServiceProvider ServiceProvider { get; set; }

        /// <inheritdoc />
        protected override void OnExecute(object parameter)
        {
            // Passing true creates the properties window if needed; a missing window or frame
            // raises an exception.
            var window = ServiceProvider.Package.FindToolWindow(typeof (PropertiesToolWindow), 0, true);
            if (window == null || window.Frame == null)
            {
                throw new NotSupportedException(ToolWindowStrings.CanNotCreateWindow());
            }
            // Show returns an HRESULT rather than throwing, so ThrowOnFailure turns a failure code
            // into an exception the caller sees.
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame) window.Frame).Show());
        }
    }
}
