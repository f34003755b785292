/*
 * Fills a solution tree node with project child nodes sorted by display name. CreateNodeSequence
 * wraps each project in a ProjectNode owned by the given view model.
 */
using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using FirstFloor.XamlSpy.Presentation;
using FirstFloor.XamlSpy.VisualStudio.Shell;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation.Solution
{
    public static partial class NodeExtensions
    {
        /// <param name="node">The node.</param>
        /// <param name="projects">The projects.</param>
        public static void AddProjectNodes(this Node node, IEnumerable<Project> projects)
        {
            // LINQ OrderBy is a stable sort, so projects with equal names keep their input order.
            // ToArray runs the sequence once, before the nodes are added.
            var nodes = projects.GetProjectNodes(node).OrderBy(n => n.DisplayName).ThenBy(n => n.DisplayName).ToArray();
            node.AddNodes(nodes);
        }

        private static IEnumerable<Node> CreateNodeSequence(IHierarchicalViewModel owner, IEnumerable<Project> projects)
        {
            foreach (var project in projects)
            {
                yield return new ProjectNode(owner, project);
            }
        }
    }
}
