using System;
using System.Globalization;
using System.Text;
using Windows.UI.Xaml.Media;

/// <summary>
/// Converts <see cref="PointCollection"/> values to and from strings.
/// </summary>
sealed class PointCollectionConverter : ValueConverter<PointCollection>
{
	/// <summary>
	/// One shared converter instance serves every call; the tokens are parsed one at a time.
	/// </summary>
	static PointConverter pointConverter = new PointConverter();

	/// <summary>
	/// Converts the given string to the type of this converter.
	/// </summary>
	/// <returns>
	/// The <see cref="T:Windows.UI.Xaml.Media.PointCollection"/> for the given string.
	/// </returns>
	/// <param name="value">The string to convert to PointCollection.</param>
	public override Windows.UI.Xaml.Media.PointCollection ConvertFrom(string value)
	{
	    if (value == null)
	        return default(Windows.UI.Xaml.Media.PointCollection);

        // Spaces and tabs separate points, and empty entries are dropped, so "0,0  10,10" gives
        // two points.
        var values = value.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
	    var pointc = new Windows.UI.Xaml.Media.PointCollection();

        // Loop through all the tokens and convert each one in turn
        for (var i = 0; i < values.Length; i++)
        {
            // A malformed token stops the whole conversion, and no partial collection is returned.
            pointc.Add(pointConverter.ConvertFrom(values[i]));
        }

	    return pointc;
	}

	/// <summary>
	/// Converts the given PointCollection to a string.
	/// </summary>
	/// <returns>
	/// The <see cref="T:System.String"/> for the given PointCollection.
	/// </returns>
	/// <param name="value">The PointCollection to convert to string.</param>
	public override string ConvertTo(Windows.UI.Xaml.Media.PointCollection value)
	{
	    if (value == null)
	        return default(string);

	    var builder = new StringBuilder();
        for (var i = 0; i < value.Count; i++)
        {
            if (i > 0)
                builder.Append(' ');
            // Writes "x,y" pairs with invariant formatting, for example "1.5,2 3,4", which the
            // parser reads back.
            builder.AppendFormat(CultureInfo.InvariantCulture, "{0},{1}", value[i].X, value[i].Y);
        }
        return builder.ToString();
	}
}
