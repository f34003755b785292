using Windows.Foundation;

/// <summary>
/// Converts a <see cref="string"/> representation to a <see cref="Windows.Foundation.Rect"/> value.
/// </summary>
sealed class RectConverter : ValueConverterBase<Rect, double>
{
	/// <summary>
	/// Initializes a new instance of the <see cref="RectConverter"/> class.
	/// </summary>
	public RectConverter()
		: base(new NumberListParser())
	{
	}

	/// <summary>
	/// Converts the specified value.
	/// </summary>
	public override Windows.Foundation.Rect ConvertFrom(string value)
	{
		// The text "0" stands for Rect.Empty; any other text needs four numbers: X, Y, width,
		// height.
		if (value == "0")
			return Rect.Empty;
		double[] r = ConvertFromInvariantStringHelper(value, 4);
		return new Windows.Foundation.Rect(r[0], r[1], r[2], r[3]);
	}

	/// <summary>
	/// Converts the specified value.
	/// </summary>
	public override string ConvertTo(Windows.Foundation.Rect value)
	{
		// Empty is written as "0" so that ConvertFrom turns it back into Empty.
		if (value.IsEmpty)
			return "0";
		return ConvertToInvariantStringSerializerHelper(new double[] { value.X, value.Y, value.Width, value.Height });
	}
}
