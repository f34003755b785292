/*
 * Turns projects into explorer nodes sharing owner.Owner, lazily and in input order.
 */
using System.Collections.Generic;
using EnvDTE;
using FirstFloor.XamlSpy.Presentation;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation.Solution {
  public static partial class NodeExtensions {
    public static IEnumerable<Node> GetProjectNodes(this IEnumerable<Project> projects, Node owner) {
      foreach (var project in projects) {
        // Kind matching the decoded string gives a folder node, yielded only if HasProject; every
        // other project gives a ProjectNode.
        if (project.Kind == StringDecoder.GetString(1355812550)) {
          var node = new SolutionFolderNode(owner.Owner, project);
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
