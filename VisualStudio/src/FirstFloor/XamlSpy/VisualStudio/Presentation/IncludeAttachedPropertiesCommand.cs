/*
 * Menu command 308 that runs the same attached-properties toggle as the exclude command. It is
 * visible only while attached properties are excluded.
 */
using System.ComponentModel.Composition;
using FirstFloor.XamlSpy.Presentation.UserInterface;
using FirstFloor.XamlSpy.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation
{
    [Export(typeof (ShellCommand))]
    public class IncludeAttachedPropertiesCommand : ShellCommand
    {
        private readonly UserInterfaceViewModel ui;

        [ImportingConstructor]
        public IncludeAttachedPropertiesCommand(UserInterfaceViewModel ui)
            : base(CommandIdentifiers.XamlSpyCommandSet, 308, ui.ToggleAttachedPropertiesCommand)
        {
            this.ui = ui;
        }

        /// <inheritdoc />
        protected override void OnBeforeQueryStatus(OleMenuCommand cmd)
        {
            // Inverse of the exclude command's condition, so exactly one of the two menu entries
            // is visible at any time.
            cmd.Visible = !this.ui.IncludeAttachedProperties;
        }
    }
}
