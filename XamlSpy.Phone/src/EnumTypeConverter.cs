/*
 * Converts between text and values of one enum type fixed at construction. Text is parsed by
 * member name without regard to case, and values are written as their names. The type's named
 * members are offered as the complete list of standard values.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

internal sealed partial class EnumTypeConverter : ReflectionAccessor<Enum> {
    /// <summary>
    /// Always an enum type, because the constructor throws for null or for any other type, so the
    /// methods below use it without further checks.
    /// </summary>
    private Type enumType;

    public EnumTypeConverter(Type type) {
        if (type == null) {
            throw new ArgumentNullException(StringTable.Get(342505935));
        }
        if (!type.IsEnum) {
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringTable.Get(342505944), new object[] { type }));
        }
        enumType = type;
    }

    public override Enum ParseValue(string value) {
        // Matching ignores case, so "red" and "Red" give the same member. A name that matches no
        // member makes Enum.Parse throw instead of returning a default.
        return (Enum)Enum.Parse(enumType, value, true);
    }

    public override string FormatValue(Enum value) {
        return value.ToString();
    }

    public override string[] GetEnumNames() {
        // Both delegates are built on the first call and stored in static fields, so later calls
        // reuse them. The literal-field filter drops the enum's instance value field, which leaves
        // one name per declared member.
        return enumType.GetFields()
            .Where(EnumDelegateCache.FilterPredicate ?? (EnumDelegateCache.FilterPredicate = new Func<FieldInfo, bool>(EnumDelegateCache.Instance.IsEnumValueField)))
            .Select(EnumDelegateCache.NameSelector ?? (EnumDelegateCache.NameSelector = new Func<FieldInfo, string>(EnumDelegateCache.Instance.GetFieldName)))
            .ToArray();
    }

    /// <summary>
    /// True because GetEnumNames lists every allowed name, so callers can offer a closed list of
    /// choices.
    /// </summary>
    public override bool HasStandardValues {
        get {
            return true;
        }
    }

    [Serializable]
    private sealed partial class EnumDelegateCache {
        public static Func<FieldInfo, bool> FilterPredicate;
        public static Func<FieldInfo, string> NameSelector;
        public static readonly EnumDelegateCache Instance = new EnumDelegateCache();
        public EnumDelegateCache() {
        }

        /// <summary>
        /// The named values of an enum are its literal fields; the instance field holding the
        /// value is not one.
        /// </summary>
        public bool IsEnumValueField(FieldInfo field) {
            return field.IsLiteral;
        }

        public string GetFieldName(FieldInfo field) {
            return field.Name;
        }
    }
}
