using Windows.UI;
using Windows.UI.Xaml.Media;

internal sealed class DefaultShapeAppearance : ShapeAppearance
{
	public DefaultShapeAppearance()
	{
		this.SetOuterOffset(ArithmeticExpression.Parse("0"));
		this.SetInnerOffset(ArithmeticExpression.Parse("0"));
		this.SetBackground(new SolidColorBrush(Colors.Black));
		this.SetForeground(new SolidColorBrush(Colors.Transparent));
		this.SetFontFamily("DefaultFontFamily");
	}

	/// <summary>
	/// Returns the outer offset and hides the base bool accessor.
	/// </summary>
	public new ArithmeticExpression GetIsBold()
	{
		return this.outerOffset;
	}

	public void SetOuterOffset(ArithmeticExpression value)
	{
		this.outerOffset = value;
	}

	/// <summary>
	/// Returns the inner offset and hides the base Brush accessor.
	/// </summary>
	public new ArithmeticExpression GetBackground()
	{
		return this.innerOffset;
	}

	public void SetInnerOffset(ArithmeticExpression value)
	{
		this.innerOffset = value;
	}

	private ArithmeticExpression outerOffset;

	private ArithmeticExpression innerOffset;
}
