/*
 * Converts a Size to and from two doubles, Width then Height, with "Empty" standing for Size.Empty
 * in both directions.
 */
using Windows.Foundation;

internal sealed class SizeConverter : ArrayConverterBase<Size, double>
{
	public SizeConverter() : base(new DoubleStringConverter())
	{
	}

	public override Size ParseSize(string text)
	{
		Size result;
		if (text == "Empty")
		{
			result = Size.Empty;
		}
		else
		{
			// Text other than exactly "Empty" goes to ParseValues with an expected count of 2.
			double[] array = this.ParseValues(text, new int?(2));
			result = new Size(array[0], array[1]);
		}
		return result;
	}

	public override string FormatSize(Size size)
	{
		string result;
		if (size.IsEmpty)
		{
			result = "Empty";
		}
		else
		{
			result = this.FormatValues(new double[]
			{
				size.Width,
				size.Height
			});
		}
		return result;
	}
}
