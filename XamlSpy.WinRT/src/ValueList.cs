/*
 * The names of a dependency object type and of its creatable subclasses in the same assembly: the
 * values a collection of that type may hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Windows.UI.Xaml;

internal sealed class ValueList
{
	private readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

	private ValueList(IEnumerable<Type> items)
	{
		foreach (var type in items)
			types[TypeHelper.GetTypeName(type)] = type;
	}

	/// <summary>
	/// Names are sorted by the default string comparer so the listing order is stable.
	/// </summary>
	public string[] GetValues()
	{
		return types.Keys.OrderBy(i => i).ToArray();
	}

	/// <summary>
	/// Returns null for UI elements and for non-DependencyObject types. Otherwise it collects the
	/// type and its subclasses from the type's own assembly that markup can create, and returns
	/// null if there are none.
	/// </summary>
	public static ValueList CreateFor(Type type)
	{
		if (type == null)
			throw new ArgumentNullException(StringDecoder.Decode(-1650833265));
		var info = type.GetTypeInfo();
		if (typeof(UIElement).GetTypeInfo().IsAssignableFrom(info))
			return null;
		if (!typeof(DependencyObject).GetTypeInfo().IsAssignableFrom(info))
			return null;
		var items = info.Assembly.ExportedTypes.Where(i => (i == type || i.GetTypeInfo().IsSubclassOf(type)) && TypeHelper.IsKnownType(i)).ToArray();
		return items.Length > 0 ? new ValueList(items) : null;
	}
}
