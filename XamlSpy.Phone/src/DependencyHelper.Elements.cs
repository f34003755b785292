/*
 * Facts about single elements: type info, name, design mode and whether they are on screen; and
 * the parent step of the upward walks.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

internal static partial class DependencyHelper {
    public static XamlTypeInfo GetTypeInfo(DependencyObject obj) {
        return XamlTypeInfo.GetTypeInfo(obj.GetType());
    }

    public static string GetName(DependencyObject obj) {
        var element = obj as FrameworkElement;
        return element == null ? null : element.Name;
    }

    public static bool IsInDesignMode(UIElement element) {
        return DesignerProperties.GetIsInDesignMode(element);
    }

    /// <summary>
    /// True while the element is shown: connected to a presentation source.
    /// </summary>
    public static bool IsInVisualTree(UIElement element) {
        return PresentationSource.FromVisual(element) != null;
    }
}

internal static class DependencyObjectExtensions {
    public static string GetName(this DependencyObject obj) {
        return DependencyHelper.GetName(obj);
    }

    /// <summary>
    /// The text without surrounding white space; null stays null.
    /// </summary>
    public static string RemoveFormatting(this string text) {
        return text == null ? null : text.Trim();
    }
}
