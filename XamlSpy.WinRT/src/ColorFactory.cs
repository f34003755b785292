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
		byte b = (byte)(argbValue >> 24);
		byte b2 = (byte)(argbValue >> 16);
		byte b3 = (byte)(argbValue >> 8);
		byte b4 = (byte)argbValue;
		return Windows.UI.Color.FromArgb(b, b2, b3, b4);
	}
	public static Windows.UI.Xaml.Media.SolidColorBrush CreateBrush(string color)
	{
		return (Windows.UI.Xaml.Media.SolidColorBrush)XamlLoader.LoadXaml(StringTable.Get(1248515582), new object[]
		{
			color
		});
	}
}
