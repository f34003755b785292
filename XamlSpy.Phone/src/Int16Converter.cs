/*
 * Parses and formats 16-bit integers for the shared numeric serializer. Radix text goes through
 * Convert.ToInt16 and other text goes through culture-aware short.Parse.
 */
using System;
using System.Globalization;

internal sealed class Int16Converter : NumericSerializer<short> {
    /// <summary>
    /// Int16 text may also be hexadecimal, written "0x...".
    /// </summary>
    public Int16Converter() : base(true) {
    }

    protected override short ParseWithRadix(string value, int radix) {
        // With radix 16, Convert.ToInt16 reads the bits as two's complement, so "FFFF" gives -1
        // instead of overflowing.
        return Convert.ToInt16(value, radix);
    }

    protected override short ParseWithFormat(string value, NumberFormatInfo format) {
        // NumberStyles.Integer allows surrounding whitespace and a leading sign, and values
        // outside -32768..32767 throw.
        return short.Parse(value, NumberStyles.Integer, format);
    }

    protected override string FormatValue(short value, NumberFormatInfo format) {
        return value.ToString(StringTable.Get(342506856), format);
    }
}
