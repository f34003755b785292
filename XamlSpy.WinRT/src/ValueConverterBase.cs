/*
 * Base of the converters for values written as a list of numbers ("1,2" or "1 2 3 4"). The
 * numbers themselves go through the NumberListParser.
 */
using System;
using System.Globalization;
using System.Linq;

internal abstract class ValueConverterBase<T, E> : ValueConverter<T>
{
	private static readonly char[] separators = new[] { ',', ' ', '\t', '\r', '\n' };
	private readonly IStandardValuesProvider parser;

	protected ValueConverterBase(NumberListParser parser)
	{
		if (parser == null)
			throw new ArgumentNullException("parser");
		this.parser = parser;
	}

	/// <summary>
	/// Reads the numbers of the text; null text gives null. When count is given, any other number
	/// of values is rejected.
	/// </summary>
	protected E[] ConvertFromInvariantStringHelper(string value, int? count)
	{
		if (value == null)
			return null;
		var parts = value.Split(separators, StringSplitOptions.RemoveEmptyEntries);
		if (count.HasValue && parts.Length != count.Value)
			throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' must hold {1} values.", value, count.Value));
		return parts.Select(p => (E)parser.ConvertFromString(p)).ToArray();
	}

	/// <summary>
	/// Writes the numbers comma separated, in the form ConvertFromInvariantStringHelper reads.
	/// </summary>
	protected string ConvertToInvariantStringSerializerHelper(E[] values)
	{
		return string.Join(",", values.Select(v => parser.ConvertToString(v)));
	}
}
