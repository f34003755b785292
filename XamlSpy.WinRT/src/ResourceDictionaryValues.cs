/*
 * Turns a resource dictionary's entries into property values, each keyed by the entry's key
 * string. When merged dictionaries exist, it first yields one extra value describing that
 * collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using FirstFloor.XamlSpy;
using Windows.UI.Xaml;

internal sealed partial class ResourceDictionaryValues : PropertyBase
{
    public override IEnumerable<PropertyValue> GetPropertyValues(ObjectIdentifier id, object instance, bool includeAttached)
    {
        var values = GetResources(instance);
        var dictionary = instance as ResourceDictionary;
        if (dictionary != null && dictionary.MergedDictionaries.Count > 0)
        {
            yield return new PropertyValue
            {
                PropertyName = StringTable.Get(1248514329),
                Value = PropertyBase.CreateObjectInfo(dictionary.MergedDictionaries.GetType(), id, StringTable.Get(1248514329))
            };
        }

        var count = 0;
        // Entries are visited in dictionary order. An entry whose conversion fails is skipped but
        // still counted.
        foreach (DictionaryEntry entry in values)
        {
            var key = PropertyBase.FormatKey(entry.Key.ToString());
            PropertyValue value;
            if (PropertyBase.TryCreatePropertyValue(id, key, entry.Value, null, false, out value))
            {
                yield return value;
            }
            count++;
            // The count rises for every entry visited, so at most 101 entries are examined,
            // whether or not each was yielded.
            if (count == 101)
            {
                break;
            }
        }
    }

    /// <summary>
    /// The merged dictionaries by the name GetPropertyValues gives them, else the entry whose key
    /// is the bracketed name.
    /// </summary>
    public override object GetValue(object target, string name)
    {
        var dictionary = target as ResourceDictionary;
        if (dictionary != null && name == StringTable.Get(1248514329))
        {
            return dictionary.MergedDictionaries;
        }
        return GetResources(target)[GetKey(name)];
    }

    public override void RemoveMember(object target, string name)
    {
        var key = GetKey(name);
        var generic = target as IDictionary<object, object>;
        if (generic != null)
        {
            generic.Remove(key);
        }
        else
        {
            GetResources(target).Remove(key);
        }
    }

    private static string GetKey(string name)
    {
        string key;
        if (!PropertyBase.TryGetPropertyName(name, out key))
        {
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Bad key '{0}'.", name));
        }
        return key;
    }

    /// <summary>
    /// The entries as a non-generic dictionary, so they enumerate as DictionaryEntry; a WinRT
    /// resource dictionary is only a generic dictionary and is copied.
    /// </summary>
    private static IDictionary GetResources(object value)
    {
        var dictionary = value as IDictionary;
        if (dictionary != null)
        {
            return dictionary;
        }
        var generic = value as IDictionary<object, object>;
        if (generic == null)
        {
            throw new ArgumentException("Couldn't cast to IDictionary.");
        }
        return new Dictionary<object, object>(generic);
    }
}
