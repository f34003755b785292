using System;
using System.Globalization;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Animation;

internal sealed class DateTimeConverter : ConverterBase<DateTime> {

    public DateTimeConverter() {
    }

    /// <summary>
    /// Parsing uses the invariant culture, the same as FormatValue. A value written on one machine
    /// then reads back the same whatever the local culture.
    /// </summary>
    public override DateTime ParseValue(string value) {
        return DateTime.Parse(value, CultureInfo.InvariantCulture);
    }

    public override string FormatValue(DateTime value) {
        return value.ToString(CultureInfo.InvariantCulture);
    }
}
