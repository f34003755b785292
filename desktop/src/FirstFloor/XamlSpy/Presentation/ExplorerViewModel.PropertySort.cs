using System.Windows.Forms;
using System.Windows.Input;
using FirstFloor.ModernUI.Presentation;

namespace FirstFloor.XamlSpy.Presentation
{
    /// <summary>The order of the properties, as the hosts' property grids take it.</summary>
    public partial class ExplorerViewModel
    {
        private PropertySort propertySort = PropertySort.CategorizedAlphabetical;

        public ICommand TogglePropertySortCommand { get; private set; }

        /// <summary>Alphabetical, or by category (the source of the value) and then alphabetical.</summary>
        public PropertySort PropertySort
        {
            get { return propertySort; }
            set
            {
                if (propertySort != value) {
                    propertySort = value;
                    OnPropertyChanged("PropertySort");
                }
            }
        }

        partial void InitializePropertySort()
        {
            TogglePropertySortCommand = new RelayCommand(o => PropertySort = PropertySort == PropertySort.Alphabetical ? PropertySort.CategorizedAlphabetical : PropertySort.Alphabetical);
        }
    }
}
