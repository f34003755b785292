using Windows.UI;
using Windows.UI.Xaml.Media;

/// <summary>
/// Base appearance of a guide label, with defaults of hidden, white text on a black fill at size 11,
/// and "Times New Roman" as the text format; subclasses override some of these in their constructors.
/// </summary>
internal abstract class ShapeAppearance
{
	public ShapeAppearance()
	{
		this.SetIsVisible(false);
		this.SetFillBrush(new SolidColorBrush(Colors.Black));
		this.SetTextBrush(new SolidColorBrush(Colors.White));
		this.SetFontSize(11.0);
		this.SetTextFormat("Times New Roman");
	}

	public bool GetIsVisible()
	{
		return this.isVisible;
	}

	public void SetIsVisible(bool value)
	{
		this.isVisible = value;
	}

	public Brush GetFillBrush()
	{
		return this.fillBrush;
	}

	public void SetFillBrush(Brush value)
	{
		this.fillBrush = value;
	}

	public Brush GetTextBrush()
	{
		return this.textBrush;
	}

	public void SetTextBrush(Brush value)
	{
		this.textBrush = value;
	}

	public double GetFontSize()
	{
		return this.fontSize;
	}

	public void SetFontSize(double value)
	{
		this.fontSize = value;
	}

	public string GetTextFormat()
	{
		return this.textFormat;
	}

	public void SetTextFormat(string value)
	{
		this.textFormat = value;
	}

	private bool isVisible;

	private Brush fillBrush;

	private Brush textBrush;

	private double fontSize;

	private string textFormat;
}
