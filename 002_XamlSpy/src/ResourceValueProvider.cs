/*
 * Reads entries of a ResourceDictionary or other IDictionary by name for the property provider;
 * writing is rejected.
 */
using System;
using System.Collections;
using System.Globalization;
using Windows.UI.Xaml;

internal sealed class ResourceValueProvider : PropertyProvider
{
    public ResourceValueProvider()
    {
    }

    public override object GetResourceValue(object value, string name)
    {
        IDictionary dictionary = this.CastToDictionary(value);

        // Only a real ResourceDictionary answers this name with its merged list; other
        // dictionaries treat it as an ordinary key.
        if (name == "MergedDictionaries")
        {
            if (dictionary is ResourceDictionary)
            {
                return ((ResourceDictionary)dictionary).MergedDictionaries;
            }
        }

        string key;
        // A name that PropertyProvider.a rejects raises ArgumentException; an accepted key goes to
        // the dictionary indexer.
        if (!PropertyProvider.a(name, out key))
        {
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Bad key '{0}'.", name));
        }

        return dictionary[key];
    }

    public override void SetResourceValue(object value, string name, string newValue)
    {
        throw new NotSupportedException("Cannot set ResourceDictionary value - not supported at present.");
    }
    
    private IDictionary CastToDictionary(object value)
    {
        var d = value as IDictionary;
        // Null also fails this test, so a null value raises ArgumentException here.
        if (!(value is IDictionary))
        {
            throw new ArgumentException("Couldn't cast to IDictionary.");
        }
        return d;
    }
}
