/*
 * Converts a Point to and from a pair of doubles through the base array converter, asking
 * ParseValues for a count of 2 in X, Y order.
 */
using Windows.Foundation;

internal sealed class PointConverter : ArrayConverterBase<Point, double>
{
	public PointConverter() : base(new DoubleStringConverter())
	{
	}

	public override Point ParsePoint(string text)
	{
		double[] array = this.ParseValues(text, new int?(2));
		return new Point(array[0], array[1]);
	}

	public override string FormatPoint(Point point)
	{
		return this.FormatValues(new double[]
		{
			point.X,
			point.Y
		});
	}
}
