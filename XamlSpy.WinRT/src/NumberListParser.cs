/*
 * Parses and formats doubles with a supplied NumberFormatInfo; the invariant parsing path is
 * unsupported.
 */
using System;
using System.Globalization;

internal sealed class NumberListParser : NumberConverter<double>
{
    public NumberListParser() : base(false)
    {
    }

    protected override double ParseInvariant(string value, int numberBase)
    {
        throw new NotSupportedException();
    }

    protected override double ParseWithFormat(string value, NumberFormatInfo format)
    {
        // Sign, decimal point, exponent and surrounding spaces are accepted but group separators
        // are not, so "1e3" gives 1000 while "1,000" throws FormatException under an invariant
        // format.
        return double.Parse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowExponent, format);
    }

    protected override string FormatWithFormat(double value, NumberFormatInfo format)
    {
        return string.Format(format, "{0}", value);
    }
}
