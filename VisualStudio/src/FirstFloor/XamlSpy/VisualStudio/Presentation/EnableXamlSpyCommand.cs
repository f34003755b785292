/*
 * Menu command that switches XAML Spy on or off for the first active project in the open solution.
 * During the status query it labels itself Enable or Disable from the project's connection state.
 * On execution it shows the output pane and calls ManageXamlSpy with the configured build
 * configuration. A failure is written to that pane and shown in an error message box. Both paths
 * locate the project through GetActiveProject.
 */
using System;
using System.Collections;
using System.ComponentModel.Composition;
using System.Linq;
using EnvDTE;
using FirstFloor.XamlSpy.ApplicationServices;
using FirstFloor.XamlSpy.Configuration;
using FirstFloor.XamlSpy.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation
{
    [Export(typeof (ShellCommand))]
    public class EnableXamlSpyCommand : ShellCommand
    {
        public EnableXamlSpyCommand()
            : base(CommandIdentifiers.XamlSpyCommandSet, 258, null)
        {
            IsGlobalCommand = true;
        }

        #region Properties

        [Import]
        private SpyServiceProvider ServiceProvider { get; set; }

        [Import]
        private Config Config { get; set; }

        [Import]
        private IDialogService DialogService { get; set; }

        #endregion

        /// <inheritdoc />
        protected override void OnBeforeQueryStatus(OleMenuCommand cmd)
        {
            var project = GetActiveProject();
            if (project != null)
            {
                // When no project is active, the menu text keeps whatever value it had before.
                cmd.Text = project.IsConnected() ? "&Disable XAML Spy" : "&Enable XAML Spy";
            }
        }

        /// <inheritdoc />
        protected override void OnExecute(object parameter)
        {
            // The writer is shown before the call so that ManageXamlSpy's log output and any
            // failure message are visible.
            var writer = ServiceProvider.GetService<OutputPaneWriter>();
            writer.ShowPane();

            var project = GetActiveProject();
            try
            {
                project.ManageXamlSpy(Config.General.BuildConfiguration, writer);
            }
            catch (Exception ex)
            {
                writer.WriteLine("Failed to enable \"{0}\".", ex.Message);
                DialogService.ShowMessage(ex.Message, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }

        private Project GetActiveProject()
        {
            var dte = ServiceProvider.GetDTE();
            // There is no active project unless the DTE is available and a solution is open, in
            // which case the method returns null.
            if (dte != null && dte.Solution.IsOpen)
            {
                var projects = dte.ActiveSolutionProjects as IEnumerable;
                // ActiveSolutionProjects holds the projects selected in Solution Explorer. OfType
                // filters to EnvDTE projects, and FirstOrDefault picks the first one, or null if
                // none is selected.
                return projects.OfType<Project>().FirstOrDefault();
            }
            return null;
        }
    }
}
