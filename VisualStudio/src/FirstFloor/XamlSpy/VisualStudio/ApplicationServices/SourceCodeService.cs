/*
 * Provides source navigation for the Visual Studio host through the DTE automation object obtained
 * from the injected SpyServiceProvider. Navigation is offered only for the solution currently
 * open, and automatic updates are always reported as unsupported. GoToSource opens the file and
 * then selects the target line in the active document.
 */
using System;
using System.ComponentModel.Composition;
using EnvDTE;
using FirstFloor.XamlSpy.ApplicationServices;
using FirstFloor.XamlSpy.VisualStudio.Shell;

namespace FirstFloor.XamlSpy.VisualStudio.ApplicationServices
{
    [Export(typeof(ISourceCodeService))]
    public class SourceCodeService : ISourceCodeService
    {
        [Import]
        private SpyServiceProvider ServiceProvider { get; set; }

        public bool SupportsAutoNavigate(string solutionPath)
        {
            var dte = this.ServiceProvider.GetDTE();
            // The comparison is an ordinary string equality on the solution's FullName, so it is
            // case-sensitive: a path that differs from the open solution only in letter case is
            // not matched.
            return dte != null && dte.Solution != null && dte.Solution.FullName == solutionPath;
        }

        public bool SupportsAutoUpdate(string solutionPath)
        {
            return false;
        }

        public void GoToSource(SourceInfo source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            var dte = ServiceProvider.GetDTE();
            if (dte != null)
            {
                dte.ItemOperations.OpenFile(source.FilePath, null);
                // This relies on the file just opened having become the active document. Selection
                // is read as dynamic so GotoLine can be called without a typed text-selection
                // cast.
                dynamic selection = dte.ActiveDocument.Selection;
                // The second argument selects the line, so the whole target line ends up
                // highlighted.
                selection.GotoLine(source.LineNumber, true);
            }
        }

        public void UpdateSource(SourceInfo source, string propertyPath, string propertyValue)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (propertyPath == null)
            {
                throw new ArgumentNullException("propertyPath");
            }
        }
    }
}
