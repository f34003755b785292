/*
 * Turns a resource dictionary's entries into property values, each keyed by the entry's key
 * string. When merged dictionaries exist, it first yields one extra value describing that
 * collection.
 */
using System.Collections;
using System.Collections.Generic;
using FirstFloor.XamlSpy;
using Windows.UI.Xaml;

internal sealed partial class ResourceDictionaryValues : PropertyBase
{
    public IEnumerable<PropertyValue> GetPropertyValues(object instance, bool includeAttached)
    {
        var values = a(instance);
        var dictionary = values as ResourceDictionary;
        if (dictionary != null && dictionary.MergedDictionaries.Count > 0)
        {
            yield return new PropertyValue
            {
                PropertyName = StringTable.a(1248514329),
                Value = PropertyBase.a(dictionary.MergedDictionaries.GetType(), includeAttached, StringTable.a(1248514329))
            };
        }

        var count = 0;
        // Entries are visited in dictionary order. An entry whose conversion fails is skipped but
        // still counted.
        foreach (DictionaryEntry entry in values)
        {
            var key = PropertyBase.a(entry.Key.ToString());
            PropertyValue value;
            if (PropertyBase.a(includeAttached, key, entry.Value, null, false, out value))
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
}
