/*
 * Shows the general settings screen by binding its XAML to an AppearanceSettingsViewModel that MEF
 * supplies after construction.
 */
using System.ComponentModel.Composition;
using FirstFloor.XamlSpy.Presentation.Mui;
using FirstFloor.XamlSpy.Windows.Controls;

namespace App.Pages {

    [Content("/settings/general")]
    public sealed partial class GeneralSettingsPage : ContentBase {

        public GeneralSettingsPage() {
            InitializeComponent();
        }

        [Import]
        private AppearanceSettingsViewModel ViewModel { get; set; }

        /// <summary>
        /// DataContext waits for this callback because the imported view model is not yet set
        /// during construction.
        /// </summary>
        public override void OnImportsSatisfied() {
            DataContext = ViewModel;
        }
    }
}
