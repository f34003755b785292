/// <summary>
/// The unit of a <see cref="LengthValue"/>: an absolute amount, or a percentage of the size the
/// expression is evaluated against.
/// </summary>
enum LengthUnit
{
	Value,
	Percentage
}
