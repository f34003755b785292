/// <summary>
/// Represents the associated <see cref="string"/> type converter
/// to and from <see cref="string"/> values.
/// </summary>
sealed class StringConverter : ValueConverter<string>
{
	/// <summary>
	/// Converts the specified value.
	/// </summary>
	public override string ConvertFrom(string value)
	{
		// Identity conversion; null passes through unchanged in both directions.
		return value;
	}

	/// <summary>
	/// Converts the specified value.
	/// </summary>
	public override string ConvertTo(string value)
	{
		return value;
	}
}
