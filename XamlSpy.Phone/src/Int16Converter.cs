using System;
using System.Globalization;

internal sealed class Int16Converter : NumericSerializer<short> {
    /// <summary>
    /// Passes true to the numeric base, whose meaning is defined there.
    /// </summary>
    public Int16Converter() : base(true) {
    }

    protected override short ParseWithRadix(string value, int radix) {
        // Convert.ToInt16 with radix 16 also parses two's-complement text, so "FFFF" gives -1.
        return Convert.ToInt16(value, radix);
    }

    protected override short ParseWithFormat(string value, NumberFormatInfo format) {
        return short.Parse(value, NumberStyles.Integer, format);
    }

    protected override string FormatValue(short value, NumberFormatInfo format) {
        return value.ToString(StringTable.Get(342506856), format);
    }
}
