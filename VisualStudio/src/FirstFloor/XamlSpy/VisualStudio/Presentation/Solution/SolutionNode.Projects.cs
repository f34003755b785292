/*
 * Lists the projects in solution.Projects as a lazy sequence, each entry cast to Project.
 */
using System.Collections.Generic;
using EnvDTE;
using FirstFloor.XamlSpy.Presentation;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation.Solution {
  public partial class SolutionNode : CheckedIconNode {
    /// <summary>
    /// Entries that are not Project objects are skipped.
    /// </summary>
    public static IEnumerable<Project> GetProjects(EnvDTE.Solution solution) {
      // Nothing is read until the caller starts iterating, and the collection is then walked once
      // per enumeration.
      var enumerator = solution.Projects.GetEnumerator();
      while (enumerator.MoveNext()) {
        var project = enumerator.Current as Project;
        if (project != null) {
          yield return project;
        }
      }
    }
  }
}
