/*
 * Shows the about screen by binding its XAML to an AboutViewModel that MEF injects after the page
 * is constructed.
 */
using System.ComponentModel.Composition;
using FirstFloor.XamlSpy.Presentation.Mui;
using FirstFloor.XamlSpy.Windows.Controls;

namespace App.Pages {

    [Content("/settings/about")]
    public sealed partial class AboutPage : ContentBase {

        public AboutPage() {
            InitializeComponent();
        }

        [Import]
        private AboutViewModel ViewModel { get; set; }

        /// <summary>
        /// Runs after the import is filled, so DataContext is set here rather than in the
        /// constructor.
        /// </summary>
        public override void OnImportsSatisfied() {
            DataContext = ViewModel;
        }
    }
}
