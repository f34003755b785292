/*
 * Formats text in the invariant culture, so numbers read the same in every locale;
 * FormatRelativeUri turns that formatted text into a relative Uri.
 */
using System;
using System.Globalization;

namespace FirstFloor.XamlSpy.Text
{
    /// <summary>Formats text for display and links, in the invariant culture.</summary>
    public static class TextFormatter
    {
        public static string Format(string format, params object[] args)
        {
            // With the invariant culture, Format("{0:N1}", 1234.5) gives "1,234.5" even where the
            // user's culture writes "1.234,5".
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        public static Uri FormatRelativeUri(string format, params object[] args)
        {
            return new Uri(Format(format, args), UriKind.Relative);
        }
    }
}
