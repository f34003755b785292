namespace FirstFloor.XamlSpy.VisualStudio.Presentation.Solution
{
    using System.Collections.Generic;
    using System.Linq;
    using EnvDTE;
    using FirstFloor.ModernUI.Windows;
    using FirstFloor.XamlSpy.Presentation;

    /// <summary>
    /// Represents a solution folder.
    /// </summary>
    public partial class SolutionFolderNode
        : CheckedIconNode
    {
        /// <summary>
        /// The EnvDTE project.
        /// </summary>
        private readonly Project folderProject;

        /// <summary>
        /// Initializes a new instance of the <see cref="SolutionFolderNode" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="folder">The EnvDTE folder.</param>
        public SolutionFolderNode(IHierarchicalViewModel owner, Project folder)
            : base(owner, true)
        {
            this.folderProject = folder;
            this.DisplayName = folder.Name;
            this.Icon = owner.GetIcon("/Images/Solution/SolutionFolderSmall.png");
            this.IconExpanded = owner.GetIcon("/Images/Solution/SolutionFolderOpenSmall.png");
            this.Capabilities = NodeCapabilities.Checkable;
            this.IsExpanded = true;

            this.AddProjectNodes(EnumerateProjects(folder));

            // Checked only when no checkable descendant is explicitly unchecked, so an empty
            // folder starts checked. This runs after the child nodes are added, because it reads
            // them.
            this.SetOwnChecked(!this.Descendants().OfType<CheckedIconNode>().Any(x => x.IsChecked == false));
        }

        /// <summary>
        /// Gets all sub projects of the specific folder.
        /// </summary>
        /// <param name="folder">The EnvDTE folder.</param>
        /// <returns>The sub projects.</returns>
        private static IEnumerable<Project> EnumerateProjects(Project folder)
        {
            // EnvDTE ProjectItems is a 1-based collection, so the index runs from 1 through Count
            // inclusive.
            for (int i = 1; i <= folder.ProjectItems.Count; i++)
            {
                Project subProject = folder.ProjectItems.Item(i).SubProject;
                // Items that are not projects, such as files placed in a solution folder, have no
                // SubProject and are skipped.
                if (subProject == null)
                {
                    continue;
                }

                // A nested solution folder has an empty FullName, while a real project has its
                // file path. Both are yielded here, and AddProjectNodes receives the two kinds
                // mixed.
                if (string.IsNullOrEmpty(subProject.FullName))
                {
                    // solution folder
                    yield return subProject;
                }
                else
                {
                    yield return subProject;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has any subordinate nodes that are projects.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has project; otherwise, <c>false</c>.
        /// </value>
        public bool HasProject
        {
            get
            {
                var nodes = this.GetNodes();
                // Recurses through nested solution folders, so a folder counts as having a project
                // only if a ProjectNode exists at some depth below it. A folder with no nodes
                // yields false.
                return nodes != null && (nodes.OfType<ProjectNode>().Any() || nodes.OfType<SolutionFolderNode>().Any(x => x.HasProject));
            }
        }
    }
}
