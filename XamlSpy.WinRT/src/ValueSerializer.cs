/*
 * Value to text through the converter registry, and the lists of types that markup may put in a
 * collection.
 */
using System;

internal static class ValueSerializer
{
	/// <summary>
	/// False for null and for values whose type has no converter.
	/// </summary>
	public static bool TryGetValueString(object value, out string text)
	{
		text = null;
		IStandardValuesProvider converter;
		if (value == null || !ConverterRegistry.TryGetConverter(value.GetType(), out converter))
			return false;
		text = converter.ConvertToString(value);
		return true;
	}

	public static bool TryGetValueList(Type type, out ValueList list)
	{
		list = ValueList.CreateFor(type);
		return list != null;
	}
}
