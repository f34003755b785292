/*
 * Finds the converter between a type's values and their text: the client's own converters for
 * Int16, Decimal, DateTime and enums, and the type's TypeConverter for strings, the other
 * primitives and value types such as Thickness or Color. Other objects have none.
 */
using System;
using System.ComponentModel;
using System.Globalization;

internal static class ConverterLookup {
    public static bool Convert(object value, out string text) {
        ConverterBase converter;
        text = null;
        return value != null && Convert(value.GetType(), out converter) && converter.TryConvertToString(value, out text);
    }

    public static bool Convert(Type type, out ConverterBase converter) {
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (type == typeof(short)) {
            converter = new Int16Converter();
        } else if (type == typeof(decimal)) {
            converter = new DecimalSerializer();
        } else if (type == typeof(DateTime)) {
            converter = new DateTimeConverter();
        } else if (type.IsEnum) {
            converter = new EnumTypeConverter(type);
        } else if (type == typeof(string) || type.IsValueType) {
            var typeConverter = TypeDescriptor.GetConverter(type);
            converter = typeConverter.CanConvertFrom(typeof(string)) && typeConverter.CanConvertTo(typeof(string)) ? new TypeConverterAccessor(type, typeConverter) : null;
        } else {
            converter = null;
        }
        return converter != null;
    }
}

/// <summary>
/// Converts values of one type to and from invariant text through its TypeConverter.
/// </summary>
internal sealed class TypeConverterAccessor : ReflectionAccessor<object> {
    private readonly TypeConverter converter;

    public TypeConverterAccessor(Type type, TypeConverter converter) {
        this.converter = converter;
    }

    public override object ParseValue(string text) {
        return converter.ConvertFromString(null, CultureInfo.InvariantCulture, text);
    }

    public override string FormatValue(object value) {
        return converter.ConvertToString(null, CultureInfo.InvariantCulture, value);
    }
}
