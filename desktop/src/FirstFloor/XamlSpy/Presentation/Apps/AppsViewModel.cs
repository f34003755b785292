using System.Windows.Input;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy.Presentation.Explorer;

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
            StartAppCommand = new RelayCommand(o => explorer.RunOperation(() => AppLauncher.StartAsync(SelectedApp)), o => AppLauncher.CanStart(SelectedApp));
            StartAndSpyAppCommand = StartAppCommand;
        }

        /// <summary>Shows the add-app wizard, which tells how to make an app one the explorer inspects.</summary>
        public ICommand AddAppCommand { get; private set; }

        /// <summary>Starts the selected app that left the explorer (see AppLauncher).</summary>
        public ICommand StartAppCommand { get; private set; }

        /// <summary>
        /// Starts the selected app with the in-app client attached: the packages AppLauncher
        /// deploys carry the client, so this is the same start.
        /// </summary>
        public ICommand StartAndSpyAppCommand { get; private set; }

        private AppNode SelectedApp
        {
            get { return explorer.SelectedNode as AppNode; }
        }
    }
}
