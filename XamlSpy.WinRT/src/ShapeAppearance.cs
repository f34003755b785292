using Windows.UI.Xaml.Media;

/// <summary>
/// Holds the appearance settings of a shape.
/// </summary>
abstract class ShapeAppearance
{
	#region Fields

	bool visible;
	Brush fillBrush;
	Brush strokeBrush;
	double strokeThickness;
	string displayName;

	#endregion

	/// <summary>
	/// Initializes a new instance of the <see cref="ShapeAppearance"/> class.
	/// </summary>
	public ShapeAppearance()
	{
		// A new shape starts hidden, with a black fill, a white stroke of thickness 11 and a
		// display name from the table.
		this.SetVisible(false);
		this.SetFillBrush(new SolidColorBrush(Windows.UI.Colors.Black));
		this.SetStrokeBrush(new SolidColorBrush(Windows.UI.Colors.White));
		// Derived types that don't override this keep the 11-unit stroke.
		this.SetStrokeThickness(11);
		this.SetDisplayName(StringTable.Get(1248525572));
	}

	/// <summary>
	/// Gets whether the shape is visible.
	/// </summary>
	public bool IsVisible()
	{
		return this.visible;
	}

	/// <summary>
	/// Sets whether the shape is visible.
	/// </summary>
	public void SetVisible(bool value)
	{
		this.visible = value;
	}

	/// <summary>
	/// Gets the fill brush.
	/// </summary>
	public Brush GetFillBrush()
	{
		return this.fillBrush;
	}

	/// <summary>
	/// Sets the fill brush.
	/// </summary>
	public void SetFillBrush(Brush value)
	{
		this.fillBrush = value;
	}

	/// <summary>
	/// Gets the stroke brush.
	/// </summary>
	public Brush GetStrokeBrush()
	{
		return this.strokeBrush;
	}

	/// <summary>
	/// Sets the stroke brush.
	/// </summary>
	public void SetStrokeBrush(Brush value)
	{
		this.strokeBrush = value;
	}

	/// <summary>
	/// Gets the stroke thickness.
	/// </summary>
	public double GetStrokeThickness()
	{
		return this.strokeThickness;
	}

	/// <summary>
	/// Sets the stroke thickness.
	/// </summary>
	public void SetStrokeThickness(double value)
	{
		this.strokeThickness = value;
	}

	/// <summary>
	/// Gets the display name.
	/// </summary>
	public string GetDisplayName()
	{
		return this.displayName;
	}

	/// <summary>
	/// Sets the display name.
	/// </summary>
	public void SetDisplayName(string value)
	{
		this.displayName = value;
	}
}
