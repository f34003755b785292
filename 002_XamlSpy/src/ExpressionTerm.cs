/// <summary>
/// One operand of an ArithmeticExpression: a length value with the '+' or '-' applied to it.
/// </summary>
internal struct ExpressionTerm
{
	public char GetOperator()
	{
		return this.op;
	}

	public void SetOperator(char value)
	{
		this.op = value;
	}

	public LengthValue GetTerm()
	{
		return this.term;
	}

	public void SetTerm(LengthValue value)
	{
		this.term = value;
	}

	private char op;

	private LengthValue term;
}
