using System;

/// <summary>
/// Holds a string value.
/// </summary>
internal sealed class StringValue : VariantBase
{
    private string text;

    public StringValue()
    {
    }

    public string Text()
    {
        return text;
    }

    public void SetText(string value)
    {
        text = value;
    }

    public override object GetBoxedValue()
    {
        return Text();
    }

    public override void SetValue2(object value)
    {
        SetText((string) value);
    }

    public override int GetTypeCode()
    {
        return 8;
    }

    /// <summary>
    /// Copies the value of another <see cref="VariantBase" /> into this instance.
    /// </summary>
    /// <param name="sender">The source value.</param>
    /// <returns>This instance.</returns>
    public override VariantBase Assign(VariantBase sender)
    {
        SetIndex(sender.GetIndex());
        switch (sender.GetTypeCode())
        {
            case 8:
                SetText(((StringValue) sender).Text());
                break;
            case 21:
                SetText((string) ((ObjectValueNode) sender).GetObject());
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return this;
    }

    /// <summary>
    /// Creates a new object that is a clone of the current instance.
    /// </summary>
    /// <returns>
    /// A copy of this instance.
    /// </returns>
    public override VariantBase Clone()
    {
        StringValue result = new StringValue();
        result.SetText(text);
        result.SetIndex(GetIndex());
        return result;
    }
}
