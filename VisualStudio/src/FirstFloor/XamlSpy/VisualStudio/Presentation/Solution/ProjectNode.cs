/*
 * Tree node for one solution project, with a checkbox stating whether XAML Spy should be
 * connected. The node is enabled only when the project can be managed and starts checked if the
 * project is already connected. Disabling the node always unchecks it. ApplyXamlSpyState makes the
 * project match the checkbox.
 */
using System.IO;
using EnvDTE;
using FirstFloor.XamlSpy.Presentation;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation.Solution
{
    public class ProjectNode : CheckedIconNode
    {
        private readonly Project project;

        /// <param name="owner">The owner.</param>
        /// <param name="project">The project.</param>
        public ProjectNode(IHierarchicalViewModel owner, Project project)
            : base(owner, true)
        {
            this.project = project;
            this.DisplayName = project.Name;
            this.Capabilities = NodeCapabilities.None;

            // The owner must be a SolutionViewModel; any other owner type makes this cast throw
            // InvalidCastException.
            SolutionViewModel solutionViewModel = (SolutionViewModel)owner;
            this.Icon = project.GetIconSource(solutionViewModel.ServiceProvider);

            // The assignment inside the condition both sets IsEnabled and tests it. A node that
            // cannot be managed stays unchecked, because IsChecked is never set for it here.
            if (this.IsEnabled = project.CanManageXamlSpy())
            {
                this.IsChecked = project.IsConnected();
            }
        }

        /// <inheritdoc />
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if ((propertyName == "IsEnabled") && (!this.IsEnabled))
            {
                this.IsChecked = false;
            }
        }

        #region Operations

        /// Applies the xaml spy state.
        /// <param name="buildConfig">The build config.</param>
        /// <param name="logger">The logger.</param>
        public void ApplyXamlSpyState(string buildConfig, TextWriter logger)
        {
            if (!this.IsEnabled)
            {
                return;
            }
            // ManageXamlSpy is called only when the checkbox and the connection state differ. For
            // example, a connected project whose box is unchecked gives false != true, so the call
            // runs, while matching states skip it.
            if (IsChecked != this.project.IsConnected())
            {
                this.project.ManageXamlSpy(buildConfig, logger);
            }
        }
        #endregion
    }
}
