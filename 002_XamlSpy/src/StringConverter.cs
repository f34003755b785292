/// <summary>
/// Pass-through converter: parsing and formatting both return the string unchanged.
/// </summary>
internal sealed class StringConverter : ConverterBase<string>
{
	public StringConverter()
	{
	}

	public override string ParseString(string text)
	{
		return text;
	}

	public override string FormatString(string text)
	{
		return text;
	}
}
