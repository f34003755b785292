/// <summary>
/// Contract for two-way string conversion through Try methods that report success.
/// </summary>
internal interface ConverterBase {
    bool IsValid();
    bool CanConvert();
    bool TryConvertToString(object value, out string text);
    bool TryConvertFromString(string text, out object value);
}
