/*
 * Supplies the current page as the only scope and lists a page's top-level elements: the root
 * first, then the popups; without a root, nothing is returned, not even popups.
 */
using System;
using System.Collections.Generic;
using System.Windows;

internal sealed partial class ContentPage : IDisposable
{
	public static IEnumerable<ContentPage> EnumerateScopes()
	{
		yield return GetCurrent();
	}

	public IEnumerable<UIElement> EnumerateElements(bool includeAll)
	{
		if (this.rootElement == null)
		{
			yield break;
		}
		yield return this.rootElement;
		foreach (var popup in GetPopups(includeAll))
		{
			yield return popup;
		}
	}
}
