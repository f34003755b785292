/*
 * Describes a style as name/value entries, produced lazily in a fixed order: a reference to its
 * base style, its target type's full name, its key in the application resources, then one entry
 * for each setter. Each entry is added only when the style has that part.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using FirstFloor.XamlSpy;

internal sealed partial class StyleInspector : PropertyValueSerializer
{
	public IEnumerable<PropertyValue> GetPropertyValues(object value, ObjectIdentifier identifier)
	{
		var style = this.GetStyle(value);
		if (style.BasedOn != null)
		{
			yield return new PropertyValue
			{
				PropertyName = StringTable.Get(342503583),
				Value = CreateObjectInfo(typeof(Style), identifier, StringTable.Get(342503583))
			};
		}
		if (style.TargetType != null)
		{
			yield return new PropertyValue
			{
				PropertyName = StringTable.Get(342503597),
				Value = style.TargetType.FullName
			};
		}
		// Only the application-level dictionary is searched, so a style defined anywhere else gets
		// no key entry.
		var key = this.FindResourceKey(Application.Current.Resources, style);
		if (key != null)
		{
			yield return new PropertyValue
			{
				PropertyName = StringTable.Get(342503612),
				Value = key
			};
		}
		var typeInfo = XamlTypeInfo.GetTypeInfo(style.TargetType);
		foreach (var setter in style.Setters.OfType<Setter>())
		{
			// The setter's dependency property is matched against the full property list of the
			// target type's info; setters with no matching property are skipped and yield no
			// entry.
			var name = typeInfo.EnumerateTypeProperties()
				.Where(property => property.GetDependencyProperty() == setter.Property)
				.Select(property => property.GetName())
				.FirstOrDefault();
			if (name == null)
			{
				continue;
			}
			name = string.Format(CultureInfo.InvariantCulture, StringTable.Get(342505464), name);
			PropertyValue propertyValue;
			if (TryCreatePropertyValue(identifier, name, setter.Value, null, false, out propertyValue))
			{
				yield return propertyValue;
			}
		}
	}
}
