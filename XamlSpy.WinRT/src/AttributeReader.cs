using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using Windows.UI;
using Windows.UI.Xaml.Media;

/// <summary>
/// Reads the typed attributes of the guides markup from the current element of an XmlReader.
/// Each reader gives null when the attribute is absent and throws when its text does not parse,
/// which stops the drawing of that markup.
/// </summary>
static class AttributeReader
{
	/// <summary>
	/// A length expression such as "100%-10".
	/// </summary>
	public static LengthExpression? GetLength(XmlReader reader, string name)
	{
		var text = reader.GetAttribute(name);
		if (text == null)
			return null;
		return LengthExpression.Parse(text);
	}

	/// <summary>
	/// A solid brush from "#AARRGGBB", "#RRGGBB" or a color name of <see cref="Colors"/>.
	/// </summary>
	public static Brush GetBrush(XmlReader reader, string name)
	{
		var text = reader.GetAttribute(name);
		if (text == null)
			return null;
		uint argb;
		if (TryParseColor(text, out argb))
			return new SolidColorBrush(Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb));
		var property = typeof(Colors).GetRuntimeProperties().FirstOrDefault(p => string.Equals(p.Name, text.Trim(), StringComparison.OrdinalIgnoreCase));
		if (property == null)
			throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a color.", text));
		return new SolidColorBrush((Color)property.GetValue(null));
	}

	public static double? GetDouble(XmlReader reader, string name)
	{
		var text = reader.GetAttribute(name);
		if (text == null)
			return null;
		return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A dash pattern: numbers separated by commas or spaces.
	/// </summary>
	public static DoubleCollection GetDoubleCollection(XmlReader reader, string name)
	{
		var text = reader.GetAttribute(name);
		if (text == null)
			return null;
		var collection = new DoubleCollection();
		foreach (var value in ParseNumbers(text))
			collection.Add(value);
		return collection;
	}

	/// <summary>
	/// An enum value by name, ignoring case.
	/// </summary>
	public static T? GetEnum<T>(XmlReader reader, string name) where T : struct
	{
		var text = reader.GetAttribute(name);
		if (text == null)
			return null;
		return (T)Enum.Parse(typeof(T), text.Trim(), true);
	}

	public static bool? GetBool(XmlReader reader, string name)
	{
		var text = reader.GetAttribute(name);
		if (text == null)
			return null;
		return bool.Parse(text.Trim());
	}

	/// <summary>
	/// Packs "#AARRGGBB" or "#RRGGBB" (alpha 255) into an ARGB value; false for any other text.
	/// </summary>
	internal static bool TryParseColor(string text, out uint argb)
	{
		argb = 0;
		text = text.Trim();
		if (!text.StartsWith("#") || (text.Length != 7 && text.Length != 9))
			return false;
		if (!uint.TryParse(text.Substring(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out argb))
			return false;
		if (text.Length == 7)
			argb |= 0xFF000000;
		return true;
	}

	internal static double[] ParseNumbers(string text)
	{
		return text.Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
			.Select(s => double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture))
			.ToArray();
	}
}
