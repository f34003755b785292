/*
 * A converter as the registry hands it out: text to value and back, plus the standard values
 * that a property editor offers for the type.
 */
using System.Collections.Generic;

internal interface IStandardValuesProvider
{
	object ConvertFromString(string value);
	string ConvertToString(object value);
	/// <summary>
	/// The standard values as text, or null when the type has none.
	/// </summary>
	IEnumerable<string> GetStandardValues();
	bool IsStandardValuesExclusive();
}
