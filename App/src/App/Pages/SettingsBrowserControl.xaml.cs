/*
 * Settings page for the browser, marked with the content path /settings/browser. Its view model
 * arrives through a MEF import and becomes the DataContext once imports are satisfied.
 */
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy.Presentation.Mui;
using FirstFloor.XamlSpy.Windows.Controls;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace App.Pages
{
    /// <summary>Represents the xamlspy browser settings control.</summary>
    [Content("/settings/browser")]
    public partial class BrowserSettingsPage : ContentBase
    {
        private BrowserSettingsViewModel settings;

        /// <summary>Initializes a new instance of the class.</summary>
        public BrowserSettingsPage()
        {
            this.InitializeComponent();
        }

        /// <summary>Gets or sets the settings.</summary>
        [Import]
        private BrowserSettingsViewModel Settings
        {
            get { return this.settings; }
            set { this.settings = value; }
        }

        /// <summary>Called when MEF completes the imports.</summary>
        public override void OnImportsSatisfied()
        {
            // The import is still null in the constructor, so binding waits until MEF reports that
            // imports are complete.
            this.DataContext = this.Settings;
        }
    }
}
