namespace FirstFloor.XamlSpy.VisualStudio.Presentation.Solution
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using EnvDTE;
    using FirstFloor.ModernUI.Windows;
    using FirstFloor.XamlSpy.Presentation;
    using FirstFloor.XamlSpy.Text;

    /// <summary>
    /// Represents a solution.
    /// </summary>
    public partial class SolutionNode
        : CheckedIconNode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SolutionNode" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="solution">The solution.</param>
        public SolutionNode(IHierarchicalViewModel owner, Solution solution)
            : base(owner, true)
        {
            // Only the file name without its extension is shown. For example, "C:\src\App.sln"
            // becomes "App (solution)".
            this.DisplayName = TextFormatter.Format("{0} (solution)", Path.GetFileNameWithoutExtension(solution.FullName));
            this.Icon = owner.GetIcon("/Presentation/Solution/Images/Solution.png");
            this.Capabilities = NodeCapabilities.Checkable;
            this.IsExpanded = true;

            this.AddProjectNodes(EnumerateSolutionProjects(solution));

            // Computed after the projects are added. The solution is checked unless some checkable
            // descendant is explicitly unchecked, so a solution with no projects starts checked.
            this.SetOwnChecked(!this.Descendants().OfType<CheckedIconNode>().Any(x => x.IsChecked == false));
        }

        /// <summary>
        /// Gets all projects of the solution.
        /// </summary>
        /// <param name="solution">The solution.</param>
        /// <returns>The projects.</returns>
        private static IEnumerable<Project> EnumerateSolutionProjects(Solution solution)
        {
            foreach (Project project in solution.Projects)
            {
                // Null entries in the DTE project collection are skipped, so callers never receive
                // a null project.
                if (project == null)
                {
                    continue;
                }

                yield return project;
            }
        }
    }
}
