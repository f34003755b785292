using System.ComponentModel.Composition;
using System.Windows.Media;
using FirstFloor.XamlSpy.ApplicationServices;

namespace FirstFloor.XamlSpy.Presentation
{
    /// <summary>The icons of the tree's nodes, from the host's icon provider.</summary>
    public partial class HierarchicalViewModel
    {
        /// <summary>The host's icon provider; a host that exports none shows no icons.</summary>
        [Import(AllowDefault = true)]
        public IIconProvider IconProvider { get; set; }

        public ImageSource GetIcon(string path)
        {
            return IconProvider != null ? IconProvider.GetIcon(path) : null;
        }
    }
}
