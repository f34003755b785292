/*
 * Lists the current page's root element and its open popups as dependency objects, passing false
 * to EnumerateElements.
 */
using System.Collections.Generic;
using System.Windows;

internal static class VisualTreeHelperExtensions {
	/// <summary>
	/// The visual parent, or for the root of a popup's content, the popup.
	/// </summary>
	public static DependencyObject GetParent(DependencyObject obj) {
		var element = obj as FrameworkElement;
		if (element != null && element.Parent is System.Windows.Controls.Primitives.Popup) {
			return element.Parent;
		}
		return obj is System.Windows.Media.Visual ? System.Windows.Media.VisualTreeHelper.GetParent(obj) : null;
	}

	public static IEnumerable<DependencyObject> EnumerateDependencyObjects() {
		foreach (var element in ContentPage.GetCurrent().EnumerateElements(false)) {
			yield return element;
		}
	}
}
