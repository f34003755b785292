using System;
using System.Globalization;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Animation;

internal sealed class DateTimeConverter : ValueConverter<DateTime> {

    public DateTimeConverter() {
    }

    /// <summary>
    /// Parsing uses the invariant culture, the same as ConvertTo. A value written on one machine
    /// then reads back the same whatever the local culture.
    /// </summary>
    public override DateTime ConvertFrom(string value) {
        return DateTime.Parse(value, CultureInfo.InvariantCulture);
    }

    public override string ConvertTo(DateTime value) {
        return value.ToString(CultureInfo.InvariantCulture);
    }
}
