/*
 * Converts Duration to and from text: the keywords Automatic and Forever map to the special
 * values, and everything else goes through TimeSpanConverter.
 */
using System;
using System.Globalization;
using Windows.UI.Xaml;

internal sealed class DurationConverter : ValueConverter<Duration>
{
    public DurationConverter()
    {
    }

    public override Duration ConvertFrom(string s)
    {
        // The keywords match case-insensitively. Everything else is parsed as a time span by TimeSpanConverter.
        if ("Automatic".Equals(s, StringComparison.OrdinalIgnoreCase))
        {
            return Duration.Automatic;
        }

        if ("Forever".Equals(s, StringComparison.OrdinalIgnoreCase))
        {
            return Duration.Forever;
        }

        return new Duration(new TimeSpanConverter().ConvertFrom(s));
    }

    public override string ConvertTo(Duration value)
    {
        // Keywords are written with fixed casing, so "forever" parsed in lowercase comes back as
        // "Forever".
        if (value == Duration.Automatic)
        {
            return "Automatic";
        }

        if (value == Duration.Forever)
        {
            return "Forever";
        }

        // Any remaining Duration must carry a time span; without one, ArgumentException names the
        // value.
        if (!value.HasTimeSpan)
        {
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Bad Duration '{0}'.", value));
        }

        return new TimeSpanConverter().ConvertTo(value.TimeSpan);
    }
}
