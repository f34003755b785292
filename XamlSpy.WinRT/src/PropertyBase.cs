/*
 * Base of the property providers: lists an object's members as PropertyValues and reads, sets,
 * clears or removes one member by name. A member that holds an object is reported as an ObjectInfo
 * whose id extends the parent's property path with "\" and the member name; UIService walks such
 * paths back through GetValue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FirstFloor.XamlSpy;
using Windows.UI.Xaml;

internal abstract class PropertyBase
{
	public abstract IEnumerable<PropertyValue> GetPropertyValues(ObjectIdentifier id, object target, bool includeAttached);

	public abstract object GetValue(object target, string name);

	/// <summary>
	/// The name of the target's content property; null when it has none.
	/// </summary>
	public virtual string GetDefaultPropertyName(object target)
	{
		return null;
	}

	public virtual void SetValue(object target, string name, string value)
	{
		throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Setting '{0}' is not supported.", name));
	}

	public virtual void ClearValue(object target, string name)
	{
		throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Clearing '{0}' is not supported.", name));
	}

	public virtual void RemoveMember(object target, string name)
	{
		throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Removing '{0}' is not supported.", name));
	}

	/// <summary>
	/// Converts text to a value of the given type. The unset marker, and an empty text for a
	/// Nullable type, give null; object-typed targets take the text unchanged.
	/// </summary>
	public static object ParseValue(XamlTypeInfo type, string value)
	{
		bool isNullable = Nullable.GetUnderlyingType(type.AsType()) != null;
		if (value == StringTable.Get(1248514551) || isNullable && string.IsNullOrEmpty(value))
			return null;

		var runtimeType = type.GetRuntimeType();
		if (runtimeType == typeof(object))
			return value;

		IStandardValuesProvider converter;
		if (!ConverterRegistry.TryGetConverter(runtimeType, out converter))
			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Supplied value type '{0}' is not supported.", type.GetFullName()));
		return converter.ConvertFromString(value);
	}

	/// <summary>
	/// Returns false for null values, and for convertible values equal to the default unless
	/// includeAll is set; other objects always give a value: their text, or an ObjectInfo.
	/// </summary>
	public static bool TryCreatePropertyValue(ObjectIdentifier id, string name, object value, string defaultValue, bool includeAll, out PropertyValue result)
	{
		result = null;
		if (value == null)
			return false;

		string text;
		if (ValueSerializer.TryGetValueString(value, out text))
		{
			if (!includeAll && text == defaultValue)
				return false;
			result = new PropertyValue { PropertyName = name, Value = text };
			return true;
		}

		// Elements are described like tree nodes; any other object by its type only.
		var element = value as UIElement;
		ObjectInfo info;
		if (element != null)
		{
			info = XamlSpyInfoExtensions.ToObjectInfo(element);
			info.Id = ExtendIdentifier(id, name);
		}
		else
		{
			info = CreateObjectInfo(value.GetType(), id, name);
		}
		result = new PropertyValue { PropertyName = name, Value = info };
		return true;
	}

	public static ObjectInfo CreateObjectInfo(Type type, ObjectIdentifier id, string name)
	{
		return new ObjectInfo
		{
			Id = ExtendIdentifier(id, name),
			TypeId = XamlTypeInfo.FromType(type).GetTypeId(),
			TypeName = TypeHelper.GetTypeName(type)
		};
	}

	/// <summary>
	/// Path "A" and name "B" give "A\B"; an empty path gives "B".
	/// </summary>
	public static ObjectIdentifier ExtendIdentifier(ObjectIdentifier id, string name)
	{
		var path = string.IsNullOrEmpty(id.PropertyPath) ? name : id.PropertyPath + "\\" + name;
		return new ObjectIdentifier { DependencyId = id.DependencyId, PropertyPath = path };
	}

	/// <summary>
	/// A key or index as a member name: "Key" gives "[Key]".
	/// </summary>
	public static string FormatKey(string key)
	{
		return string.Format(CultureInfo.InvariantCulture, "[{0}]", key);
	}

	/// <summary>
	/// Reverses FormatKey: needs a leading '[' and a trailing ']'.
	/// </summary>
	public static bool TryGetPropertyName(string name, out string propertyName)
	{
		if (name == null)
			throw new ArgumentNullException("name");
		if (name.Length > 1 && name[0] == '[' && name[name.Length - 1] == ']')
		{
			propertyName = name.Substring(1, name.Length - 2);
			return true;
		}
		propertyName = null;
		return false;
	}

	/// <summary>
	/// Reads a bracketed index such as "[3]".
	/// </summary>
	public static int ParseIndex(string name)
	{
		string content;
		int index;
		if (!TryGetPropertyName(name, out content) || !int.TryParse(content, NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not an index.", name));
		return index;
	}
}
