using FirstFloor.ModernUI.Presentation;

namespace FirstFloor.XamlSpy.Presentation.Apps
{
    /// <summary>
    /// The add-app wizard: its first page offers the platforms, each of which leads to a page of
    /// the commands that make an app of that platform one the explorer can inspect. Hosts add
    /// their own commands to those pages by overriding the Create...Page methods.
    /// </summary>
    public class AddAppWizardViewModelBase : WizardViewModel
    {
        /// <summary>Builds the pages anew and shows the first.</summary>
        public void Reset()
        {
            var platforms = new WizardCommandsPageViewModel { DisplayName = "Select the platform of your app" };
            AddPlatform(platforms, "Silverlight", "A Silverlight app in the browser", CreateSilverlightPage());
            AddPlatform(platforms, "Windows Phone", "A Windows Phone 8 app", CreateWindowsPhonePage());
            AddPlatform(platforms, "Windows Store", "A Windows Store app", CreateWindowsStorePage());
            AddPlatform(platforms, "WPF", "A WPF desktop app", CreateWpfPage());
            StartAt(platforms);
        }

        private void AddPlatform(WizardCommandsPageViewModel platforms, string name, string description, WizardCommandsPageViewModel page)
        {
            platforms.Commands.Add(new DisplayableCommand { DisplayName = name, Description = description, Command = new RelayCommand(o => NavigateToPage(page)) });
        }

        protected virtual WizardCommandsPageViewModel CreateSilverlightPage()
        {
            return new WizardCommandsPageViewModel { DisplayName = "Silverlight" };
        }

        protected virtual WizardCommandsPageViewModel CreateWindowsPhonePage()
        {
            return new WizardCommandsPageViewModel { DisplayName = "Windows Phone" };
        }

        protected virtual WizardCommandsPageViewModel CreateWindowsStorePage()
        {
            return new WizardCommandsPageViewModel { DisplayName = "Windows Store" };
        }

        protected virtual WizardCommandsPageViewModel CreateWpfPage()
        {
            return new WizardCommandsPageViewModel { DisplayName = "WPF" };
        }
    }
}
