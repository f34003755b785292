/*
 * Hosts a browser control supplied by an injected BrowserViewModel and hands the text typed in the
 * address box to that view model for navigation.
 */
using System;
using System.ComponentModel.Composition;
using FirstFloor.XamlSpy.Presentation.Mui;
using FirstFloor.XamlSpy.Windows.Controls;

namespace App.Pages {

    [Content("/browser")]
    public sealed partial class BrowserPage : ContentBase {

        public BrowserPage() {
            InitializeComponent();
        }

        [Import]
        private BrowserViewModel ViewModel { get; set; }

        /// <summary>
        /// Sends the address box text to the view model exactly as typed.
        /// </summary>
        private void OnAddressEnterDown(object sender, EventArgs e) {
            ViewModel.Navigate(addressBox.Text);
        }

        /// <summary>
        /// The view model's browser goes into browserHost only here, because ViewModel is still
        /// unset while the constructor runs.
        /// </summary>
        public override void OnImportsSatisfied() {
            browserHost.Child = ViewModel.Browser;
            DataContext = ViewModel;
        }
    }
}
