/*
 * Menu command 294 bound to the explorer's show-all-apps toggle. Its check mark mirrors
 * ExplorerViewModel.ShowAllApps.
 */
using System.ComponentModel.Composition;
using FirstFloor.XamlSpy.Presentation;
using FirstFloor.XamlSpy.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation
{
    [Export(typeof (ShellCommand))]
    public class ShowAllAppsCommand : ShellCommand
    {
        private readonly ExplorerViewModel explorer;

        [ImportingConstructor]
        public ShowAllAppsCommand(ExplorerViewModel explorer)
            : base(CommandIdentifiers.XamlSpyCommandSet, 294, explorer.ToggleShowAllAppsCommand)
        {
            this.explorer = explorer;
        }

        /// <inheritdoc />
        protected override void OnBeforeQueryStatus(OleMenuCommand cmd)
        {
            base.OnBeforeQueryStatus(cmd);
            // Checked is set after the base handling, so this value is the one the menu shows.
            cmd.Checked = this.explorer.ShowAllApps;
        }
    }
}
