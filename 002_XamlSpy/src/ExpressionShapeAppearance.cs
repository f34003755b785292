internal sealed class ExpressionShapeAppearance : ShapeAppearance
{
	public ExpressionShapeAppearance()
	{
		this.SetExpression(default(ArithmeticExpression));
	}

	/// <summary>
	/// Returns the expression despite its name, and hides the base bool accessor.
	/// </summary>
	public new ArithmeticExpression GetIsBold()
	{
		return this.expression;
	}

	public void SetExpression(ArithmeticExpression value)
	{
		this.expression = value;
	}

	private ArithmeticExpression expression;
}
