/*
 * Four named edge positions: left, top, right and bottom.
 */
namespace FirstFloor.XamlSpy.UI
{
    public enum Dock
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
