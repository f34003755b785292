/// <summary>
/// Represents a value with an associated operation (sign).
/// </summary>
struct LengthTerm
{
	#region Fields

	/// <summary>
	/// Expected to be '+' or '-'; Evaluate ignores terms with any other character.
	/// </summary>
	char operation;

	LengthValue value;

	#endregion

	/// <summary>
	/// Gets the sign.
	/// </summary>
	public char GetOperation()
	{
		return this.operation;
	}

	/// <summary>
	/// Sets the sign.
	/// </summary>
	public void SetOperation(char value)
	{
		this.operation = value;
	}

	/// <summary>
	/// Gets the actual value.
	/// </summary>
	public LengthValue GetValue()
	{
		return this.value;
	}

	/// <summary>
	/// Sets the actual value.
	/// </summary>
	public void SetValue(LengthValue value)
	{
		this.value = value;
	}
}
