/*
 * Base of every converter: converts a T to and from invariant text. Without overrides it uses the
 * IConvertible conversion, which serves the primitive types that have no converter of their own.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal class ValueConverter<T> : IStandardValuesProvider
{
	public virtual T ConvertFrom(string value)
	{
		return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
	}

	public virtual string ConvertTo(T value)
	{
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	public virtual IEnumerable<string> GetStandardValues()
	{
		return null;
	}

	public virtual bool IsStandardValuesExclusive()
	{
		return false;
	}

	object IStandardValuesProvider.ConvertFromString(string value)
	{
		return ConvertFrom(value);
	}

	string IStandardValuesProvider.ConvertToString(object value)
	{
		return ConvertTo((T)value);
	}
}
