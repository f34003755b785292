internal sealed class ExpressionShapeAppearance : ShapeAppearance
{
	public ExpressionShapeAppearance()
	{
		this.SetExpression(default(ArithmeticExpression));
	}

	/// <summary>
	/// Gets where along its line the label is centred.
	/// </summary>
	public ArithmeticExpression GetExpression()
	{
		return this.expression;
	}

	public void SetExpression(ArithmeticExpression value)
	{
		this.expression = value;
	}

	private ArithmeticExpression expression;
}
