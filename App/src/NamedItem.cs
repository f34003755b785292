/// <summary>
/// Holds a ParameterState, a label and an active flag through paired getter and setter methods, and
/// reports kind code 1 to its TypeCodeBase base.
/// </summary>
internal sealed class NamedItem : TypeCodeBase
{
    private ParameterState kind;

    private string label;

    private bool isActive;
    public NamedItem()
    {
    }

    public ParameterState Kind()
    {
        return this.kind;
    }

    public void Kind(ParameterState value)
    {
        this.kind = value;
    }

    public string Label()
    {
        return this.label;
    }

    public void Label(string value)
    {
        this.label = value;
    }

    public bool IsActive()
    {
        return this.isActive;
    }

    public void IsActive(bool value)
    {
        this.isActive = value;
    }

    public override byte GetKindCode()
    {
        return 1;
    }
}
