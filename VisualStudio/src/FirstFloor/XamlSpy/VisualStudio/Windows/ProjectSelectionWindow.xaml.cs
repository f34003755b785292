/*
 * Modal project picker. OK sets DialogResult to true, which in WPF closes a window shown with
 * ShowDialog and makes that call return true.
 */
namespace FirstFloor.XamlSpy.VisualStudio.Windows
{
    using Microsoft.VisualStudio.PlatformUI;
    using System.Windows;
    using System.Windows.Controls.Primitives;

    public partial class ProjectSelectionWindow : DialogWindow
    {
        public ProjectSelectionWindow()
        {
            InitializeComponent();
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
