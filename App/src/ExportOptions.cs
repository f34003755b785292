/// <summary>
/// Holds a name, flags, parameter states and a start and end position.
/// </summary>
internal sealed class ExportOptions : TypeCodeBase
{
    private string name;

    private bool isEnabled;
    private bool isVisible;
    /// <summary>
    /// SetItems keeps the caller's array reference, and Items returns that same array.
    /// </summary>
    private ParameterState[] items;
    /// <summary>
    /// start and end stay -1 until SetStart or SetEnd gives them a value.
    /// </summary>
    private int start = -1;
    private int end = -1;

    public ExportOptions()
    {
    }

    public string Name()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    public bool IsEnabled()
    {
        return isEnabled;
    }

    public void SetEnabled(bool value)
    {
        isEnabled = value;
    }

    public bool IsVisible()
    {
        return isVisible;
    }

    public void SetVisible(bool value)
    {
        isVisible = value;
    }

    public ParameterState[] Items()
    {
        return items;
    }

    public void SetItems(ParameterState[] value)
    {
        items = value;
    }

    public int Start()
    {
        return start;
    }

    public void SetStart(int value)
    {
        start = value;
    }

    public int End()
    {
        return end;
    }

    public void SetEnd(int value)
    {
        end = value;
    }

    public override byte GetKindCode()
    {
        // The kind code is the fixed value 0, whatever the instance's fields hold.
        return 0;
    }
}
