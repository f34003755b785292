/*
 * Stand-in for Silverlight UI members that WPF, which stands in for Silverlight's UI here, lacks:
 * Application.RootVisual, VisualTreeHelper.FindElementsInHostCoordinates and GetOpenPopups,
 * written as extension members over WPF's types.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace System.Windows
{
    public static class SilverlightApplicationMembers
    {
        extension(Application application)
        {
            /// <summary>
            /// The app's root element: the main window's content.
            /// </summary>
            public UIElement RootVisual
            {
                get
                {
                    var window = application.MainWindow;
                    return window == null ? null : (window.Content as UIElement ?? window);
                }
            }
        }
    }
}

namespace System.Windows.Media
{
    public static class SilverlightVisualTreeHelperMembers
    {
        extension(VisualTreeHelper)
        {
            /// <summary>
            /// Every element of subtree under the point (in the subtree's coordinates), topmost
            /// first, each followed by its ancestors up to subtree.
            /// </summary>
            public static IEnumerable<UIElement> FindElementsInHostCoordinates(Point intersectingPoint, UIElement subtree)
            {
                var hits = new List<UIElement>();
                VisualTreeHelper.HitTest(subtree, null, result => {
                    for (var current = result.VisualHit; current != null; current = VisualTreeHelper.GetParent(current)) {
                        var element = current as UIElement;
                        if (element != null && !hits.Contains(element)) {
                            hits.Add(element);
                        }
                        if (current == subtree) {
                            break;
                        }
                    }
                    return HitTestResultBehavior.Continue;
                }, new PointHitTestParameters(intersectingPoint));
                return hits;
            }

            /// <summary>
            /// The popups that are open: each has a presentation source of its own.
            /// </summary>
            public static IEnumerable<Popup> GetOpenPopups()
            {
                return PresentationSource.CurrentSources.OfType<HwndSource>()
                    .Select(source => FindPopupChild(source.RootVisual))
                    .Where(child => child != null)
                    .Select(child => (Popup)child.Parent)
                    .Where(popup => popup.IsOpen)
                    .ToArray();
            }
        }

        private static FrameworkElement FindPopupChild(Visual root)
        {
            var pending = new Stack<DependencyObject>();
            if (root != null) {
                pending.Push(root);
            }
            while (pending.Count > 0) {
                var current = pending.Pop();
                var element = current as FrameworkElement;
                if (element != null && element.Parent is Popup) {
                    return element;
                }
                if (current is Window) {
                    return null;
                }
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(current); i++) {
                    pending.Push(VisualTreeHelper.GetChild(current, i));
                }
            }
            return null;
        }
    }
}
