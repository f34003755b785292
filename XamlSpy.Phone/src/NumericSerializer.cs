/*
 * Base for number converters: text is read and written with the invariant number format, and,
 * where the subclass allows it, "0x..." text is read as hexadecimal. Subclasses supply the parsing
 * and formatting of their number type under either pair of names.
 */
using System;
using System.Globalization;

internal abstract class NumericSerializer<T> : ReflectionAccessor<T>
{
    private readonly bool allowsHex;

    protected NumericSerializer(bool allowsHex)
    {
        this.allowsHex = allowsHex;
    }

    protected virtual T ParseWithBase(string s, int nbase)
    {
        return this.ParseWithRadix(s, nbase);
    }

    protected virtual T ParseWithRadix(string s, int radix)
    {
        throw new NotSupportedException();
    }

    protected virtual T ParseValue(string s, NumberFormatInfo formatInfo)
    {
        return this.ParseWithFormat(s, formatInfo);
    }

    protected virtual T ParseWithFormat(string s, NumberFormatInfo formatInfo)
    {
        throw new NotSupportedException();
    }

    protected abstract string FormatValue(T value, NumberFormatInfo formatInfo);

    public override T ParseValue(string text)
    {
        text = text.Trim();
        if (this.allowsHex && text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
        {
            return this.ParseWithBase(text.Substring(2), 16);
        }
        return this.ParseValue(text, NumberFormatInfo.InvariantInfo);
    }

    public override string FormatValue(T value)
    {
        return this.FormatValue(value, NumberFormatInfo.InvariantInfo);
    }
}
