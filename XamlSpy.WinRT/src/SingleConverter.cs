using System;
using System.Globalization;

/// <summary>
/// Converts a <see cref="string"/> to a <see cref="float"/> value.
/// </summary>
sealed class SingleConverter : NumberConverter<float>
{
	/// <summary>
	/// Initializes a new instance of the <see cref="SingleConverter"/> class.
	/// </summary>
	public SingleConverter()
		: base(true)
	{
	}

	/// <summary>
	/// Converts the specified value.
	/// </summary>
	protected override float ParseInvariant(string value, int numberBase)
	{
		return Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Converts the specified value.
	/// </summary>
	protected override float ParseWithFormat(string value, NumberFormatInfo format)
	{
		return float.Parse(value, NumberStyles.Float, format);
	}

	/// <summary>
	/// Converts the specified value.
	/// </summary>
	protected override string FormatWithFormat(float value, NumberFormatInfo format)
	{
		// G9 gives enough digits for a float to round-trip exactly.
		return value.ToString("G9", format);
	}
}
