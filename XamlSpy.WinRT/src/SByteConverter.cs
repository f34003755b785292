/// <summary>
/// Serializes SByte values.
/// </summary>
sealed class SByteConverter : ValueConverter<sbyte>
{
}
