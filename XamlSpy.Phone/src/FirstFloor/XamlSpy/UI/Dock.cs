/*
 * Four edge values, Left, Top, Right and Bottom, numbered 0 to 3.
 */
namespace FirstFloor.XamlSpy.UI {
    public enum Dock {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3,
    }
}
