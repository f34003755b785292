/*
 * Converts a TimeSpan to and from invariant-culture text; output uses a StringTable format string.
 */
using System;
using System.Globalization;

internal sealed class TimeSpanConverter : ValueConverter<TimeSpan>
{
	public override TimeSpan ConvertFrom(string value)
	{
		return TimeSpan.Parse(value, CultureInfo.InvariantCulture);
	}

	public override string ConvertTo(TimeSpan value)
	{
		return value.ToString(StringTable.Get(1248515589), CultureInfo.InvariantCulture);
	}
}
