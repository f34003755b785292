/*
 * Shows the settings screen by binding its XAML to a NavigationViewModel that MEF injects after
 * construction.
 */
using System.ComponentModel.Composition;
using FirstFloor.XamlSpy.Presentation.Mui;
using FirstFloor.XamlSpy.Windows.Controls;

namespace App.Pages {

    [Content("/settings")]
    public sealed partial class SettingsPage : ContentBase {

        public SettingsPage() {
            InitializeComponent();
        }

        [Import]
        private NavigationViewModel ViewModel { get; set; }

        /// <summary>
        /// Binding happens here, once the import is filled, rather than in the constructor.
        /// </summary>
        public override void OnImportsSatisfied() {
            DataContext = ViewModel;
        }
    }
}
