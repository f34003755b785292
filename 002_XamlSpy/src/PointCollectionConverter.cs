/*
 * Converts a PointCollection to and from text such as "0,0 10,5". Parsing splits on spaces and
 * tabs and reads each token with a shared PointConverter; formatting writes invariant "X,Y" pairs
 * joined by single spaces.
 */
using System;
using System.Globalization;
using System.Text;
using Windows.Foundation;
using Windows.UI.Xaml.Media;

internal sealed class PointCollectionConverter : ConverterBase<PointCollection>
{
	public PointCollectionConverter()
	{
	}

	/// <summary>
	/// Null maps to null in both directions, while empty or blank text gives an empty collection.
	/// </summary>
	public override PointCollection ParsePoints(string text)
	{
		PointCollection result;
		if (text == null)
		{
			result = null;
		}
		else
		{
			string[] array = text.Split(new char[]
			{
				' ',
				'\t'
			}, StringSplitOptions.RemoveEmptyEntries);
			PointCollection pointCollection = new PointCollection();
			for (int i = 0; i < array.Length; i++)
			{
				pointCollection.Add(PointCollectionConverter.pointConverter.ParsePoint(array[i]));
			}
			result = pointCollection;
		}
		return result;
	}

	public override string FormatPoints(PointCollection points)
	{
		string result;
		if (points == null)
		{
			result = null;
		}
		else
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < points.Count; i++)
			{
				// A space goes before every pair except the first, so there is no trailing
				// separator.
				if (i > 0)
				{
					stringBuilder.Append(' ');
				}
				stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0},{1}", new object[]
				{
					points[i].X,
					points[i].Y
				});
			}
			result = stringBuilder.ToString();
		}
		return result;
	}

	private static PointConverter pointConverter = new PointConverter();
}
