using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FirstFloor.XamlSpy;

/// <summary>
/// Selects the property provider for a value.
/// </summary>
static class ProviderSelector
{
	/// <summary>
	/// Gets the collection provider.
	/// </summary>
	public static readonly ItemPropertyProvider collectionProvider = new ItemPropertyProvider();

	/// <summary>
	/// Gets the resource provider.
	/// </summary>
	public static readonly ResourceDictionaryValues resourceProvider = new ResourceDictionaryValues();

	/// <summary>
	/// Gets the object properties provider.
	/// </summary>
	public static readonly ObjectPropertyProvider objectProvider = new ObjectPropertyProvider();

	/// <summary>
	/// Gets the style properties provider.
	/// </summary>
	public static readonly StyleValueProvider styleProvider = new StyleValueProvider();

	#region SelectProvider
	/// <summary>
	/// Gets the provider corresponding to the specified value's runtime type.
	/// </summary>
	/// <param name="value">The reference value to locate a provider for.</param>
	/// <returns>A <see cref="PropertyBase"/> instance.</returns>
	public static PropertyBase SelectProvider(object value)
	{
		// Ensure we have a value
		if (value == null)
			throw new ArgumentNullException("value");

		if (value is Windows.UI.Xaml.Style)
			return styleProvider;
		if (value is Windows.UI.Xaml.ResourceDictionary)
			return resourceProvider;
		// A Style is checked first, so it always goes to the style provider even if it enumerates.
		if (value is IEnumerable && XamlTypeInfo.FromType(value.GetType()).GetCollectionType() != CollectionType.None)
			return collectionProvider;
		// Everything else, including non-collection enumerables, falls back to object properties.
		return objectProvider;
	}
	#endregion

	/// <summary>
	/// Gets the collection type of the specified type.
	/// </summary>
	/// <param name="source">The type to analyze.</param>
	/// <returns>A <see cref="CollectionType"/> value.</returns>
	/// <exception cref="ArgumentNullException"><paramref name="source"/> is <c>null</c>.</exception>
	public static CollectionType GetCollectionType(XamlTypeInfo source)
	{
		// Any IList<TValue> is editable
		if (source == null)
			throw new ArgumentNullException("info");
		// Editable is checked before read-only because IList<T> also implies ICollection<T>.
		if (source.GetTypeInfo().ImplementedInterfaces.Select(t => new { InterfaceType = t, TypeInfo = t.GetTypeInfo() }).Where(pair => ((pair.TypeInfo.IsGenericType) && pair.TypeInfo.GetGenericTypeDefinition() == typeof(IList<>))).Select(pair => pair.InterfaceType).Any())
			return CollectionType.EditableCollection;

		// Any ICollection<TValue> is read-only
		if (source.GetTypeInfo().ImplementedInterfaces.Select(t => new { InterfaceType = t, TypeInfo = t.GetTypeInfo() }).Where(pair => ((pair.TypeInfo.IsGenericType) && pair.TypeInfo.GetGenericTypeDefinition() == typeof(ICollection<>))).Select(pair => pair.InterfaceType).Any())
			return CollectionType.ReadOnlyCollection;

		// Styles count as read-only collections even without a collection interface.
		if (TypeHelper.IsAssignableFrom(typeof(Windows.UI.Xaml.Style), source))
			return CollectionType.ReadOnlyCollection;

		// Indicate that this type does not implement a recognized collection interface type
		return CollectionType.None;
	}
}
