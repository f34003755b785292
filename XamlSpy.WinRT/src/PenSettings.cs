using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

/// <summary>
/// Holds the stroke settings of a <see cref="Shape"/>.
/// </summary>
sealed class PenSettings
{
	#region Fields

	double pixelCorrection;
	double strokeThickness;
	Brush stroke;
	DoubleCollection dashArray;
	PenLineCap dashCap;
	double dashOffset;
	PenLineCap endCap;
	PenLineJoin lineJoin;
	double miterLimit;
	PenLineCap startCap;

	#endregion

	/// <summary>
	/// Initializes a new <see cref="PenSettings"/> instance.
	/// </summary>
	public PenSettings()
	{
		// 0x90 alpha gives a grey stroke at about 56% opacity.
		this.SetStroke(new SolidColorBrush(Windows.UI.Color.FromArgb(+0x90, +0xA0, + 0xA0, +0xA0))); // semi-transparent
		this.SetDashArray(null);
		this.SetDashCap(PenLineCap.Flat);
		this.SetDashOffset(0);
		this.SetEndCap(PenLineCap.Flat);
		this.SetLineJoin(PenLineJoin.Miter);
		// A miter limit of 1 keeps sharp joins from reaching far out.
		this.SetMiterLimit(1);
		this.SetStartCap(PenLineCap.Flat);
		this.SetStrokeThickness(1);
	}

	#region Stroke

	/// <summary>
	/// Gets a <see cref="Brush"/> that paints the outline of the associated <see cref="Shape"/>.
	/// </summary>
	public Brush GetStroke()
	{
		return this.stroke;
	}

	/// <summary>
	/// Sets a <see cref="Brush"/> that paints the outline of the associated <see cref="Shape"/>.
	/// </summary>
	public void SetStroke(Brush value)
	{
		this.stroke = value;
	}

	#endregion

	#region StrokeDashArray

	/// <summary>
	/// Gets a <see cref="DoubleCollection"/> that defines a pattern of dashes and gaps used to outline the stroke on the associated <see cref="Shape"/>.
	/// </summary>
	public DoubleCollection GetDashArray()
	{
		return this.dashArray;
	}

	/// <summary>
	/// Sets a <see cref="DoubleCollection"/> that defines a pattern of dashes and gaps used to outline the stroke on the associated <see cref="Shape"/>.
	/// </summary>
	public void SetDashArray(DoubleCollection value)
	{
		this.dashArray = value;
	}

	#endregion

	#region StrokeDashCap

	/// <summary>
	/// Gets the shape to be used at both ends of each dash that makes up a dashed line on the associated <see cref="Shape"/>.
	/// </summary>
	public PenLineCap GetDashCap()
	{
		return this.dashCap;
	}

	/// <summary>
	/// Sets the shape to be used at both ends of each dash that makes up a dashed line on the associated <see cref="Shape"/>.
	/// </summary>
	public void SetDashCap(PenLineCap value)
	{
		this.dashCap = value;
	}

	#endregion

	#region StrokeDashOffset

	/// <summary>
	/// Gets the distance within the dash pattern where a dash begins on the associated <see cref="Shape"/>.
	/// </summary>
	public double GetDashOffset()
	{
		return this.dashOffset;
	}

	/// <summary>
	/// Sets the distance within the dash pattern where a dash begins on the associated <see cref="Shape"/>.
	/// </summary>
	public void SetDashOffset(double value)
	{
		this.dashOffset = value;
	}

	#endregion

	#region StrokeEndLineCap

	/// <summary>
	/// Gets the shape at the end of a line drawn in a segment of the associated <see cref="Shape"/>.
	/// </summary>
	public PenLineCap GetEndCap()
	{
		return this.endCap;
	}

	/// <summary>
	/// Sets the shape at the end of a line drawn in a segment of the associated <see cref="Shape"/>.
	/// </summary>
	public void SetEndCap(PenLineCap value)
	{
		this.endCap = value;
	}

	#endregion

	#region StrokeLineJoin

	/// <summary>
	/// Gets how the joints of a line drawn in the associated <see cref="Shape"/> are joined.
	/// </summary>
	public PenLineJoin GetLineJoin()
	{
		return this.lineJoin;
	}

	/// <summary>
	/// Sets how the joints of a line drawn in the associated <see cref="Shape"/> are joined.
	/// </summary>
	public void SetLineJoin(PenLineJoin value)
	{
		this.lineJoin = value;
	}

	#endregion

	#region StrokeMiterLimit

	/// <summary>
	/// Gets the limit on the ratio of the miter length to half the StrokeThickness of the associated <see cref="Shape"/>.
	/// </summary>
	public double GetMiterLimit()
	{
		return this.miterLimit;
	}

	/// <summary>
	/// Sets the limit on the ratio of the miter length to half the StrokeThickness of the associated <see cref="Shape"/>.
	/// </summary>
	public void SetMiterLimit(double value)
	{
		this.miterLimit = value;
	}

	#endregion

	#region StrokeStartLineCap

	/// <summary>
	/// Gets the shape at the start of a line drawn in a segment of the associated <see cref="Shape"/>.
	/// </summary>
	public PenLineCap GetStartCap()
	{
		return this.startCap;
	}

	/// <summary>
	/// Sets the shape at the start of a line drawn in a segment of the associated <see cref="Shape"/>.
	/// </summary>
	public void SetStartCap(PenLineCap value)
	{
		this.startCap = value;
	}

	#endregion

	#region StrokeThickness

	/// <summary>
	/// Gets the width of the associated <see cref="Shape"/>'s outline.
	/// </summary>
	public double GetStrokeThickness()
	{
		return this.strokeThickness;
	}

	/// <summary>
	/// Sets the width of the associated <see cref="Shape"/>'s outline.
	/// </summary>
	public void SetStrokeThickness(double value)
	{
		this.strokeThickness = value;
		// Odd thicknesses get a half-pixel shift so the line sits on whole pixels; for example 1
		// gives 0.5 and 2 gives 0. Fractional thicknesses such as 1.5 also give 0.5.
		this.pixelCorrection = (value % 2) == 0 ? 0 : 0.5; // keep outline at correct pixel positions
	}

	#endregion

	/// <summary>
	/// Gets the pixel correction to ensure a crisp stroke rendering (particularly with odd-numbered strokes).
	/// </summary>
	public double GetPixelCorrection()
	{
		// Returns the correction derived in SetStrokeThickness, not a dash setting.
		return this.pixelCorrection;
	}

	/// <summary>
	/// Assigns the general style settings to the specified <see cref="Shape"/> instance.
	/// </summary>
	public void ApplyTo(Shape shape)
	{
		shape.Stroke = this.GetStroke();
		// Cleared first so that a null dash array on the settings removes any earlier dashes from
		// the shape.
		shape.StrokeDashArray = null;
		shape.StrokeDashCap = this.GetDashCap();
		shape.StrokeDashOffset = this.GetDashOffset();
		shape.StrokeEndLineCap = this.GetEndCap();
		shape.StrokeLineJoin = this.GetLineJoin();
		shape.StrokeMiterLimit = this.GetMiterLimit();
		shape.StrokeStartLineCap = this.GetStartCap();
		shape.StrokeThickness = this.GetStrokeThickness();
		if (this.GetDashArray() != null)
		{
			// The shape gets its own copy, so later edits to the settings collection do not reach
			// the shape.
			shape.StrokeDashArray = new DoubleCollection();
			foreach (double d in this.GetDashArray())
				shape.StrokeDashArray.Add(d);
		}
	}
}
