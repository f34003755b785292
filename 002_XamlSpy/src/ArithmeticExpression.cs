/*
 * Parses text such as "50% - 10" into signed length terms and sums them against a total, where
 * each percent term becomes a rounded share of that total.
 */
using System;
using System.Collections.Generic;

internal struct ArithmeticExpression
{
	private ArithmeticExpression(ExpressionTerm[] terms)
	{
		this.terms = terms;
	}

	/// <summary>
	/// With total 200, "50% - 10" gives 100 - 10 = 90. Math.Round rounds halves to even, so 25% of
	/// 10 gives 2. A default instance has no terms and yields 0.
	/// </summary>
	public double Evaluate(double total)
	{
		double sum = 0.0;
		if (this.terms != null)
		{
			foreach (ExpressionTerm term in this.terms)
			{
				double value = term.GetTerm().GetValue();
				if (term.GetTerm().GetUnit() == LengthUnit.Percent)
				{
					value = Math.Round(value * total / 100.0);
				}
				if (term.GetOperator() == '+')
				{
					sum += value;
				}
				else
				{
					if (term.GetOperator() == '-')
					{
						sum -= value;
					}
				}
			}
		}
		return sum;
	}

	/// <summary>
	/// A sign at the start, or right after another sign, adds no term and only replaces the pending
	/// operator, so "-5" gives one term of 5 with '-'.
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
		int start = 0;
		int index = 0;
		do
		{
			index = text.IndexOfAny(new char[]
			{
				'-',
				'+'
			}, start);
			if (index != -1)
			{
				if (index > start)
				{
					term.SetTerm(LengthValue.Parse(text.Substring(start, index - start)));
					list.Add(term);
					term = default(ExpressionTerm);
				}
				start = index + 1;
				term.SetOperator(text[index]);
			}
		}
		while (index != -1);
		term.SetTerm(LengthValue.Parse(text.Substring(start)));
		list.Add(term);
		return new ArithmeticExpression(list.ToArray());
	}

	private ExpressionTerm[] terms;
}
