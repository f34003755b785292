/*
 * Describes a resource collection as name/value entries: a reference to its merged dictionaries
 * when there are any, then one entry for each key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using FirstFloor.XamlSpy;

internal sealed partial class ResourceInspector : PropertyValueSerializer
{
	public IEnumerable<PropertyValue> GetPropertyValues(object value, ObjectIdentifier identifier)
	{
		var resources = this.GetResources(value);
		var dictionary = resources as ResourceDictionary;
		if (dictionary != null && dictionary.MergedDictionaries.Count > 0)
		{
			yield return new PropertyValue
			{
				PropertyName = StringTable.Get(342505472),
				Value = CreateObjectInfo(dictionary.MergedDictionaries.GetType(), identifier, StringTable.Get(342505472))
			};
		}
		var count = 0;
		foreach (DictionaryEntry entry in resources)
		{
			var key = FormatKey(entry.Key.ToString());
			PropertyValue propertyValue;
			if (TryCreatePropertyValue(identifier, key, entry.Value, null, false, out propertyValue))
			{
				yield return propertyValue;
			}
			// Every entry counts, even one that yields nothing, so at most 101 entries are
			// examined; with 150 resources the loop stops after the 101st.
			count++;
			if (count == 101)
			{
				break;
			}
		}
	}
}
