/*
 * Code-behind for the project explorer view; the partial class joins the part generated from its
 * XAML markup.
 */
namespace FirstFloor.XamlSpy.VisualStudio.Windows
{
    using EnvDTE;
    using FirstFloor.ModernUI.Windows.Controls;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using VSConstants = Microsoft.VisualStudio.VSConstants;

    /// <summary>
    /// Interaction logic for ProjectExplorer.xaml
    /// </summary>
    public partial class ProjectExplorer
    {
        public ProjectExplorer()
        {
            // Loads the XAML markup, so named elements exist only after this call.
            this.InitializeComponent();
        }
    }
}
