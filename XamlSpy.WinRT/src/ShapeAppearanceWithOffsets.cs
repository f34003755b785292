using Windows.UI.Xaml.Media;

/// <summary>
/// Shape appearance with a start and an end length.
/// </summary>
sealed class ShapeAppearanceWithOffsets : ShapeAppearance
{
	#region Fields

	LengthExpression startLength;

	LengthExpression endLength;

	#endregion

	/// <summary>
	/// Initializes a new instance of the <see cref="ShapeAppearanceWithOffsets"/> class.
	/// </summary>
	public ShapeAppearanceWithOffsets()
	{
		// Both offsets start at 100% of the given size; the base constructor runs first, and its
		// brushes and name are replaced here.
		this.SetStartLength(LengthExpression.Parse("100%"));
		this.SetEndLength(LengthExpression.Parse("100%"));
		this.SetStrokeBrush(new SolidColorBrush(Windows.UI.Colors.Black));
		this.SetFillBrush(new SolidColorBrush(Windows.UI.Colors.Transparent));
		this.SetDisplayName(StringTable.Get(1248525662));
	}

	/// <summary>
	/// Gets the start length.
	/// </summary>
	public LengthExpression GetStartLength()
	{
		return this.startLength;
	}

	/// <summary>
	/// Sets the start length.
	/// </summary>
	public void SetStartLength(LengthExpression value)
	{
		this.startLength = value;
	}

	/// <summary>
	/// Gets the end length.
	/// </summary>
	public LengthExpression GetEndLength()
	{
		return this.endLength;
	}

	/// <summary>
	/// Sets the end length.
	/// </summary>
	public void SetEndLength(LengthExpression value)
	{
		this.endLength = value;
	}
}
