using System.ComponentModel.Composition;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy.IO;
using FirstFloor.XamlSpy.Presentation.Explorer;

namespace FirstFloor.XamlSpy.Presentation.UserInterface
{
    /// <summary>How the explorer shows the selected element: with or without attached properties, and its XAML.</summary>
    [Export]
    public class UserInterfaceViewModel : NotifyPropertyChanged
    {
        /// <summary>At most how many elements the XAML of an element shows.</summary>
        public const int MaxXamlElementCount = 1000;

        private bool includeAttachedProperties;

        public UserInterfaceViewModel()
        {
            ToggleAttachedPropertiesCommand = new RelayCommand(o => IncludeAttachedProperties = !IncludeAttachedProperties);
            ViewXamlCommand = new RelayCommand(o => Explorer.RunOperation(ViewXamlAsync), o => CanViewXaml());
        }

        /// <summary>The explorer whose selection this shows; set when the explorer is composed.</summary>
        public ExplorerViewModel Explorer { get; internal set; }

        public ICommand ToggleAttachedPropertiesCommand { get; private set; }

        /// <summary>Opens the XAML of the selected element, as its app writes it, in the host's editor.</summary>
        public ICommand ViewXamlCommand { get; private set; }

        public bool IncludeAttachedProperties
        {
            get { return includeAttachedProperties; }
            set
            {
                if (includeAttachedProperties != value) {
                    includeAttachedProperties = value;
                    OnPropertyChanged("IncludeAttachedProperties");
                    if (Explorer != null) {
                        Explorer.RunOperation(Explorer.RefreshPropertiesAsync);
                    }
                }
            }
        }

        /// <summary>The WinRT client's UI service writes XAML; the phone client's does not.</summary>
        private bool CanViewXaml()
        {
            var element = Explorer == null ? null : Explorer.SelectedNode as ElementNode;
            return element != null && element.App.Info.Platform == Platform.WinRt && Explorer.FileService != null;
        }

        private async Task ViewXamlAsync()
        {
            var element = (ElementNode)Explorer.SelectedNode;
            var xaml = await element.App.InvokeAsync<string>(ExplorerViewModel.UIServiceName, "GetXaml", element.Id, MaxXamlElementCount);
            var storage = DiskStorage.RootStorage.CreateSubStorage();
            var name = element.DisplayName.Split(' ')[0] + ".xaml";
            storage.WriteAllBytes(name, System.Text.Encoding.UTF8.GetBytes(xaml));
            Explorer.FileService.OpenFile(storage.GetFullPath(name), false);
        }
    }
}
