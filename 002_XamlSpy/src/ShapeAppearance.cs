using Windows.UI;
using Windows.UI.Xaml.Media;

/// <summary>
/// Base style with defaults of regular weight, black on white, and Times New Roman at size 11;
/// subclasses override some of these in their constructors.
/// </summary>
internal abstract class ShapeAppearance
{
	public ShapeAppearance()
	{
		this.SetIsBold(false);
		this.SetForeground(new SolidColorBrush(Colors.Black));
		this.SetBackground(new SolidColorBrush(Colors.White));
		this.SetFontSize(11.0);
		this.SetFontFamily("Times New Roman");
	}

	public bool GetIsBold()
	{
		return this.isBold;
	}

	public void SetIsBold(bool value)
	{
		this.isBold = value;
	}

	public Brush GetForeground()
	{
		return this.foreground;
	}

	public void SetForeground(Brush value)
	{
		this.foreground = value;
	}

	public Brush GetBackground()
	{
		return this.background;
	}

	public void SetBackground(Brush value)
	{
		this.background = value;
	}

	public double GetFontSize()
	{
		return this.fontSize;
	}

	public void SetFontSize(double value)
	{
		this.fontSize = value;
	}

	public string GetFontFamily()
	{
		return this.fontFamily;
	}

	public void SetFontFamily(string value)
	{
		this.fontFamily = value;
	}

	private bool isBold;

	private Brush foreground;

	private Brush background;

	private double fontSize;

	private string fontFamily;
}
