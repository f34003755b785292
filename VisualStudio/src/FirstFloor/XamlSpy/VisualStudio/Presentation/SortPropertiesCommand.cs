namespace FirstFloor.XamlSpy.VisualStudio.Presentation
{
    using System.ComponentModel.Composition;
    using System.Windows.Forms;
    using FirstFloor.XamlSpy.Presentation;
    using FirstFloor.XamlSpy.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell;

    /// <summary>
    /// Toggles the sort mode in property grid.
    /// </summary>
    [Export(typeof(ShellCommand))]
    public class SortPropertiesCommand
        : ShellCommand
    {
        /// <summary>
        /// The XamlSpy explorer.
        /// </summary>
        private ExplorerViewModel xamlSpyExplorer;

        /// <summary>
        /// Initializes a new instance of the <see cref="SortPropertiesCommand" /> class.
        /// </summary>
        /// <param name="explorer">The explorer.</param>
        [ImportingConstructor]
        public SortPropertiesCommand(ExplorerViewModel explorer)
            : base(CommandIdentifiers.CommandSet, 304, explorer.TogglePropertySortCommand)
        {
            // The command is bound to the explorer's TogglePropertySortCommand, and the explorer
            // is kept here so the check state can be queried.
            this.xamlSpyExplorer = explorer;
        }

        /// <summary>
        /// Called when before the status of the command should be queried.
        /// </summary>
        /// <param name="cmd">The command.</param>
        protected override void OnBeforeQueryStatus(OleMenuCommand cmd)
        {
            base.OnBeforeQueryStatus(cmd);
            // The menu item shows as checked only in alphabetical sort. The state is re-read on
            // every status query, so it follows changes made elsewhere.
            cmd.Checked = this.xamlSpyExplorer.PropertySort == PropertySort.Alphabetical;
        }
    }
}
