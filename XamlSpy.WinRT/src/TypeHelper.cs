/*
 * Type questions the property system asks: display names, a type's attached or ordinary
 * properties, assignability, and whether markup can create a type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal static class TypeHelper
{
	/// <summary>
	/// The short type name; a generic type lists its arguments, e.g. "List<String>".
	/// </summary>
	public static string GetTypeName(Type type)
	{
		if (type == null)
			throw new ArgumentNullException("type");
		var typeInfo = type.GetTypeInfo();
		if (!typeInfo.IsGenericType)
			return type.Name;
		var name = type.Name;
		var tick = name.IndexOf('`');
		if (tick != -1)
			name = name.Substring(0, tick);
		return name + "<" + string.Join(",", type.GenericTypeArguments.Select(GetTypeName)) + ">";
	}

	/// <summary>
	/// The attached properties the type itself declares. Types of this library report none.
	/// </summary>
	public static IEnumerable<ClrProperty> GetAttachedProperties(Type type)
	{
		if (type == null)
			throw new ArgumentNullException("type");
		if (type.GetTypeInfo().Assembly == typeof(TypeHelper).GetTypeInfo().Assembly)
			return new ClrProperty[0];
		return XamlTypeInfo.FromType(type).GetDeclaredProperties().Where(p => p.IsAttached());
	}

	/// <summary>
	/// The ordinary (not attached) properties of the type, with or without inherited ones.
	/// </summary>
	public static IEnumerable<ClrProperty> GetProperties(Type type, bool includeInherited)
	{
		if (type == null)
			throw new ArgumentNullException("type");
		var source = XamlTypeInfo.FromType(type);
		var properties = includeInherited ? source.GetAllProperties() : source.GetDeclaredProperties();
		return properties.Where(p => !p.IsAttached());
	}

	public static bool IsAssignableFrom(Type type, XamlTypeInfo source)
	{
		return type.GetTypeInfo().IsAssignableFrom(source.GetTypeInfo());
	}

	/// <summary>
	/// True when markup can create the type: a public, concrete, non-generic type that is a value
	/// type or has a public parameterless constructor.
	/// </summary>
	public static bool IsKnownType(Type type)
	{
		var typeInfo = type.GetTypeInfo();
		if (!typeInfo.IsPublic && !typeInfo.IsNestedPublic || typeInfo.IsAbstract || typeInfo.IsGenericTypeDefinition)
			return false;
		return typeInfo.IsValueType || typeInfo.DeclaredConstructors.Any(c => c.IsPublic && !c.IsStatic && c.GetParameters().Length == 0);
	}
}
