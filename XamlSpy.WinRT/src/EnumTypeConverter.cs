/*
 * Converts the values of one enum type by member name; the member names are its standard
 * values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

internal sealed class EnumTypeConverter : ValueConverter<Enum>
{
	private readonly Type enumType;

	public EnumTypeConverter(Type type)
	{
		if (type == null)
			throw new ArgumentNullException("type");
		if (!type.GetTypeInfo().IsEnum)
			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not an enum type.", type));
		enumType = type;
	}

	public override Enum ConvertFrom(string value)
	{
		// Matching ignores case, so "red" gives the member Red; text naming no member makes
		// Enum.Parse throw.
		return (Enum)Enum.Parse(enumType, value, true);
	}

	public override string ConvertTo(Enum value)
	{
		return value.ToString();
	}

	public override IEnumerable<string> GetStandardValues()
	{
		// An enum's members are its public static fields, so this filter leaves out the instance
		// field that holds the value, and the names come in declaration order.
		return enumType.GetTypeInfo().DeclaredFields.Where(f => f.IsStatic && f.IsPublic).Select(f => f.Name).ToArray();
	}

	public override bool IsStandardValuesExclusive()
	{
		// The member list is reported as exclusive.
		return true;
	}
}
