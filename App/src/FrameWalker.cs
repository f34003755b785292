/*
 * Extension methods on the csExWB browser: running a script and reading back its result, checking
 * whether the native browser window exists, finding the top window and enumerating frame windows.
 */
using FirstFloor.XamlSpy.Web;
using IfacesEnumsStructsClasses;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>Extensions to the csExWB.cEXWB library.</summary>
public static partial class FrameWalker
{
    /// <summary>Executes a script in the current document.</summary>
    /// <param name="self">The WebBrowser object.</param>
    /// <param name="script">The script.</param>
    /// <returns>The result as object.</returns>
    public static T ExecScript<T>(this csExWB.cEXWB self, string script)
    {
        if (self == null)
        {
            throw new ArgumentNullException("self");
        }

        // The script's return value is not used; the script is expected to store its result in
        // ExecScriptResult on the object for scripting, which is read back and cast to T. The cast
        // throws if ObjectForScripting is not an IBrowserExternal or the result is not a T.
        self.execScript(true, script, "javascript");
        return (T)((IBrowserExternal)self.ObjectForScripting).ExecScriptResult;
    }

    /// <summary>Determines whether the browser initialized.</summary>
    /// <param name="self">The WebBrowser object.</param>
    /// <returns>true if a browser component is initialized; otherwise, false.</returns>
    public static bool HasBrowserWindow(this csExWB.cEXWB self)
    {
        if (self == null)
        {
            throw new ArgumentNullException("self");
        }

        // A zero IEServerHwnd means no native browser window has been created yet;
        // BrowserViewModel polls this before navigating.
        return self.IEServerHwnd != IntPtr.Zero;
    }

    /// <summary>Gets the top level window.</summary>
    /// <param name="self">The WebBrowser object.</param>
    /// <returns>The top level window element.</returns>
    public static IHTMLWindow2 GetTopWindow(this csExWB.cEXWB self)
    {
        IHTMLWindow2 window = self.GetActiveWindow2();
        // In the HTML DOM the top window is its own parent, so the loop climbs until the parent
        // equals the window itself.
        while (window != window.parent)
        {
            window = window.parent;
        }

        return window;
    }

    /// <summary>Enumerates the windows in the current document frames.</summary>
    /// <param name="self">The WebBrowser object.</param>
    /// <returns>The window enumeration.</returns>
    public static IEnumerable<IHTMLWindow2> EnumerateFrames(this csExWB.cEXWB self)
    {
        return GetWindows(self);
    }
}
