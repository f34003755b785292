using System.Collections.Generic;
using EnvDTE;
using FirstFloor.XamlSpy.Presentation;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation.Solution {
  public partial class SolutionNode : CheckedIconNode {
    /// <summary>
    /// Entries that are not Project objects are skipped.
    /// </summary>
    public static IEnumerable<Project> GetProjects(EnvDTE.Solution solution) {
      var enumerator = solution.Projects.GetEnumerator();
      while (enumerator.MoveNext()) {
        var project = enumerator.Current as Project;
        if (project != null) {
          yield return project;
        }
      }
    }
  }

  public partial class SolutionFolderNode : CheckedIconNode {
    public static IEnumerable<Project> GetProjects(Project project) {
      // ProjectItems is indexed from 1, not 0.
      for (int i = 1; i <= project.ProjectItems.Count; i++) {
        // Only items that wrap a nested project are yielded; plain folder items have a null
        // SubProject.
        var subProject = project.ProjectItems.Item(i).SubProject;
        if (subProject != null) {
          yield return subProject;
        }
      }
    }
  }

  public static partial class NodeExtensions {
    public static IEnumerable<Node> GetProjectNodes(this IEnumerable<Project> projects, Node owner) {
      foreach (var project in projects) {
        // Projects of this kind become solution folder nodes; any other kind becomes a
        // ProjectNode.
        if (project.Kind == StringDecoder.GetString(1355812550)) {
          var node = new SolutionFolderNode(owner.Owner, project);
          // Folders with no project inside them are left out of the tree.
          if(node.HasProject){
            yield return node;
          }
        }
        else {
          yield return new ProjectNode(owner.Owner, project);
        }
      }
    }
  }
}
