/// <summary>
/// Shape appearance with an associated length.
/// </summary>
sealed class LengthAppearance : ShapeAppearance
{
	#region Fields

	LengthExpression length;

	#endregion

	/// <summary>
	/// Initializes a new instance of the <see cref="LengthAppearance"/> class.
	/// </summary>
	public LengthAppearance()
	{
		// The default expression has no terms, so its length evaluates to 0.
		this.SetLength(new LengthExpression());
	}

	/// <summary>
	/// Gets the length.
	/// </summary>
	public LengthExpression GetLength()
	{
		return this.length;
	}

	/// <summary>
	/// Sets the length.
	/// </summary>
	public void SetLength(LengthExpression value)
	{
		this.length = value;
	}
}
