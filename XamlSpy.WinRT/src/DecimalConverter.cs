using System;
using System.Globalization;

/// <summary>
/// Decimal value converter.
/// </summary>
internal sealed class DecimalConverter : NumberConverter<decimal> {

  /// <summary>
  /// Initializes a new instance of the <see cref="DecimalConverter"/> class.
  /// </summary>
  public DecimalConverter()
    : base(false) {
  }

  /// <summary>
  /// Parses the specified value in the given number base.
  /// </summary>
  /// <param name="value">The value.</param>
  /// <param name="numberBase">The number base.</param>
  /// <returns>The parsed value.</returns>
  protected override decimal ParseInvariant(string value, int numberBase) {
    // Base-specific parsing is not available for decimal. The false passed to the base constructor
    // fits this.
    throw new NotSupportedException();
  }

  /// <summary>
  /// Parses the specified value.
  /// </summary>
  /// <param name="value">The value.</param>
  /// <param name="format">The number format.</param>
  /// <returns>The parsed value.</returns>
  protected override decimal ParseWithFormat(string value, NumberFormatInfo format) {
    // The Float style accepts a sign, a decimal point and an exponent in the given format's
    // symbols.
    return decimal.Parse(value, NumberStyles.Float, format);
  }

  /// <summary>
  /// Formats the specified value.
  /// </summary>
  /// <param name="value">The value.</param>
  /// <param name="format">The number format.</param>
  /// <returns>The formatted value.</returns>
  protected override string FormatWithFormat(decimal value, NumberFormatInfo format) {
    return string.Format(format, StringDecoder.Decode(-1650833239), value);
  }
}
