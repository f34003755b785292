/*
 * The XAML namespace of a type: framework types are in the default XAML namespace, any other type
 * is reached through "using:" and its CLR namespace.
 */
using System;
using System.Reflection;
using Windows.UI.Xaml;

internal static class XmlNameResolver
{
	public static string GetXmlNamespace(Type type)
	{
		if (type == null)
			throw new ArgumentNullException("type");
		// The default namespace is the same lookup that PropertyBinder compares against.
		if (type.GetTypeInfo().Assembly == typeof(UIElement).GetTypeInfo().Assembly)
			return StringTable.Get(1248517565);
		return "using:" + type.Namespace;
	}
}
