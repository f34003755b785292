/*
 * Walks the visual tree in three directions: down to direct children, up through parents, and down
 * through all descendants. Upward walks use VisualTreeHelperExtensions.GetParent, and downward
 * walks use GetChildren. All methods are lazy iterators, so even the null-argument check runs only
 * when enumeration starts, not when the method is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

/// <summary>
/// Helps with visual tree operations.
/// </summary>
internal static partial class DependencyHelper {
    /// <summary>
    /// Returns an enumerable collection of <see cref="T:System.Windows.DependencyObject"/> for each child of the specified object.
    /// </summary>
    /// <param name="element">Parent object.</param>
    /// <returns>Enumerable collection.</returns>
    public static IEnumerable<DependencyObject> GetChildren(DependencyObject element) {
        if(element == null) {
            throw new ArgumentNullException("o");
        }
        Popup popup = element as Popup;
        // A popup with content yields only that content and skips its visual children. A popup
        // without a child falls through to the normal path.
        if(popup != null && popup.Child != null) {
            yield return popup.Child;
            yield break;
        }
        // Objects that are not UIElements yield no children.
        if(element is UIElement) {
            int count = VisualTreeHelper.GetChildrenCount(element);
            for(int i = 0; i < count; ++i) {
                yield return VisualTreeHelper.GetChild(element, i);
            }
        }
    }

    /// <summary>
    /// Returns an enumerable collection of the ancestors of the specified object, excluding the object itself.
    /// </summary>
    /// <param name="element">Start object.</param>
    /// <returns>Enumerable collection.</returns>
    public static IEnumerable<DependencyObject> GetAncestors(DependencyObject element) {
        if(element == null) {
            throw new ArgumentNullException("o");
        }
        DependencyObject current = VisualTreeHelperExtensions.GetParent(element);
        while(current != null) {
            yield return current;
            current = VisualTreeHelperExtensions.GetParent(current);
        }
    }

    /// <summary>
    /// Returns an enumerable collection of <see cref="T:System.Windows.DependencyObject"/> from the specified element's
    /// trailing edge to its root.
    /// </summary>
    /// <param name="element">Start object.</param>
    /// <returns>Enumerable collection.</returns>
    public static IEnumerable<DependencyObject> GetTrailingEdge(DependencyObject element) {
        if(element == null) {
            throw new ArgumentNullException("o");
        }
        // Unlike GetAncestors, the start element itself comes first, followed by each parent up to
        // the root.
        while(element != null) {
            yield return element;
            element = VisualTreeHelperExtensions.GetParent(element);
        }
    }

    /// <summary>
    /// Returns an enumerable collection of the objects on the specified stack and all their descendants, depth first.
    /// </summary>
    /// <param name="pending">Stack holding the objects still to visit.</param>
    /// <returns>Enumerable collection.</returns>
    public static IEnumerable<DependencyObject> GetDescendants(Stack<DependencyObject> pending) {
        // Consumes the caller's stack, which is empty once enumeration finishes. Children are
        // pushed in reverse so the first child pops first, giving a left-to-right pre-order. For
        // example, a root with children A and B yields the root, then A and A's whole subtree,
        // then B. Null entries are skipped.
        while(pending.Count > 0) {
            DependencyObject current = pending.Pop();
            if(current != null) {
                yield return current;
                foreach(DependencyObject child in GetChildren(current).Reverse()) {
                    pending.Push(child);
                }
            }
        }
    }
}
