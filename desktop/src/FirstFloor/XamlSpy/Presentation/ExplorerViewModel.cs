using System.ComponentModel.Composition;
using FirstFloor.ModernUI.Presentation;

namespace FirstFloor.XamlSpy.Presentation
{
    /// <summary>
    /// The explorer of the connected apps, shared by the hosts' windows. The desktop app's main
    /// window imports it; its trees, properties and commands come with the explorer's own work.
    /// </summary>
    [Export]
    public class ExplorerViewModel : NotifyPropertyChanged
    {
    }
}
