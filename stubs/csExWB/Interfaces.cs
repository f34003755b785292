/*
 * Stand-in for the csExWB browser control's COM declarations (IfacesEnumsStructsClasses): only the
 * members of the Internet Explorer document interfaces that the desktop app calls.
 */
using System.Runtime.InteropServices;

namespace IfacesEnumsStructsClasses
{
    [ComImport, Guid("332C4427-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLWindow2
    {
        IHTMLFramesCollection2 frames { get; }
        IHTMLWindow2 parent { get; }
        object execScript(string code, string language);
    }

    [ComImport, Guid("332C4426-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLFramesCollection2
    {
        int length { get; }
        object item(ref object pvarIndex);
    }

    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument2
    {
        IHTMLWindow2 parentWindow { get; }
    }

    [ComImport, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWebBrowser2
    {
        object Document { get; }
    }
}
