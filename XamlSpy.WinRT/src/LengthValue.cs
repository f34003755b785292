using System;
using System.Globalization;

/// <summary>
/// Represents an amount with a unit, either absolute or a percentage.
/// </summary>
struct LengthValue
{
	#region Fields

	double amount;

	LengthUnit unit;

	#endregion

	/// <summary>
	/// Gets the amount of the <see cref="LengthValue"/>.
	/// </summary>
	public double GetAmount()
	{
		return this.amount;
	}

	/// <summary>
	/// Sets the amount of the <see cref="LengthValue"/>.
	/// </summary>
	public void SetAmount(double value)
	{
		this.amount = value;
	}

	/// <summary>
	/// Retrieves the unit of the <see cref="LengthValue"/>.
	/// </summary>
	public LengthUnit GetUnit()
	{
		return this.unit;
	}

	/// <summary>
	/// Sets the unit of the <see cref="LengthValue"/>.
	/// </summary>
	public void SetUnit(LengthUnit value)
	{
		this.unit = value;
	}

	/// <summary>
	/// Creates a new <see cref="LengthValue"/> instance from the specified <see cref="string"/> value.
	/// </summary>
	public static LengthValue Parse(string value)
	{
		if (value == null)
			throw new ArgumentNullException("value");
		value = value.Trim();
		LengthUnit type = LengthUnit.Value;
		// A trailing '%' marks a percentage and is removed before parsing, for example "50%" gives
		// 50 as a Percentage.
		if (value.EndsWith("%"))
		{
			type = LengthUnit.Percentage;
			value = value.Substring(0, value.Length -1);
		}

		double amount;
		// Parsing uses the invariant culture, so "1.5" works on every device and "1,5" is
		// rejected.
		if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out amount))
		{
			LengthValue p = default(LengthValue);
			p.SetAmount(amount);
			p.SetUnit(type);
			return p;
		}
		// This is the only failure path; empty or non-numeric text ends here.
		throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Cannot parse the expression '{0}' into a Signal value.", value));
	}
}
