using Windows.Foundation;

/// <summary>
/// Represents the associated <see cref="Windows.Foundation.Point"/> type
/// converter to and from <see cref="string"/> values.
/// </summary>
sealed class PointConverter : ValueConverterBase<Point, double>
{
	/// <summary>
	/// Initializes a new instance of the <see cref="PointConverter"/> class.
	/// </summary>
	public PointConverter()
		: base(new NumberListParser())
	{
	}

	/// <summary>
	/// Converts the specified value.
	/// </summary>
	public override Windows.Foundation.Point ConvertFrom(string value)
	{
		// Two numbers are required, for example "3,4" gives X 3 and Y 4.
		double[] values = ConvertFromInvariantStringHelper(value, 2);
		return new Windows.Foundation.Point(values[0], values[1]);
	}

	/// <summary>
	/// Converts the specified value.
	/// </summary>
	public override string ConvertTo(Windows.Foundation.Point value)
	{
		// Output goes through the same invariant helper, so ConvertFrom can read it back.
		return ConvertToInvariantStringSerializerHelper(new double[] { value.X, value.Y });
	}
}
