/*
 * Reads, writes and clears properties of inspected objects by name, finding each property through
 * PropertyCollector. Most lookups search only the component's own type. Names containing "/@"
 * instead search a cached list gathered once from every type, in the assemblies from
 * GetAssemblies, that subclasses DependencyObject or is Setter-related. Writes go straight through
 * PropertyProvider.ConvertValue only for a fixed set of values, and through XmlPropertyApplier
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Windows.UI.Xaml;

internal sealed partial class PropertyValueProvider : PropertyProvider
{
	public PropertyValueProvider()
	{
	}

	/// <summary>
	/// The list is filled on the first call and is never refreshed afterwards.
	/// </summary>
	public ReflectedProperty[] GetAllProperties()
	{
		if (this.allProperties == null)
		{
			List<ReflectedProperty> list = new List<ReflectedProperty>();
			foreach (Type type in this.GetCandidateTypes())
			{
				list.AddRange(PropertyCollector.GetProperties(type));
			}
			this.allProperties = list.ToArray();
		}
		return this.allProperties;
	}

	public override string GetContentPropertyName(object component)
	{
		// The content property is the first property of the component's type for which
		// IsContent is true; returns null when none is.
		ReflectedProperty property = Enumerable.FirstOrDefault<ReflectedProperty>(PropertyIndex.Get(component.GetType()).GetProperties(), (ReflectedProperty p) => p.IsContent());
		string result;
		if (property == null)
		{
			result = null;
		}
		else
		{
			result = property.GetPropertyName();
		}
		return result;
	}

	public override object GetPropertyValue(object component, string propertyName)
	{
		return this.FindProperty(component, propertyName).GetValue(component);
	}

	/// <summary>
	/// The literal "{DependencyProperty.UnsetValue}" and any standard value listed by the
	/// descriptor of the property's type are converted and set directly. Anything else, including a
	/// type with no descriptor, goes to XmlPropertyApplier.
	/// </summary>
	public override void SetPropertyValue(object component, string propertyName, string value)
	{
		ReflectedProperty property = this.FindProperty(component, propertyName);
		ValueDescriptor descriptor;
		if (value == "{DependencyProperty.UnsetValue}" || ((PropertyResolver.TryGetDescriptor(property.GetValueType().GetClrType(), out descriptor) && descriptor.GetStandardValues() != null) && Enumerable.Contains<string>(descriptor.GetStandardValues(), value)))
		{
			object obj = PropertyProvider.ConvertValue(property.GetValueType(), value);
			property.SetValue(component, obj);
		}
		else
		{
			XmlPropertyApplier.SetPropertyValue(component, propertyName, value, true);
		}
	}

	/// <summary>
	/// Throws NotSupportedException for a component that is not a DependencyObject, and for a
	/// property found without a DependencyProperty, since ClearValue needs one.
	/// </summary>
	public override void ClearPropertyValue(object component, string propertyName)
	{
		DependencyObject dependencyObject = component as DependencyObject;
		if (dependencyObject == null)
		{
			throw new NotSupportedException("Clearing properties is supported only on dependency objects.");
		}
		ReflectedProperty property = this.FindProperty(component, propertyName);
		if (property.GetDependencyProperty() == null)
		{
			throw new NotSupportedException("Clearing attached properties is not supported.");
		}
		dependencyObject.ClearValue(property.GetDependencyProperty());
	}

	/// <summary>
	/// The first property whose name matches exactly wins; no match throws an ArgumentException
	/// naming the property.
	/// </summary>
	public ReflectedProperty FindProperty(object component, string propertyName)
	{
		IEnumerable<ReflectedProperty> enumerable = (propertyName.Contains("/@") ? this.GetAllProperties() : PropertyCollector.GetProperties(component.GetType(), true));
		ReflectedProperty property = Enumerable.FirstOrDefault<ReflectedProperty>(enumerable, (ReflectedProperty p) => p.GetPropertyName() == propertyName);
		if (property == null)
		{
			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Property '{0}' not found!", new object[]
			{
				propertyName
			}));
		}
		return property;
	}

	/// <summary>
	/// Yields lazily, one matching type at a time, in assembly order and then type order.
	/// </summary>
	private IEnumerable<Type> GetCandidateTypes()
	{
		foreach (Assembly assembly in this.GetAssemblies())
		{
			foreach (Type type in assembly.GetTypes())
			{
				if (type.IsSubclassOf(typeof(DependencyObject)) || PropertyCollector.IsAssignable(type, typeof(Setter)))
				{
					yield return type;
				}
			}
		}
	}

	private ReflectedProperty[] allProperties;
}
