/*
 * What the item, resource and style inspectors read from an object, and how they change an entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.XamlSpy;

internal sealed partial class ItemPropertyProvider {
    /// <summary>
    /// An items control's items, or the collection itself.
    /// </summary>
    private IEnumerable GetItems(object obj) {
        var itemsControl = obj as ItemsControl;
        return itemsControl != null ? itemsControl.Items : (IEnumerable)obj;
    }

    /// <summary>
    /// Replaces the item "[index]" by the text converted to the type of the item there.
    /// </summary>
    public override void SetPropertyValue(object target, string name, string value) {
        int index;
        var list = GetItems(target) as IList;
        if (list == null || !TryParseBracketedIndex(name, out index) || index < 0 || index >= list.Count) {
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Item '{0}' not found.", name));
        }
        object item = list[index];
        list[index] = ConvertValue(XamlTypeInfo.GetTypeInfo(item == null ? typeof(string) : item.GetType()), value);
    }
}

internal sealed partial class ResourceInspector {
    public override IEnumerable<PropertyValue> GetPropertyValues(ObjectIdentifier identifier, object obj, bool includeExtra) {
        return GetPropertyValues(obj, identifier);
    }

    /// <summary>
    /// A dictionary itself, or the resources of an element or of the application.
    /// </summary>
    private ResourceDictionary GetResources(object obj) {
        var element = obj as FrameworkElement;
        var application = obj as Application;
        return element != null ? element.Resources : application != null ? application.Resources : (ResourceDictionary)obj;
    }

    /// <summary>
    /// Replaces the resource "[key]" by the text converted to the type of the resource there.
    /// </summary>
    public override void SetPropertyValue(object target, string name, string value) {
        string key;
        var resources = GetResources(target);
        var entry = TryUnwrapBrackets(name, out key) ? resources.Keys.Cast<object>().FirstOrDefault(k => k.ToString() == key) : null;
        if (entry == null) {
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Resource '{0}' not found.", name));
        }
        object resource = resources[entry];
        resources[entry] = ConvertValue(XamlTypeInfo.GetTypeInfo(resource == null ? typeof(string) : resource.GetType()), value);
    }
}

internal sealed partial class StyleInspector {
    public override IEnumerable<PropertyValue> GetPropertyValues(ObjectIdentifier identifier, object obj, bool includeExtra) {
        return GetPropertyValues(obj, identifier);
    }

    /// <summary>
    /// A style itself, or an element's style.
    /// </summary>
    private Style GetStyle(object obj) {
        var element = obj as FrameworkElement;
        return element != null ? element.Style : (Style)obj;
    }

    /// <summary>
    /// The key of the style in the dictionary or its merged dictionaries, or null.
    /// </summary>
    private string FindResourceKey(ResourceDictionary resources, Style style) {
        foreach (DictionaryEntry entry in resources) {
            if (entry.Value == style) {
                return entry.Key.ToString();
            }
        }
        return resources.MergedDictionaries.Select(merged => FindResourceKey(merged, style)).FirstOrDefault(key => key != null);
    }

    /// <summary>
    /// A style is sealed once in use, so its setters keep their values.
    /// </summary>
    public override void SetPropertyValue(object target, string name, string value) {
        throw new NotSupportedException("The setters of a style in use can't be changed.");
    }
}
