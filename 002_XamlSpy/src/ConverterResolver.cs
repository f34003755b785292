/*
 * Picks which shared converter instance handles an inspected object, and sorts types into
 * collection kinds. ResolveConverter checks for Style first, then for enumerables whose
 * PropertyIndex entry reports a collection type, and otherwise falls back to DefaultConverter.
 * GetCollectionType classifies a type by the generic interfaces it implements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FirstFloor.XamlSpy;
using Windows.UI.Xaml;

internal static class ConverterResolver
{
	public static ValueConverterBase ResolveConverter(object component)
	{
		if (component == null)
		{
			throw new ArgumentNullException("component");
		}
		ValueConverterBase result;
		if (component is Style)
		{
			result = ConverterResolver.StyleConverter;
		}
		else
		{
			// An object that is IEnumerable but whose type reports CollectionType.None still goes
			// to DefaultConverter.
			if (component is IEnumerable && PropertyIndex.Get(component.GetType()).GetCollectionType() != CollectionType.None)
			{
				result = ConverterResolver.EnumerableConverter;
			}
			else
			{
				result = ConverterResolver.DefaultConverter;
			}
		}
		return result;
	}

	/// <summary>
	/// IList&lt;&gt; is checked before ICollection&lt;&gt; because IList&lt;T&gt; extends
	/// ICollection&lt;T&gt;, so a list type matches both and must be caught first to count as
	/// editable. An ICollection&lt;T&gt; without IList&lt;T&gt; counts as read-only.
	/// </summary>
	public static CollectionType GetCollectionType(PropertyIndex property)
	{
		if (property == null)
		{
			throw new ArgumentNullException("property");
		}
		CollectionType result;
		if (Enumerable.Any<Type>(from pair in Enumerable.Select<Type, TypeInfoPair<Type, TypeInfo>>(property.GetTypeInfo().ImplementedInterfaces, (Type type) => new TypeInfoPair<Type, TypeInfo>(type, type.GetTypeInfo()))
		where pair.GetTypeInfo().IsGenericType && pair.GetTypeInfo().GetGenericTypeDefinition() == typeof(IList<>)
		select pair.GetFirst()))
		{
			result = CollectionType.EditableCollection;
		}
		else
		{
			if (Enumerable.Any<Type>(from pair in Enumerable.Select<Type, TypeInfoPair<Type, TypeInfo>>(property.GetTypeInfo().ImplementedInterfaces, (Type type) => new TypeInfoPair<Type, TypeInfo>(type, type.GetTypeInfo()))
			where pair.GetTypeInfo().IsGenericType && pair.GetTypeInfo().GetGenericTypeDefinition() == typeof(ICollection<>)
			select pair.GetFirst()))
			{
				result = CollectionType.ReadOnlyCollection;
			}
			else
			{
				// A type that matches no generic collection interface can still count as read-only
				// when PropertyCollector.IsAssignable relates it to Style.
				if (PropertyCollector.IsAssignable(typeof(Style), property))
				{
					result = CollectionType.ReadOnlyCollection;
				}
				else
				{
					result = CollectionType.None;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// These are single shared instances, and every call to ResolveConverter returns one of these
	/// same objects.
	/// </summary>
	public static readonly EnumerableValueConverter EnumerableConverter = new EnumerableValueConverter();

	public static readonly ResourceValueProvider ResourceConverter = new ResourceValueProvider();

	public static readonly PropertyValueProvider DefaultConverter = new PropertyValueProvider();

	public static readonly StyleInspector StyleConverter = new StyleInspector();
}
