using System;
using System.Globalization;

internal sealed class TimeSpanConverter : ValueConverter<TimeSpan>
{
	public override TimeSpan ConvertFrom(string a)
	{
		// Invariant culture keeps parsing and formatting symmetric whatever the device locale.
		return TimeSpan.Parse(a, CultureInfo.InvariantCulture);
	}

	public override string ConvertTo(TimeSpan t)
	{
		return t.ToString(StringTable.Get(1248515589), CultureInfo.InvariantCulture);
	}
}
