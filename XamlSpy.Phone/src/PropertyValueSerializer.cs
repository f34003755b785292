/*
 * Base for serializers that turn an object's properties into PropertyValue records and apply text
 * back to them. Subclasses implement GetPropertyValues and SetPropertyValue. The text hooks
 * default to null or NotSupportedException, and GetName, SetProperty and ClearProperty forward to
 * them. Static helpers build a property's value, extend identifiers, convert text through
 * ConverterLookup, and format or parse bracketed keys and indexes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using FirstFloor.XamlSpy;

internal abstract class PropertyValueSerializer : SerializerBase
{
    public abstract IEnumerable<PropertyValue> GetPropertyValues(ObjectIdentifier identifier, object obj, bool includeExtra);
    public abstract void SetPropertyValue(object target, string name, string value);

    protected PropertyValueSerializer()
    {
    }

    public virtual string GetPropertyText(object o)
    {
        return null;
    }

    public virtual void SetPropertyText(object o, string value)
    {
        throw new NotSupportedException();
    }

    public virtual void ApplyPropertyValue(object o, string name)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Forwards to GetPropertyText, so the result is null unless a subclass overrides that hook.
    /// </summary>
    public string GetName(object obj)
    {
        return GetPropertyText(obj);
    }

    public void SetProperty(object obj, string propertyName, string value)
    {
        SetPropertyValue(obj, propertyName, value);
    }

    /// <summary>
    /// Clears the named property, through ApplyPropertyValue.
    /// </summary>
    public void ClearProperty(object obj, string propertyName)
    {
        ApplyPropertyValue(obj, propertyName);
    }

    /// <summary>
    /// A null object gives false with a null result. A convertible value is reported as text only
    /// when includeAll is set or the text differs from defaultValue; otherwise the half-built
    /// result is discarded. A dependency object becomes an ObjectInfo with an extended identifier,
    /// or just its type name for a UI element in design mode. Anything else becomes an ObjectInfo
    /// describing its type.
    /// </summary>
    protected static bool TryCreatePropertyValue(ObjectIdentifier id, string name, object o, string defaultValue, bool includeAll, out PropertyValue result)
    {
        result = null;
        if (o == null)
            return false;

        result = new PropertyValue { PropertyName = name };
        string value;
        DependencyObject d;
        if (ConverterLookup.Convert(o, out value)) {
            if (includeAll || value != defaultValue) {
                result.Value = value;
                return true;
            }
            result = null;
            return false;
        }

        d = o as DependencyObject;
        if (d != null) {
            var ui = o as UIElement;
            if (ui != null && DependencyHelper.IsInDesignMode(ui)) {
                var type = XamlTypeInfo.GetTypeInfo(o.GetType());
                result.Value = type.GetTypeSafeName();
            }
            else {
                var info = ObjectInfoFactory.Create(d);
                info.Id = ExtendIdentifier(id, name);
                result.Value = info;
            }
            return true;
        }

        result.Value = CreateObjectInfo(o.GetType(), id, name);
        return true;
    }

    /// <summary>
    /// Copies the dependency id and appends the name to the path with '#': path "A" and name "B"
    /// give "A#B", while an empty path gives "B".
    /// </summary>
    protected static ObjectIdentifier ExtendIdentifier(ObjectIdentifier id, string name)
    {
        var nid = new ObjectIdentifier { DependencyId = id.DependencyId };
        if (string.IsNullOrEmpty(id.PropertyPath)) {
            nid.PropertyPath = name;
        }
        else {
            nid.PropertyPath = string.Format(CultureInfo.InvariantCulture, "{0}#{1}", id.PropertyPath, name);
        }
        return nid;
    }

    /// <summary>
    /// For promoted types and names starting with "System." or "Microsoft.", the name is replaced
    /// by TypeNameFormatter's unique name for the CLR type.
    /// </summary>
    protected static ObjectInfo CreateObjectInfo(Type clrType, ObjectIdentifier id, string name)
    {
        var type = XamlTypeInfo.GetTypeInfo(clrType);
        string typeName = type.GetTypeSafeName();
        if (type.IsPromoted() || typeName.StartsWith("System.") || typeName.StartsWith("Microsoft.")) {
            typeName = TypeNameFormatter.GetUniqueTypeName(type.GetClrType());
        }

        var item = new ObjectInfo {
            Id = ExtendIdentifier(id, name), 
            TypeId = type.GetTypeUniqueId(), 
            TypeName = typeName
        };
        return item;
    }

    /// <summary>
    /// A specific table string, or empty text for a nullable type, yields null. Nullable types
    /// convert to their underlying type and object keeps the raw text. A missing converter or
    /// failed conversion throws ArgumentException naming the value and the type.
    /// </summary>
    protected static object ConvertValue(XamlTypeInfo type, string text)
    {
        if (text == StringTable.Get(342505622) || type.IsNullableType() && string.IsNullOrEmpty(text))
            return null;

        object value;
        var t = type.GetClrType();
        if (type.IsNullableType()) {
            t = type.GetNullableValueType();
        }
        
        if (t == typeof(object))
            return text;

        ConverterBase converter;
        if (!ConverterLookup.Convert(t, out converter)) {
            throw new ArgumentException(
                string.Format(CultureInfo.InvariantCulture, "Supplied value type '{0}' is not supported.", type.GetTypeSafeName()));
        }

        if (!converter.TryConvertFromString(text, out value)) {
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Supplied value '{0}' cannot be converted to a '{1}'.", text, type.GetTypeSafeName()));
        }

        return value;
    }

    /// <summary>
    /// FormatKey and FormatIndex produce the same bracketed form, so "[3]" can come from either.
    /// </summary>
    protected static string FormatKey(string value)
    {
        return string.Format(CultureInfo.InvariantCulture, "[{0}]", value);
    }

    protected static string FormatIndex(int value)
    {
        return string.Format(CultureInfo.InvariantCulture, "[{0}]", value);
    }

    /// <summary>
    /// Null throws. "[]" unwraps to an empty string, and a lone "[" fails because its first and
    /// last characters are the same.
    /// </summary>
    protected static bool TryUnwrapBrackets(string value, out string content)
    {
        if (value == null)
            throw new ArgumentNullException("value");

        int length = value.Length;
        if (length > 0 && value[0] == '[' && value[length - 1] == ']') {
            content = value.Substring(1, length - 2);
            return true;
        }

        content = null;
        return false;
    }

    /// <summary>
    /// The content is parsed as an invariant integer with surrounding white space allowed, so "[ 3
    /// ]" gives 3. Unbracketed input gives -1, while bracketed non-numbers give 0 from
    /// int.TryParse.
    /// </summary>
    protected static bool TryParseBracketedIndex(string value, out int index)
    {
        string content;
        if (TryUnwrapBrackets(value, out content)) {
            return int.TryParse(content, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out index);
        }
        
        index = -1;
        return false;
    }
}
