/*
 * Reads typed attribute values of the guide XML; a missing or empty attribute gives null.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using System.Xml;

internal static class AttributeReader {
    public static double? GetDouble(XmlReader reader, string name) {
        string text = reader.GetAttribute(name);
        if (string.IsNullOrEmpty(text)) {
            return null;
        }
        // The invariant culture makes "1.5" parse the same on every locale. Non-numeric text
        // throws FormatException instead of giving null.
        return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    public static Dimension? GetDimension(XmlReader reader, string name) {
        string text = reader.GetAttribute(name);
        return string.IsNullOrEmpty(text) ? (Dimension?)null : Dimension.Parse(text);
    }

    public static bool? GetBool(XmlReader reader, string name) {
        string text = reader.GetAttribute(name);
        // bool.Parse accepts "true" or "False" in any case, but text such as "1" or "yes" throws.
        return string.IsNullOrEmpty(text) ? (bool?)null : bool.Parse(text);
    }

    public static T? GetEnum<T>(XmlReader reader, string name) where T : struct {
        string text = reader.GetAttribute(name);
        // Case is ignored, so "center" matches Center. Enum.Parse also accepts numeric text like
        // "2", and an unknown name throws ArgumentException.
        return string.IsNullOrEmpty(text) ? (T?)null : (T)Enum.Parse(typeof(T), text, true);
    }

    /// <summary>
    /// A color ("#AARRGGBB", "#RRGGBB" or a named color) as a solid brush.
    /// </summary>
    public static Brush GetBrush(XmlReader reader, string name) {
        string text = reader.GetAttribute(name);
        if (string.IsNullOrEmpty(text)) {
            return null;
        }
        // ColorConverter returns an object, which is cast to Color. An unrecognized color string
        // throws FormatException.
        return new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString(text));
    }

    /// <summary>
    /// Numbers separated by spaces or commas.
    /// </summary>
    public static DoubleCollection GetDoubleCollection(XmlReader reader, string name) {
        string text = reader.GetAttribute(name);
        if (string.IsNullOrEmpty(text)) {
            return null;
        }
        var values = new DoubleCollection();
        // Spaces and commas both separate values, and empty entries are dropped. For example, "1,
        // 2 3" gives 1, 2 and 3.
        foreach (var part in text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)) {
            values.Add(double.Parse(part, NumberStyles.Float, CultureInfo.InvariantCulture));
        }
        return values;
    }
}
