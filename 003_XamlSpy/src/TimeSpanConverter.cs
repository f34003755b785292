using System;
using System.Globalization;

internal sealed class TimeSpanConverter : ValueConverter<TimeSpan>
{
	public override TimeSpan ParseValue(string a)
	{
		// Invariant culture keeps parsing and formatting symmetric whatever the device locale.
		return TimeSpan.Parse(a, CultureInfo.InvariantCulture);
	}

	public override string FormatValue(TimeSpan t)
	{
		return t.ToString(StringTable.a(1248515589), CultureInfo.InvariantCulture);
	}
}
