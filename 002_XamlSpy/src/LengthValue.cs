/*
 * A number tagged as pixels or percent, parsed from text such as "12" or "40%".
 */
using System;
using System.Globalization;

internal struct LengthValue
{
	public double GetValue()
	{
		return this.value;
	}

	public void SetValue(double value)
	{
		this.value = value;
	}

	public LengthUnit GetUnit()
	{
		return this.unit;
	}

	public void SetUnit(LengthUnit unit)
	{
		this.unit = unit;
	}

	/// <summary>
	/// Trims the text, strips one trailing '%' to mark percent, then parses the rest with the
	/// invariant culture. "40 %" gives 40 percent, while "" or "1,5" throws ArgumentException.
	/// </summary>
	public static LengthValue Parse(string part)
	{
		if (part == null)
		{
			throw new ArgumentNullException("part");
		}
		part = part.Trim();
		// Text without a '%' counts as pixels.
		LengthUnit unit = LengthUnit.Pixel;
		if (part.EndsWith("%"))
		{
			unit = LengthUnit.Percent;
			part = part.Substring(0, part.Length - 1);
		}
		double parsed;
		if (!double.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
		{
			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Part '{0}' is not valid percent or pixel part.", new object[]
			{
				part
			}));
		}
		LengthValue result = default(LengthValue);
		result.SetValue(parsed);
		result.SetUnit(unit);
		return result;
	}

	private double value;

	private LengthUnit unit;
}
