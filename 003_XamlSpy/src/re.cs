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
        // Passes false to GetRootAndPopups; nothing is yielded when the scope has no root.
        var children = PopupScope.tq().GetRootAndPopups(false);

        foreach (var c in children)
        {
            yield return c;
        }

        yield break;
    }
}

static class TreeEnumerables
{
    public static IEnumerable<DependencyObject> EnumerateVisualChildren(DependencyObject dobj)
    {
        if (dobj == null) throw new ArgumentNullException();

        var current = dobj;
        // Walks upward through b, starting after dobj itself, so dobj is never yielded.
        while (true)
        {
            current = DependencyTreeHelpers.b(current);
            if (current == null) break;
            yield return current;
        }
        yield break;
    }
    public static IEnumerable<DependencyObject> EnumerateAncestors(DependencyObject dobj)
    {
        if (dobj == null) throw new ArgumentNullException();

        // A popup with a child yields only that child, since its content is not reached through
        // the visual tree's child list.
        var p = dobj as Popup;
        if (p != null && p.Child != null)
        {
            yield return p.Child;
            yield break;
        }

        var ui = dobj as UIElement;
        if (ui != null)
        {
            // Only UIElements are asked for visual children; any other object yields nothing.
            int count = VisualTreeHelper.GetChildrenCount(dobj);
            for (var i = 0; i < count; ++i)
            {
                yield return VisualTreeHelper.GetChild(dobj, i);
            }
        }

        yield break;
    }
    public static IEnumerable<DependencyObject> EnumerateAncestorsFromRoot(DependencyObject dobj)
    {
        if (dobj == null) throw new ArgumentNullException();

        var current = dobj;
        
        // Unlike the walk above, the starting object is yielded first, then each result of b until
        // it returns null.
        while (current != null)
        {
            yield return current;
            current = DependencyTreeHelpers.b(current);
        }
        yield break;
    }

    public static IEnumerable<DependencyObject> EnumerateStack(Stack<DependencyObject> stack)
    {
        // Depth-first pre-order walk; the stack is consumed, so it is empty once enumeration runs
        // to the end. Null entries are skipped, not yielded.
        while (stack.Count > 0)
        {
            var current = stack.Pop();

            if (current != null)
            {
                yield return current;
                // Children are pushed in reverse so the first child is popped, and yielded, before
                // its siblings.
                foreach (var child in EnumerateAncestors(current).Reverse())
                    stack.Push(child);
            }
        }

        yield break;
    }
}
