using Windows.Foundation;

/// <summary>
/// Converts a <see cref="string"/> representation to a <see cref="Windows.Foundation.Size"/> value.
/// </summary>
sealed class SizeConverter : ValueConverterBase<Size, double>
{
	/// <summary>
	/// Initializes a new instance of the <see cref="SizeConverter"/> class.
	/// </summary>
	public SizeConverter()
		: base(new NumberListParser())
	{
	}

	/// <summary>
	/// Converts the specified value.
	/// </summary>
	public override Windows.Foundation.Size ConvertFrom(string value)
	{
		// "0" means Size.Empty, mirroring ConvertTo.
		if (value == "0")
			return Size.Empty;
		// Two numbers are required: width, then height.
		double[] r = ConvertFromInvariantStringHelper(value, 2);
		return new Windows.Foundation.Size(r[0], r[1]);
	}

	/// <summary>
	/// Converts the specified value.
	/// </summary>
	public override string ConvertTo(Windows.Foundation.Size value)
	{
		if (value.IsEmpty)
			return "0";
		return ConvertToInvariantStringSerializerHelper(new double[] { value.Width, value.Height });
	}
}
