using Windows.UI;
using Windows.UI.Xaml.Media;

internal sealed class DefaultShapeAppearance : ShapeAppearance
{
	public DefaultShapeAppearance()
	{
		this.SetOuterOffset(ArithmeticExpression.Parse("0"));
		this.SetInnerOffset(ArithmeticExpression.Parse("0"));
		this.SetTextBrush(new SolidColorBrush(Colors.Black));
		this.SetFillBrush(new SolidColorBrush(Colors.Transparent));
		this.SetTextFormat("DefaultFontFamily");
	}

	/// <summary>
	/// Gets the outer offset: where across the tile the label is centred.
	/// </summary>
	public ArithmeticExpression GetOuterOffset()
	{
		return this.outerOffset;
	}

	public void SetOuterOffset(ArithmeticExpression value)
	{
		this.outerOffset = value;
	}

	/// <summary>
	/// Gets the inner offset: where down the tile the label is centred.
	/// </summary>
	public ArithmeticExpression GetInnerOffset()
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
