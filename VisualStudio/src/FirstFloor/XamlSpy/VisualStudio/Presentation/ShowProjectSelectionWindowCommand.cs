/*
 * Menu command that opens the project-selection dialog. It first refreshes the shared
 * SolutionViewModel so the dialog lists the current projects, then binds it as the DataContext and
 * shows the window modally.
 */
using System.ComponentModel.Composition;
using FirstFloor.XamlSpy.VisualStudio.Presentation.Solution;
using FirstFloor.XamlSpy.VisualStudio.Shell;
using FirstFloor.XamlSpy.VisualStudio.Windows;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation
{
    [Export(typeof (ShellCommand))]
    public class ShowProjectSelectionWindowCommand : ShellCommand
    {
        public ShowProjectSelectionWindowCommand()
            : base(CommandIdentifiers.XamlSpyCommandSet, 295, null)
        {
            IsGlobalCommand = true;
        }

        [Import]
        private SolutionViewModel Solution { get; set; }

        /// <inheritdoc />
        protected override void OnExecute(object parameter)
        {
            this.Solution.Refresh();
            var window = new ProjectSelectionWindow {DataContext = this.Solution};
            // ShowModal blocks until the dialog closes. The dialog works directly on the shared
            // SolutionViewModel instance.
            window.ShowModal();
        }
    }
}
