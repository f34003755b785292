/*
 * Wizard page for choosing which solution projects have XAML Spy enabled. Its Apply command is
 * built only once MEF has set the Solution and wizard imports, and it can run only while
 * Solution.CanApply() returns true. Running it applies the project changes and then asks the
 * wizard to close with a result of true.
 */
using System.ComponentModel.Composition;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy.Presentation;
using FirstFloor.XamlSpy.Presentation.Apps;
using FirstFloor.XamlSpy.VisualStudio.Presentation.Solution;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation
{
    [Export]
    public class SelectProjectsPageViewModel : WizardPageViewModel, IPartImportsSatisfiedNotification
    {
        public SelectProjectsPageViewModel()
        {
            this.DisplayName = "Select Projects";
        }

        #region Properties

        [Import]
        public SolutionViewModel Solution { get; private set; }

        [Import]
        private AddAppWizardViewModelBase AddAppWizardViewModel { get; set; }

        #endregion

        /// <inheritdoc />
        public void OnImportsSatisfied()
        {
            this.ApplyCommand = new DisplayableCommand
            {
                DisplayName = "Apply changes",
                Command = new RelayCommand(obj =>
                {
                    this.Solution.Apply();
                    // The wizard is closed only after Apply returns, so an exception thrown by
                    // Apply leaves the wizard open.
                    this.AddAppWizardViewModel.OnRequestClose(true);
                },
                obj => this.Solution.CanApply())
            };
        }
    }
}
