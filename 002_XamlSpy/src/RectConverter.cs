/*
 * Converts a Rect to and from four doubles in X, Y, Width, Height order, with the word "Empty"
 * standing for Rect.Empty in both directions.
 */
using Windows.Foundation;

internal sealed class RectConverter : ArrayConverterBase<Rect, double>
{
	public RectConverter() : base(new DoubleStringConverter())
	{
	}

	public override Rect ParseRect(string text)
	{
		Rect result;
		// The comparison is exact and case-sensitive, so "empty" is parsed as numbers.
		if (text == "Empty")
		{
			result = Rect.Empty;
		}
		else
		{
			double[] array = this.ParseValues(text, new int?(4));
			result = new Rect(array[0], array[1], array[2], array[3]);
		}
		return result;
	}

	public override string FormatRect(Rect rect)
	{
		string result;
		if (rect.IsEmpty)
		{
			result = "Empty";
		}
		else
		{
			result = this.FormatValues(new double[]
			{
				rect.X,
				rect.Y,
				rect.Width,
				rect.Height
			});
		}
		return result;
	}
}
