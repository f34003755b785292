/// <summary>
/// Holds a boolean value.
/// </summary>
internal sealed class BoolValue : VariantBase
{
    private bool value;

    public BoolValue()
    {
    }

    public bool GetValue()
    {
        return value;
    }
}
