/*
 * Extends the add-app wizard so that the Silverlight, Windows Phone, Windows Store and WPF pages
 * each also offer a "Select Projects" command. One command instance is shared by all four pages.
 * Running it refreshes the solution model of the imported project-selection page and then
 * navigates to that page.
 */
using System.ComponentModel.Composition;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy.Presentation;
using FirstFloor.XamlSpy.Presentation.Apps;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation
{
    /// <inheritdoc />
    [Export(typeof (AddAppWizardViewModelBase))]
    public class AddAppWizardViewModel : AddAppWizardViewModelBase
    {
        public AddAppWizardViewModel()
        {
            // The lambda reads selectProjectsPage only when it is invoked. This matters because
            // MEF sets that import after the constructor has run.
            btnConfigureProjects = new DisplayableCommand
            {
                DisplayName = "Select Projects",
                Description = "Select projects to enable or disable",
                Command = new RelayCommand(obj =>
                {
                    selectProjectsPage.Solution.Refresh();
                    NavigateToPage(selectProjectsPage);
                })
            };
        }

        #region Member attributes

        private DisplayableCommand btnConfigureProjects;

        #endregion

        #region Properties

        [Import]
        private SelectProjectsPageViewModel selectProjectsPage { get; set; }

        #endregion

        /// <inheritdoc />
        protected override WizardCommandsPageViewModel CreateSilverlightPage()
        {
            var page = base.CreateSilverlightPage();
            // The base class builds the page with its own commands first, so "Select Projects" is
            // appended after them. The other three overrides follow the same pattern.
            page.Commands.Add(btnConfigureProjects);
            return page;
        }

        /// <inheritdoc />
        protected override WizardCommandsPageViewModel CreateWindowsPhonePage()
        {
            var page = base.CreateWindowsPhonePage();
            page.Commands.Add(btnConfigureProjects);
            return page;
        }

        /// <inheritdoc />
        protected override WizardCommandsPageViewModel CreateWindowsStorePage()
        {
            var page = base.CreateWindowsStorePage();
            page.Commands.Add(btnConfigureProjects);
            return page;
        }

        /// <inheritdoc />
        protected override WizardCommandsPageViewModel CreateWpfPage()
        {
            var page = base.CreateWpfPage();
            page.Commands.Add(btnConfigureProjects);
            return page;
        }
    }
}
