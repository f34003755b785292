/*
 * Base of the number converters. With hex allowed, "#1F", "0x1F" and "&H1F" are read in base 16;
 * everything else is read and written with the invariant number format.
 */
using System;
using System.Globalization;

internal abstract class NumberConverter<T> : ValueConverter<T>
{
	private readonly bool allowHex;

	protected NumberConverter(bool allowHex)
	{
		this.allowHex = allowHex;
	}

	protected abstract T ParseInvariant(string value, int numberBase);

	protected abstract T ParseWithFormat(string value, NumberFormatInfo format);

	protected abstract string FormatWithFormat(T value, NumberFormatInfo format);

	public override T ConvertFrom(string value)
	{
		if (value == null)
			throw new ArgumentNullException("value");
		var text = value.Trim();
		if (allowHex)
		{
			if (text.StartsWith("#", StringComparison.Ordinal))
				return ParseInvariant(text.Substring(1), 16);
			if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) || text.StartsWith("&h", StringComparison.OrdinalIgnoreCase))
				return ParseInvariant(text.Substring(2), 16);
		}
		return ParseWithFormat(text, NumberFormatInfo.InvariantInfo);
	}

	public override string ConvertTo(T value)
	{
		return FormatWithFormat(value, NumberFormatInfo.InvariantInfo);
	}
}
