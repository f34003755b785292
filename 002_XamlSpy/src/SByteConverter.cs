/// <summary>
/// Converter for sbyte values that adds nothing to ConverterBase&lt;sbyte&gt;.
/// </summary>
internal sealed class SByteConverter : ConverterBase<sbyte>
{
	public SByteConverter()
	{
	}
}
