/*
 * Lists the current page's root element and its open popups as dependency objects, passing false
 * to EnumerateElements.
 */
using System.Collections.Generic;
using System.Windows;

internal static class VisualTreeHelperExtensions {
	public static IEnumerable<DependencyObject> EnumerateDependencyObjects() {
		foreach (var element in ContentPage.GetCurrent().EnumerateElements(false)) {
			yield return element;
		}
	}
}
