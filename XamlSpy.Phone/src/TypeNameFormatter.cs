/*
 * Lists a type's attached properties or its ordinary properties from its XAML type info, keeping
 * the two kinds apart.
 */
using System;
using System.Collections.Generic;

internal static partial class TypeNameFormatter
{
	public static IEnumerable<PropertyDescriptorInfo> GetAttachedProperties(Type type)
	{
		// Because these methods are iterators, a null type throws only when enumeration starts,
		// not at the call.
		if (type == null)
		{
			throw new ArgumentNullException(StringTable.Get(342505935));
		}
		if (!IsSupportedType(type))
		{
			yield break;
		}
		// Types from this assembly report no attached properties.
		if (type.Assembly == typeof(TypeNameFormatter).Assembly)
		{
			yield break;
		}
		var typeInfo = XamlTypeInfo.GetTypeInfo(type);
		foreach (var property in typeInfo.GetDeclaredProperties())
		{
			if (property.IsAttached())
			{
				yield return property;
			}
		}
	}

	public static IEnumerable<PropertyDescriptorInfo> GetProperties(Type type, bool includeInherited)
	{
		if (type == null)
		{
			throw new ArgumentNullException(StringTable.Get(342505935));
		}
		// An unsupported type is replaced by its nearest supported base type before the lookup.
		while (!IsSupportedType(type))
		{
			type = GetBaseType(type);
		}
		var typeInfo = XamlTypeInfo.GetTypeInfo(type);
		var properties = includeInherited ? typeInfo.EnumerateTypeProperties() : typeInfo.GetDeclaredProperties();
		foreach (var property in properties)
		{
			if (!property.IsAttached())
			{
				yield return property;
			}
		}
	}
}
