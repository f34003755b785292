using FirstFloor.ModernUI.Presentation;

namespace FirstFloor.XamlSpy.Presentation
{
    /// <summary>
    /// Base of the nodes of the explorer's trees. Its assembly, the presentation library, is added
    /// to the hosts' composition catalogs by this type.
    /// </summary>
    public abstract class Node : Displayable
    {
    }
}
