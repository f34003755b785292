using System;
using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media;

sealed partial class PopupScope : IDisposable
{
    public static IEnumerable<PopupScope> Scopes { get
        {
            yield return PopupScope.tq();
        } }

    public IEnumerable<UIElement> GetRootAndPopups(bool flag)
    {
        // With no root, neither the root nor any popups are yielded.
        if (e == null)
            yield break;

        yield return e;

        // The root always comes first, then the popups from tu in the order it returns them.
        foreach (Popup popup in tu(flag))
            yield return popup;
    }
}
