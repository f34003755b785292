/*
 * Parses and formats decimal values for the generic numeric serializer, using the caller's
 * NumberFormatInfo in both directions; parsing with a base is rejected.
 */
using System;
using System.Globalization;

internal sealed class DecimalSerializer : NumericSerializer<decimal>
{
    public DecimalSerializer() : base(false) {
    }

    protected override decimal ParseWithBase(string s, int nbase)
    {
        throw new NotSupportedException();
    }

    protected override decimal ParseValue(string text, NumberFormatInfo formatInfo)
    {
        // The Float style accepts surrounding white space, a leading sign, a decimal point and an
        // exponent, but no thousands separators.
        return decimal.Parse(text, System.Globalization.NumberStyles.Float, formatInfo);
    }

    protected override string FormatValue(decimal value, NumberFormatInfo formatInfo)
    {
        return string.Format(formatInfo, StringTable.Get(342505689), new object[] { value });
    }
}
