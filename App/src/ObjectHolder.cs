/*
 * Wraps a reference to another variant. As a ValueBase it has no boxed value of its own. It can be
 * assigned only from another holder (type code 7), which copies that holder's index and inner
 * reference.
 */
using System;

/// <summary>
/// Holds another <see cref="VariantBase" />.
/// </summary>
internal sealed class ObjectHolder : ValueBase
{
    private VariantBase inner;

    public ObjectHolder()
    {
    }

    public VariantBase Inner()
    {
        return inner;
    }

    public void SetInner(VariantBase value)
    {
        inner = value;
    }

    public override int GetTypeCode()
    {
        return 7;
    }

    public override VariantBase Assign(VariantBase sender)
    {
        SetIndex(sender.GetIndex());
        int code = sender.GetTypeCode();
        if (code == 7)
        {
            SetInner(((ObjectHolder) sender).Inner());
        }
        else
        {
            throw new ArgumentOutOfRangeException();
        }

        return this;
    }

    public override VariantBase Clone()
    {
        ObjectHolder result = new ObjectHolder();
        // The clone shares the same inner variant instead of cloning it.
        result.SetInner(Inner());
        result.SetIndex(GetIndex());
        return result;
    }
}
