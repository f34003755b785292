/*
 * Parses and formats float values for the numeric converter base, using the invariant culture or a
 * supplied number format.
 */
using System;
using System.Globalization;

internal sealed class SingleConverter : NumericConverterBase<float>
{
	public SingleConverter() : base(true)
	{
	}

	/// <summary>
	/// The fromBase argument is ignored; text is always read in the invariant culture.
	/// </summary>
	protected override float ParseWithCulture(string text, int fromBase)
	{
		return Convert.ToSingle(text, CultureInfo.InvariantCulture);
	}

	protected override float ParseWithFormat(string text, NumberFormatInfo formatInfo)
	{
		// NumberStyles.Float accepts a sign, a decimal point and an exponent, so "1.5" parses.
		return float.Parse(text, NumberStyles.Float, formatInfo);
	}

	/// <summary>
	/// Always shows at least one decimal, so 2 gives "2.0" and 0.25 gives "0.25".
	/// </summary>
	protected override string FormatSingle(float value, NumberFormatInfo formatInfo)
	{
		return value.ToString("0.0############", formatInfo);
	}
}
