using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FirstFloor.XamlSpy;
using Windows.UI.Xaml;

/// <summary>
/// Resolves values of styles.
/// </summary>
sealed partial class StyleValueProvider : PropertyBase
{
	Windows.UI.Xaml.Style GetStyle(object value)
	{
		// Validate the variable's type
		var style = value as Windows.UI.Xaml.Style;
		// Throws for null as well as for any other type.
		if (value is Windows.UI.Xaml.Style == false)
			throw new ArgumentException("A Windows.UI.Xaml.Style instance was expected here!", "a");
		return style;
	}

	string GetStyleName(ResourceDictionary dictionary, Windows.UI.Xaml.Style style)
	{
		// Find the key of the reference value
		foreach (var kvp in dictionary)
		{
			// Matches by reference, so an equal but distinct Style is not found.
			if (kvp.Value == (object)style)
				return kvp.Key.ToString();
		}

		// Search the merged dictionaries
		foreach (var merged in dictionary.MergedDictionaries)
		{
			// Merged dictionaries are searched depth first, after the dictionary's own entries,
			// and the first match wins.
			var ret = GetStyleName(merged, style);
			if (ret != null)
				return ret;
		}
		// Null means the style is not a keyed resource reachable from the given dictionary.
		return null;
	}

	/// <summary>
	/// Gets the value associated with the specified key.
	/// </summary>
	public override object GetValue(object target, string name)
	{
		// Convert the specified value to a Style value and locate the value
		var style = this.GetStyle(target);
		// The fixed names (BasedOn, target type, resource key) are checked before setter lookup,
		// so these names never reach the setter search.
		if (name == StringTable.Get(1248516236))
			return style.BasedOn;
		else if (name == StringTable.Get(1248516242))
			return style.TargetType == null ? null : style.TargetType.FullName;
		else if (name == StringTable.Get(1248516323))
		{
			// Only application resources are searched, so styles kept in page or element resources
			// give null.
			return GetStyleName(Application.Current.Resources, style);
		}
		else
		{
			// Setter lookup needs TargetType; a style without one cannot resolve its setters.
			var source = XamlTypeInfo.FromType(style.TargetType);
			string propertyName;
			if (!PropertyBase.TryGetPropertyName(name, out propertyName))
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "A binding path must be specified for '{0}'.", name));
			// Locate the dependency property of the specified reference type
			var prop = source.GetAllProperties().Where(item => item.GetName() == propertyName)
				.Select(item => item.GetDependencyProperty()).FirstOrDefault();
			if (prop == null)
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "A property with the name '{0}' could not be located on the reference type.", name));

			// Locate the associated setter for the specified dependency property
			var setter = style.Setters.OfType<Windows.UI.Xaml.Setter>().Where(item => item.Property == prop).FirstOrDefault();
			if (setter == null)
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "A setter with the property name '{0}' could not be located on the current style.", name));
			// The raw setter value is returned without conversion.
			return setter.Value;
		}
	}

	/// <summary>
	/// Lists the base style, the target type's full name, the key in the application resources and
	/// one entry per setter, each only when the style has it.
	/// Setter entries are named by the bracketed property name that GetValue reads back.
	/// </summary>
	public override IEnumerable<PropertyValue> GetPropertyValues(ObjectIdentifier id, object target, bool includeAttached)
	{
		var style = this.GetStyle(target);
		if (style.BasedOn != null)
			yield return new PropertyValue { PropertyName = StringTable.Get(1248516236), Value = PropertyBase.CreateObjectInfo(typeof(Windows.UI.Xaml.Style), id, StringTable.Get(1248516236)) };
		if (style.TargetType != null)
			yield return new PropertyValue { PropertyName = StringTable.Get(1248516242), Value = style.TargetType.FullName };
		var key = GetStyleName(Application.Current.Resources, style);
		if (key != null)
			yield return new PropertyValue { PropertyName = StringTable.Get(1248516323), Value = key };
		if (style.TargetType == null)
			yield break;
		var properties = XamlTypeInfo.FromType(style.TargetType).GetAllProperties().ToArray();
		foreach (var setter in style.Setters.OfType<Windows.UI.Xaml.Setter>())
		{
			// Setters whose property the target type does not know give no entry.
			var name = properties.Where(p => p.GetDependencyProperty() != null && p.GetDependencyProperty() == setter.Property).Select(p => p.GetName()).FirstOrDefault();
			if (name == null)
				continue;
			name = PropertyBase.FormatKey(name);
			PropertyValue value;
			if (PropertyBase.TryCreatePropertyValue(id, name, setter.Value, null, false, out value))
				yield return value;
		}
	}

	/// <summary>
	/// Sets the value associated with the specified key.
	/// </summary>
	public override void SetValue(object target, string name, string value)
	{
		// Editing styles is not supported
		throw new NotSupportedException();
	}
}
