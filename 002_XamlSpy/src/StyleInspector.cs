/*
 * Exposes a XAML Style to the property inspector as read-only values: the style it is based on,
 * the full name of its target type, and the key it is stored under in the application resources.
 * EnumerateProperties yields those three entries under fixed GUID-string names. ReadProperty
 * answers the same three by decoded names, and for any other name it returns the value of the
 * style's setter for the matching dependency property of the target type. Writing is not
 * supported, and GetStyle rejects any input that is not a Style.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FirstFloor.XamlSpy;
using Windows.UI.Xaml;

internal sealed class StyleInspector : PropertyProvider {
    public StyleInspector() {
    }
    private Windows.UI.Xaml.Style GetStyle(object element) {
        Windows.UI.Xaml.Style style = (element as Windows.UI.Xaml.Style);
        // A null or non-Style argument fails the is-check and throws ArgumentException.
        if ((element is Windows.UI.Xaml.Style) == false) {
            throw new global::System.ArgumentException(StringDecoder.Decode(-1650835090), StringDecoder.Decode(-1650835128));
        }
        return style;
    }
    /// <summary>
    /// Searches depth first: the dictionary's own entries, then each merged dictionary in order. It
    /// returns the key of the first entry whose value is this exact instance, or null when none
    /// matches.
    /// </summary>
    private string FindResourceKey(Windows.UI.Xaml.ResourceDictionary dictionary, Windows.UI.Xaml.Style style) {
        foreach (global::System.Collections.Generic.KeyValuePair<object, object> item in dictionary) {
            // The comparison is by reference, so a different Style with equal content does not
            // count as a match.
            if (object.ReferenceEquals(item.Value, style)) {
                return item.Key.ToString();
            }
        }
        foreach (Windows.UI.Xaml.ResourceDictionary child in dictionary.MergedDictionaries) {
            string name = this.FindResourceKey(child, style);
            if (name != null) {
                return name;
            }
        }
        return null;
    }
    public override global::System.Collections.Generic.IEnumerable<FirstFloor.XamlSpy.PropertyValue> EnumerateProperties(FirstFloor.XamlSpy.ObjectIdentifier identifier, object obj, bool assigned) {
        // This is an iterator, so GetStyle and its exception run on the first MoveNext rather than
        // when the method is called.
        Windows.UI.Xaml.Style style = this.GetStyle(obj);
        var features = PropertyFeatures.Referenced;
        yield return new FirstFloor.XamlSpy.PropertyValue { Name = new global::System.Guid("a427bc17" + ("-" + ("3e8f" + ("-" + ("4730" + ("-" + ("95f4" + ("-" + "1b5ad824c535")))))))).ToString(), Value = style.BasedOn, Features = features, Kind = FirstFloor.XamlSpy.ValueKind.Element, ValueInfo = identifier, };
        yield return new FirstFloor.XamlSpy.PropertyValue { Name = new global::System.Guid("db64cf60" + ("-" + ("82aa" + ("-" + ("4599" + ("-" + ("865b" + ("-" + "f575af39ed55")))))))).ToString(), Value = ((style.TargetType == null) ? (null) : (style.TargetType.FullName)), Features = features, Kind = FirstFloor.XamlSpy.ValueKind.Element, };
        var selfKey = FindResourceKey(Windows.UI.Xaml.Application.Current.Resources, style);
        // When the style has no resource key, the entry is still yielded, with a null value and no
        // features instead of Referenced.
        yield return new FirstFloor.XamlSpy.PropertyValue { Name = new global::System.Guid("9fb2c75f" + ("-" + ("fb5a" + ("-" + ("4f42" + ("-" + ("979c" + ("-" + "05fe8bfc0c64")))))))).ToString(), Value = selfKey, Features = selfKey == null ? PropertyFeatures.None : features, Kind = FirstFloor.XamlSpy.ValueKind.Style, ValueInfo = new StyleValueInfo { TargetType = style.TargetType, }, };
    }
    public override object ReadProperty(object obj, string name) {
        Windows.UI.Xaml.Style style = this.GetStyle(obj);
        if (name == StringDecoder.Decode(-1650835179)) {
            return style.BasedOn;
        }
        if (name == StringDecoder.Decode(-1650835189)) {
            return ((style.TargetType == null) ? (null) : (style.TargetType.FullName));
        }
        if (name == StringDecoder.Decode(-1650835078)) {
            return this.FindResourceKey(Windows.UI.Xaml.Application.Current.Resources, style);
        }
        PropertyIndex owner = PropertyIndex.Get(style.TargetType);
        string propertyName;
        if (!PropertyProvider.TryParsePropertyName(name, out propertyName)) {
            throw new global::System.ArgumentException(global::System.String.Format(global::System.Globalization.CultureInfo.InvariantCulture, StringDecoder.Decode(-1650835011), name));
        }
        // The dependency property comes from the first entry in the target type's property index
        // whose name equals the parsed name.
        var dependencyProperty = owner.GetProperties()
            .Where(d => d.GetPropertyName() == propertyName)
            .Select(d => d.GetDependencyProperty())
            .FirstOrDefault();
        if (dependencyProperty == null) {
            throw new global::System.ArgumentException(global::System.String.Format(global::System.Globalization.CultureInfo.InvariantCulture, StringDecoder.Decode(-1650835043), name));
        }
        // Entries that are not Setter are skipped, and the first setter bound to that exact
        // dependency property wins. An unparsable name, an unknown property and a missing setter
        // each throw their own ArgumentException.
        var setter = style.Setters.OfType<Windows.UI.Xaml.Setter>()
            .Where(s => s.Property == dependencyProperty)
            .FirstOrDefault();
        if (setter == null) {
            throw new global::System.ArgumentException(global::System.String.Format(global::System.Globalization.CultureInfo.InvariantCulture, StringDecoder.Decode(-1650834981), name));
        }
        return setter.Value;
    }
    public override void WriteProperty(object obj, string propertyName, string value) {
        throw new global::System.NotSupportedException();
    }
}
