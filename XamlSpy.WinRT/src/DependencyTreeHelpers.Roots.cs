/*
 * Lists the roots of the inspected tree: the app window's content first, then its other open
 * popups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media;

static partial class DependencyTreeHelpers
{
    public static IEnumerable<DependencyObject> EnumerateRoots()
    {
        // Passing false keeps popups that cannot take input, and the first call creates the app
        // window's scope.
        var children = PopupScope.GetScope().GetRootAndPopups(false);

        foreach (var c in children)
        {
            yield return c;
        }

        yield break;
    }
}
