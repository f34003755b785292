using System;
using System.Collections.Generic;

/// <summary>
/// Represents a collection of <see cref="LengthTerm"/> instances.
/// </summary>
struct LengthExpression
{
	#region Fields

	LengthTerm[] terms;

	#endregion

	/// <summary>
	/// Initializes a new instance of the <see cref="LengthExpression"/> structure.
	/// </summary>
	private LengthExpression(LengthTerm[] terms)
	{
		this.terms = terms;
	}

	/// <summary>
	/// Gets the value of the <see cref="LengthExpression"/> as an absolute value.
	/// </summary>
	public double Evaluate(double size)
	{
		// An expression with no terms (the default struct) evaluates to 0.
		double value = 0;
		if (this.terms != null)
		{
			// Loop through all terms and increment/decrement the value accordingly
			foreach (var term in this.terms)
			{
				double amount = term.GetValue().GetAmount();
				if (term.GetValue().GetUnit() == LengthUnit.Percentage)
					amount = Math.Round((amount * size) / 100);
				// A term whose operation is neither '+' nor '-' adds nothing.
				if (term.GetOperation() == '+')
					value += amount;
				else if (term.GetOperation() == '-')
					value -= amount;
			}
		}
		return value;
	}

	/// <summary>
	/// Creates a new <see cref="LengthExpression"/>.
	/// </summary>
	public static LengthExpression Parse(string value)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		var list = new List<LengthTerm>();
		// The first term defaults to '+', so "100%-10" means +100% then -10.
		var term = new LengthTerm();
		term.SetOperation('+');
		var index = 0;
		var last = 0;
		do
		{
			// Every '+' or '-' splits the text, so an exponent sign such as "1e-3" is broken into
			// two terms.
			last = value.IndexOfAny(new[] { '-', '+' }, index);
			if (last != -1)
			{
				// Consecutive signs or a leading sign add no term; only the latest sign is kept
				// for the next value.
				if (last > index)
				{
					// Add the parsed part of the string before the sign
					term.SetValue(LengthValue.Parse(value.Substring(index, last - index)));
					list.Add(term);
					term = new LengthTerm();
				}

				// Remember the last position, and the sign
				index = last + 1;
				term.SetOperation(value[last]);
			}
		} while (last >= 0);

		// Parse the (remaining) portion of the string
		term.SetValue(LengthValue.Parse(value.Substring(index)));
		list.Add(term);

		// And return a new expression from the parsed terms
		return new LengthExpression(list.ToArray());
	}
}
