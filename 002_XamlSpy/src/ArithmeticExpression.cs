using System;
using System.Collections.Generic;

/// <summary>
/// A sum of pixel and percent terms. The default value has no terms and evaluates to 0.
/// </summary>
internal struct ArithmeticExpression
{
	private ArithmeticExpression(ExpressionTerm[] terms)
	{
		this.terms = terms;
	}

	/// <summary>
	/// Percent terms are scaled by total and rounded; with total 200, "10+25%" gives 10 + 50 = 60.
	/// A term whose operator is neither '+' nor '-' is skipped.
	/// </summary>
	public double Evaluate(double total)
	{
		double num = 0.0;
		if (this.terms != null)
		{
			foreach (ExpressionTerm term in this.terms)
			{
				double num2 = term.GetTerm().GetValue();
				if (term.GetTerm().GetUnit() == LengthUnit.Percent)
				{
					num2 = Math.Round(num2 * total / 100.0);
				}
				if (term.GetOperator() == '+')
				{
					num += num2;
				}
				else
				{
					if (term.GetOperator() == '-')
					{
						num -= num2;
					}
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Splits at each '+' or '-'. The first term defaults to '+', and a sign with no text before it
	/// only sets the next term's operator, so "-5" parses as one term, minus 5. Text after the last
	/// sign becomes the final term, and LengthValue.Parse throws if that text is empty.
	/// </summary>
	public static ArithmeticExpression Parse(string text)
	{
		if (text == null)
		{
			throw new ArgumentNullException("text");
		}
		List<ExpressionTerm> list = new List<ExpressionTerm>();
		ExpressionTerm term = default(ExpressionTerm);
		term.SetOperator('+');
		int num = 0;
		int num2 = 0;
		do
		{
			num2 = text.IndexOfAny(new char[]
			{
				'-',
				'+'
			}, num);
			if (num2 != -1)
			{
				if (num2 > num)
				{
					term.SetTerm(LengthValue.Parse(text.Substring(num, num2 - num)));
					list.Add(term);
					term = default(ExpressionTerm);
				}
				num = num2 + 1;
				term.SetOperator(text[num2]);
			}
		}
		while (num2 != -1);
		term.SetTerm(LengthValue.Parse(text.Substring(num)));
		list.Add(term);
		return new ArithmeticExpression(list.ToArray());
	}

	private ExpressionTerm[] terms;
}
