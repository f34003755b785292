/*
 * Extension methods for walking and querying the WinRT visual tree. Ancestors come from
 * DependencyTreeHelpers.GetParent, while children come from VisualTreeHelper, except that a
 * popup's Child replaces its visual children. Sibling, descendant and subtree walks build on those
 * two. Descendants and subtrees share a stack-driven, depth-first, preorder walk. Other helpers
 * resolve slash-separated type-name paths, count instances per type, and expose names, type info
 * and reflected properties.
 */
using FirstFloor.XamlSpy;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media;

internal static class TreeEnumerables
{
	public static Guid GetDependencyId(this DependencyObject element)
	{
		return DependencyTreeHelpers.GetId(element);
	}
	public static string GetName(this DependencyObject element)
	{
		if (element == null)
		{
			throw new ArgumentNullException(StringTable.Get(1248516370));
		}
		// An empty Name is turned into null, so callers test for one case only.
		string text = (string)element.GetValue(FrameworkElement.NameProperty);
		if (!string.IsNullOrEmpty(text))
		{
			return text;
		}
		return null;
	}
	internal static XamlTypeInfo GetTypeInfo(this DependencyObject element)
	{
		if (element == null)
		{
			throw new ArgumentNullException(StringTable.Get(1248516453));
		}
		return XamlTypeInfo.FromType(element.GetType());
	}
	/// <summary>
	/// The element itself is excluded; the walk is lazy and ends at the first null parent.
	/// </summary>
	public static IEnumerable<DependencyObject> EnumerateAncestors(this DependencyObject element)
	{
		DependencyObject parent = DependencyTreeHelpers.GetParent(element);
		while (parent != null)
		{
			yield return parent;
			parent = DependencyTreeHelpers.GetParent(parent);
		}
	}
	/// <summary>
	/// Like EnumerateAncestors but starts with the element itself, so the last item is the root
	/// of the tree.
	/// </summary>
	public static IEnumerable<DependencyObject> EnumerateAncestorsAndSelf(this DependencyObject element)
	{
		DependencyObject current = element;
		while (current != null)
		{
			yield return current;
			current = DependencyTreeHelpers.GetParent(current);
		}
	}
	/// <summary>
	/// Returns the topmost reachable object, or the element itself when it has no parent.
	/// </summary>
	public static DependencyObject GetRootAncestor(this DependencyObject element)
	{
		return Enumerable.LastOrDefault<DependencyObject>(TreeEnumerables.EnumerateAncestorsAndSelf(element));
	}
	public static bool IsPopupOpen(this DependencyObject element)
	{
		// True when the root is a popup that is open, or when the element's PopupScope has this
		// same root, compared by reference.
		DependencyObject root = TreeEnumerables.GetRootAncestor(element);
		Popup popup = root as Popup;
		if (popup != null)
		{
			return popup.IsOpen;
		}
		PopupScope scope = PopupScope.GetScope(element);
		return scope != null && (object)root == (object)scope.GetRootElement();
	}
	public static IEnumerable<DependencyObject> EnumerateChildren(this DependencyObject element)
	{
		// A popup with a child yields only that child; a popup without one falls through to its
		// visual children.
		var p = element as Popup;
		if (p != null && p.Child != null)
		{
			yield return p.Child;
			yield break;
		}

		int count = VisualTreeHelper.GetChildrenCount(element);
		for (int i = 0; i < count; i++)
		{
			yield return VisualTreeHelper.GetChild(element, i);
		}
	}
	public static IEnumerable<DependencyObject> EnumerateSiblingsAfter(this DependencyObject element)
	{
		DependencyObject parent = DependencyTreeHelpers.GetParent(element);
		if (parent != null)
		{
			// Matches the element by reference; if it is not among the parent's children, the
			// result is empty.
			return TreeEnumerables.EnumerateChildren(parent).SkipWhile(child => (object)child != (object)element).Skip(1);
		}
		return new DependencyObject[0];
	}
	public static IEnumerable<DependencyObject> EnumerateSiblingsBefore(this DependencyObject element)
	{
		DependencyObject parent = DependencyTreeHelpers.GetParent(element);
		if (parent != null)
		{
			// If the element is not found among the parent's children, every child is returned.
			return TreeEnumerables.EnumerateChildren(parent).TakeWhile(child => (object)child != (object)element);
		}
		return new DependencyObject[0];
	}
	public static IEnumerable<DependencyObject> EnumerateDescendants(this DependencyObject element)
	{
		// Children are pushed in reverse so the first child pops first; the element itself is not
		// included.
		return TreeEnumerables.EnumerateStack(new Stack<DependencyObject>(TreeEnumerables.EnumerateChildren(element).Reverse<DependencyObject>()));
	}
	public static IEnumerable<DependencyObject> EnumerateSubtree(this DependencyObject element)
	{
		if (element == null)
		{
			throw new ArgumentNullException(StringTable.Get(1248516456));
		}
		Stack<DependencyObject> stack = new Stack<DependencyObject>();
		stack.Push(element);
		return TreeEnumerables.EnumerateStack(stack);
	}
	/// <summary>
	/// Pops an object, yields it, then pushes its children reversed. For children A, B and C, the
	/// walk is A, A's subtree, then B and C. The walk is lazy, so tree changes during iteration
	/// show up in the results.
	/// </summary>
	private static IEnumerable<DependencyObject> EnumerateStack(Stack<DependencyObject> stack)
	{
		while (stack.Count > 0)
		{
			DependencyObject current = stack.Pop();
			yield return current;
			foreach (DependencyObject child in TreeEnumerables.EnumerateChildren(current).Reverse<DependencyObject>())
			{
				stack.Push(child);
			}
		}
	}
	/// <summary>
	/// Each segment picks a child by short CLR type name, and an index in brackets is 1-based.
	/// "Grid/Button[2]" picks the first Grid child, then that Grid's second Button child. An empty
	/// path returns root. A failed step returns null.
	/// </summary>
	public static object FindByPath(this DependencyObject root, string path)
	{
		if (root == null)
		{
			throw new ArgumentNullException(StringTable.Get(1248516467));
		}
		if (path == null)
		{
			throw new ArgumentNullException(StringTable.Get(1248516422));
		}
		string[] segments = path.Split(new char[]
		{
			'/'
		}, StringSplitOptions.RemoveEmptyEntries);
		DependencyObject dependencyObject = root;
		for (int i = 0; i < segments.Length; i++)
		{
			string segment = segments[i];
			int open = segment.IndexOf('[');
			if (open != -1)
			{
				int close = segment.IndexOf(']', open + 1);
				if (close == -1)
				{
					throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringTable.Get(1248516425), new object[]
					{
						path
					}));
				}
				int index;
				// A missing closing bracket or a non-numeric index throws ArgumentException with
				// the whole path.
				if (!int.TryParse(segment.Substring(open + 1, close - open - 1), out index))
				{
					throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringTable.Get(1248516425), new object[]
					{
						path
					}));
				}
				string name = segment.Substring(0, open);
				// Index 0 or an out-of-range index gives null here, through ElementAtOrDefault.
				dependencyObject = Enumerable.ElementAtOrDefault<DependencyObject>(from c in TreeEnumerables.EnumerateChildren(dependencyObject)
				where c.GetType().Name == name
				select c, index - 1);
			}
			else
			{
				// A dotted segment without brackets throws NotSupportedException; dots inside
				// bracketed segments are not checked.
				if (segment.IndexOf('.') != -1)
				{
					throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, StringTable.Get(1248516784), new object[]
					{
						segment
					}));
				}
				dependencyObject = Enumerable.FirstOrDefault<DependencyObject>(TreeEnumerables.EnumerateChildren(dependencyObject), c => c.GetType().Name == segment);
			}
			if (dependencyObject == null)
			{
				break;
			}
		}
		return dependencyObject;
	}
	internal static IEnumerable<ClrProperty> GetProperties(this DependencyObject element, bool includeInherited)
	{
		if (element == null)
		{
			throw new ArgumentNullException(StringTable.Get(1248516862));
		}
		return TypeHelper.GetProperties(element.GetType(), includeInherited);
	}
	internal static IEnumerable<ClrProperty> GetAttachedProperties(this DependencyObject element)
	{
		if (element == null)
		{
			throw new ArgumentNullException(StringTable.Get(1248516801));
		}
		return TypeHelper.GetAttachedProperties(element.GetType());
	}
	/// <summary>
	/// Counts every object in the subtree, the element included, grouped by full type name.
	/// </summary>
	public static IEnumerable<StatisticsItem> GetStatistics(this DependencyObject element)
	{
		if (element == null)
		{
			throw new ArgumentNullException(StringTable.Get(1248516820));
		}
		Dictionary<string, StatisticsItem> dictionary = new Dictionary<string, StatisticsItem>();
		foreach (DependencyObject current in TreeEnumerables.EnumerateSubtree(element))
		{
			TreeEnumerables.AddStatistic(current, dictionary);
		}
		return dictionary.Values;
	}
	private static void AddStatistic(DependencyObject element, Dictionary<string, StatisticsItem> statistics)
	{
		if (element != null)
		{
			XamlTypeInfo definition = TreeEnumerables.GetTypeInfo(element);
			string description = definition.GetFullName();
			StatisticsItem statisticsItem;
			if (!statistics.TryGetValue(description, out statisticsItem))
			{
				statisticsItem = new StatisticsItem
				{
					Name = TypeHelper.GetTypeName(definition.AsType()),
					Description = description
				};
				// Keyed by full name, so two types with the same short Name in different
				// namespaces get separate entries.
				statistics[description] = statisticsItem;
			}
			statisticsItem.Quantity++;
		}
	}
}
