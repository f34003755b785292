using System;

/// <summary>
/// Base for values that hold no boxed value of their own.
/// </summary>
internal abstract class ValueBase : VariantBase
{
    protected ValueBase()
    {
    }

    public override object GetBoxedValue()
    {
        throw new InvalidOperationException();
    }

    public override void SetValue2(object value)
    {
        throw new InvalidOperationException();
    }

    public override bool IsIndirect()
    {
        return true;
    }
}
