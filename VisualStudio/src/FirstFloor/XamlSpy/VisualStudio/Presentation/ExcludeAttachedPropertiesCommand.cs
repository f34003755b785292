/*
 * Menu command 309 that runs the shared attached-properties toggle. It is visible only while
 * attached properties are included, so it and the include command (308) are never shown together.
 */
using System.ComponentModel.Composition;
using FirstFloor.XamlSpy.Presentation.UserInterface;
using FirstFloor.XamlSpy.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation
{
    [Export(typeof (ShellCommand))]
    public class ExcludeAttachedPropertiesCommand : ShellCommand
    {
        private readonly UserInterfaceViewModel ui;

        [ImportingConstructor]
        public ExcludeAttachedPropertiesCommand(UserInterfaceViewModel ui)
            : base(CommandIdentifiers.XamlSpyCommandSet, 309, ui.ToggleAttachedPropertiesCommand)
        {
            this.ui = ui;
        }

        /// <inheritdoc />
        protected override void OnBeforeQueryStatus(OleMenuCommand cmd)
        {
            // Visibility follows the flag at each status query, so after the toggle the menu shows
            // the opposite command.
            cmd.Visible = this.ui.IncludeAttachedProperties;
        }
    }
}
