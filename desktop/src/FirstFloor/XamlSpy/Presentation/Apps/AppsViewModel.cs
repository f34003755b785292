using System.Windows.Input;
using FirstFloor.ModernUI.Presentation;

namespace FirstFloor.XamlSpy.Presentation.Apps
{
    /// <summary>The explorer's commands for apps: adding one to the explorer, and starting one.</summary>
    public class AppsViewModel
    {
        private readonly ExplorerViewModel explorer;

        public AppsViewModel(ExplorerViewModel explorer)
        {
            this.explorer = explorer;
            AddAppCommand = new RelayCommand(o => explorer.DialogService.ShowAddAppWizard(), o => explorer.DialogService != null);
            StartAppCommand = new RelayCommand(o => { }, o => false);
            StartAndSpyAppCommand = new RelayCommand(o => { }, o => false);
        }

        /// <summary>Shows the add-app wizard, which tells how to make an app one the explorer inspects.</summary>
        public ICommand AddAppCommand { get; private set; }

        public ICommand StartAppCommand { get; private set; }

        public ICommand StartAndSpyAppCommand { get; private set; }
    }
}
