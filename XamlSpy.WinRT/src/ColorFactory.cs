internal static class ColorFactory
{
	public static Windows.UI.Color CreateColor(byte a, byte r, byte g, byte b)
	{
		return Windows.UI.Color.FromArgb(a, r, g, b);
	}
	/// <summary>
	/// Splits a packed 0xAARRGGBB value; for example 0x80FF0000 gives alpha 128, red 255, green 0,
	/// blue 0.
	/// </summary>
	public static Windows.UI.Color CreateColorFromArgb(int argbValue)
	{
		byte alpha = (byte)(argbValue >> 24);
		byte red = (byte)(argbValue >> 16);
		byte green = (byte)(argbValue >> 8);
		byte blue = (byte)argbValue;
		return Windows.UI.Color.FromArgb(alpha, red, green, blue);
	}
	public static Windows.UI.Xaml.Media.SolidColorBrush CreateBrush(string color)
	{
		return (Windows.UI.Xaml.Media.SolidColorBrush)XamlLoader.LoadXaml(StringTable.Get(1248515582), new object[]
		{
			color
		});
	}
}
