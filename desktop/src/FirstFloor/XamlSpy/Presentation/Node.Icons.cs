using System.Windows.Media;

namespace FirstFloor.XamlSpy.Presentation
{
    /// <summary>The node's icons, shown collapsed and expanded.</summary>
    public abstract partial class Node
    {
        private ImageSource icon;
        private ImageSource iconExpanded;

        /// <summary>The icon set, else the one at IconPath.</summary>
        public ImageSource Icon
        {
            get { return icon ?? (IconPath != null && Owner != null ? Owner.GetIcon(IconPath) : null); }
            set
            {
                if (icon != value) {
                    icon = value;
                    OnPropertyChanged("Icon");
                }
            }
        }

        /// <summary>The icon shown while the node is expanded; when none is set, Icon is shown.</summary>
        public ImageSource IconExpanded
        {
            get { return iconExpanded ?? Icon; }
            set
            {
                if (iconExpanded != value) {
                    iconExpanded = value;
                    OnPropertyChanged("IconExpanded");
                }
            }
        }
    }

    public partial interface IHierarchicalViewModel
    {
        /// <summary>The icon at the path, looked up by the host's icon provider.</summary>
        ImageSource GetIcon(string path);
    }
}
