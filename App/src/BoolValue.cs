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

    public override void SetValue2(object value)
    {
        this.value = (bool)value;
    }

    public override VariantBase Assign(VariantBase other)
    {
        SetValueType(other.GetValueType());
        // The cast accepts only another BoolValue; any other variant throws InvalidCastException.
        value = ((BoolValue)other).value;
        return this;
    }

    public override VariantBase Clone()
    {
        var copy = new BoolValue();
        copy.value = value;
        copy.SetValueType(GetValueType());
        return copy;
    }

    public override object GetBoxedValue()
    {
        return value;
    }

    public override int GetTypeCode()
    {
        // IntValue.Assign matches on code 23 to read a BoolValue.
        return 23;
    }
}
