/*
 * Holds the stroke settings for a shape and copies them onto any Shape with ApplyTo. The
 * constructor sets defaults of a translucent gray brush, thickness 1, flat caps, a miter join with
 * limit 1 and no dash pattern. Setting the thickness also derives a half-pixel offset that callers
 * can read back.
 */
using Windows.UI;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

internal sealed class StrokeStyle
{
	public StrokeStyle()
	{
		this.SetStrokeBrush(new SolidColorBrush(Color.FromArgb(144, 160, 160, 160)));
		this.SetStrokeDashArray(null);
		this.SetStrokeDashCap(PenLineCap.Flat);
		this.SetStrokeDashOffset(0.0);
		this.SetStrokeEndLineCap(PenLineCap.Flat);
		this.SetStrokeLineJoin(PenLineJoin.Miter);
		this.SetStrokeMiterLimit(1.0);
		this.SetStrokeStartLineCap(PenLineCap.Flat);
		this.SetStrokeThickness(1.0);
	}

	public Brush GetStrokeBrush()
	{
		return this.strokeBrush;
	}

	public void SetStrokeBrush(Brush value)
	{
		this.strokeBrush = value;
	}

	public DoubleCollection GetStrokeDashArray()
	{
		return this.strokeDashArray;
	}

	public void SetStrokeDashArray(DoubleCollection value)
	{
		this.strokeDashArray = value;
	}

	public PenLineCap GetStrokeDashCap()
	{
		return this.strokeDashCap;
	}

	public void SetStrokeDashCap(PenLineCap value)
	{
		this.strokeDashCap = value;
	}

	public double GetStrokeDashOffset()
	{
		return this.strokeDashOffset;
	}

	public void SetStrokeDashOffset(double value)
	{
		this.strokeDashOffset = value;
	}

	public PenLineCap GetStrokeEndLineCap()
	{
		return this.strokeEndLineCap;
	}

	public void SetStrokeEndLineCap(PenLineCap value)
	{
		this.strokeEndLineCap = value;
	}

	public PenLineJoin GetStrokeLineJoin()
	{
		return this.strokeLineJoin;
	}

	public void SetStrokeLineJoin(PenLineJoin value)
	{
		this.strokeLineJoin = value;
	}

	public double GetStrokeMiterLimit()
	{
		return this.strokeMiterLimit;
	}

	public void SetStrokeMiterLimit(double value)
	{
		this.strokeMiterLimit = value;
	}

	public PenLineCap GetStrokeStartLineCap()
	{
		return this.strokeStartLineCap;
	}

	public void SetStrokeStartLineCap(PenLineCap value)
	{
		this.strokeStartLineCap = value;
	}

	public double GetStrokeThickness()
	{
		return this.strokeThickness;
	}

	/// <summary>
	/// The offset is 0 for even thicknesses and 0.5 otherwise, so 2 gives 0 while 1 or 1.5 gives
	/// 0.5. Set the thickness only through here so the two values stay in step.
	/// </summary>
	public void SetStrokeThickness(double value)
	{
		this.strokeThickness = value;
		this.halfPixelOffset = ((value % 2.0 == 0.0) ? 0.0 : 0.5);
	}

	public double GetHalfPixelOffset()
	{
		return this.halfPixelOffset;
	}

	public void ApplyTo(Shape shape)
	{
		// The brush object itself is assigned, so shapes given the same style share one brush.
		shape.Stroke = this.GetStrokeBrush();
		// Any dash array already on the shape is cleared first, so a style without one removes an
		// earlier pattern instead of keeping it.
		shape.StrokeDashArray = null;
		shape.StrokeDashCap = this.GetStrokeDashCap();
		shape.StrokeDashOffset = this.GetStrokeDashOffset();
		shape.StrokeEndLineCap = this.GetStrokeEndLineCap();
		shape.StrokeLineJoin = this.GetStrokeLineJoin();
		shape.StrokeMiterLimit = this.GetStrokeMiterLimit();
		shape.StrokeStartLineCap = this.GetStrokeStartLineCap();
		shape.StrokeThickness = this.GetStrokeThickness();
		if (this.GetStrokeDashArray() != null)
		{
			// The values are copied into a new collection, so later changes to the style's dash
			// array do not reach the shape.
			shape.StrokeDashArray = new DoubleCollection();
			foreach (double value in this.GetStrokeDashArray())
			{
				shape.StrokeDashArray.Add(value);
			}
		}
	}

	/// <summary>
	/// Derived from the thickness by SetStrokeThickness; it has no setter of its own.
	/// </summary>
	private double halfPixelOffset;

	private double strokeThickness;

	private Brush strokeBrush;

	private DoubleCollection strokeDashArray;

	private PenLineCap strokeDashCap;

	private double strokeDashOffset;

	private PenLineCap strokeEndLineCap;

	private PenLineJoin strokeLineJoin;

	private double strokeMiterLimit;

	private PenLineCap strokeStartLineCap;
}
