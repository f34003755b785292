/*
 * Which types the inspector describes, their bases, and names that tell same-named types apart.
 */
using System;

internal static partial class TypeNameFormatter
{
	/// <summary>
	/// Public types are described; others are shown as their nearest public base type.
	/// </summary>
	public static bool IsSupportedType(Type type)
	{
		return type.IsVisible;
	}

	public static Type GetBaseType(Type type)
	{
		return type.BaseType ?? typeof(object);
	}

	/// <summary>
	/// The full name with the assembly's simple name, e.g. "System.Windows.Thickness, PresentationFramework".
	/// </summary>
	public static string GetUniqueTypeName(Type type)
	{
		return type.FullName + ", " + type.Assembly.GetName().Name;
	}
}
