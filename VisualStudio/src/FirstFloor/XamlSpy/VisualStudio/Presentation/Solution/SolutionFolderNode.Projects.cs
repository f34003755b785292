/*
 * Yields the sub-projects directly inside a project's items, skipping items that have none.
 */
using System.Collections.Generic;
using EnvDTE;
using FirstFloor.XamlSpy.Presentation;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation.Solution {
  public partial class SolutionFolderNode : CheckedIconNode {
    public static IEnumerable<Project> GetProjects(Project project) {
      // ProjectItems is indexed from 1, so i runs from 1 to Count inclusive.
      for (int i = 1; i <= project.ProjectItems.Count; i++) {
        var subProject = project.ProjectItems.Item(i).SubProject;
        if (subProject != null) {
          yield return subProject;
        }
      }
    }
  }
}
