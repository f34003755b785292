/// <summary>
/// It holds a position and a size: signed X and Y for the origin, unsigned width and height, and
/// unsigned extent width and height. Each value is read and written through a pair of methods with
/// no checks.
/// </summary>
internal sealed class LayoutBounds
{
	private int x;
	private int y;
	private uint width;
	private uint height;
	private uint extentWidth;
	private uint extentHeight;

	public int X()
	{
		return x;
	}

	public void X(int value)
	{
		x = value;
	}

	public int Y()
	{
		return y;
	}

	public void Y(int value)
	{
		y = value;
	}

	public uint Width()
	{
		return width;
	}

	public void Width(uint value)
	{
		width = value;
	}

	public uint Height()
	{
		return height;
	}

	public void Height(uint value)
	{
		height = value;
	}

	public uint ExtentWidth()
	{
		return extentWidth;
	}

	public void ExtentWidth(uint value)
	{
		extentWidth = value;
	}

	public uint ExtentHeight()
	{
		return extentHeight;
	}

	public void ExtentHeight(uint value)
	{
		extentHeight = value;
	}
}
