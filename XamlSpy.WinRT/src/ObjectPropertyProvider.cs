using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using FirstFloor.XamlSpy;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media.Animation;

/// <summary>
/// Provides the properties of arbitrary objects.
/// </summary>
sealed partial class ObjectPropertyProvider : PropertyBase
{
	/// <summary>
	/// Built on first use by GetAllAttachedProperties and kept for the life of the provider; later
	/// changes to the exported types are not picked up.
	/// </summary>
	ClrProperty[] allAttachedProperties;

	/// <summary>
	/// Gets all known attached properties of the exported types.
	/// </summary>
	/// <returns>An array of all known attached properties.</returns>
	public ClrProperty[] GetAllAttachedProperties()
	{
		// Lazy fill with no locking; two threads arriving together may each build the list, and
		// the last assignment wins.
		if (allAttachedProperties == null)
		{
			var list = new List<ClrProperty>();
			// Properties of every exported type go into one flat list, so lookups by name return
			// the first match in export order.
			foreach (var type in GetExportedTypes())
				list.AddRange(TypeHelper.GetAttachedProperties(type));
			allAttachedProperties = list.ToArray();
		}
		return allAttachedProperties;
	}

	/// <summary>
	/// Gets the name of the content property of the specified object.
	/// </summary>
	public override string GetDefaultPropertyName(object target)
	{
		// Determine the content property of the object
		var content = XamlTypeInfo.FromType(target.GetType()).GetAllProperties().FirstOrDefault(p => p.IsContent());
		// Objects without a content property yield null rather than an exception.
		if (content != null)
			return content.GetName();
		return null;
	}

	/// <summary>
	/// Gets the value of the specified property.
	/// </summary>
	public override object GetValue(object target, string name)
	{
		// FindProperty throws ArgumentException for an unknown name, so this never returns a value
		// for a missing property.
		return FindProperty(target, name).GetValue(target);
	}

	/// <summary>
	/// Sets the value of the specified property.
	/// </summary>
	public override void SetValue(object target, string name, string value)
	{
		// Determine the property to set
		var p = FindProperty(target, name);
		IStandardValuesProvider converter;
		// Only the one special string from the table or a standard value of the property's
		// converter is parsed and set directly; every other text goes through the binder.
		if (value == StringTable.Get(1248514551) || (ConverterRegistry.TryGetConverter(p.GetPropertyType().GetRuntimeType(), out converter) && converter.GetStandardValues() != null && ((IEnumerable<string>)converter.GetStandardValues()).Contains(value)))
		{
			var parsed = PropertyBase.ParseValue(p.GetPropertyType(), value);
			p.SetValue(target, parsed);
		}
		else
		{
			// All other strings, including ones that do not parse, are handed to the binder as
			// text.
			PropertyBinder.SetProperty(target, name, value, true);
		}
	}

	/// <summary>
	/// Clears the local value of the specified property.
	/// </summary>
	public override void ClearValue(object target, string name)
	{
		// Determine the target of the operation
		var dependencyObject = target as DependencyObject;
		if (!(target is DependencyObject))
			throw new NotSupportedException(StringTable.Get(1248517868));

		// Both type checks run before the lookup, so a non-DependencyObject target fails with
		// NotSupportedException even when the name is unknown.
		var p = FindProperty(target, name);
		// Plain CLR properties have no dependency property and cannot have their local value
		// cleared.
		if (p.GetDependencyProperty() == null)
			throw new NotSupportedException(StringTable.Get(1248517851));

		// And clear the value
		dependencyObject.ClearValue(p.GetDependencyProperty());
	}
	
	/// <summary>
	/// Gets the property definition directly.
	/// </summary>
	/// <param name="target">The object to locate the property on.</param>
	/// <param name="name">The display name of the property.</param>
	/// <returns>A <see cref="ClrProperty"/> instance.</returns>
	public ClrProperty FindProperty(object target, string name)
	{
		// Check if the property is attached
		IEnumerable<ClrProperty> properties;
		// A name holding the marker string is treated as attached, so it is searched across all
		// exported types rather than only the target's own type.
		if (name.Contains(StringTable.Get(1248517662)))
			properties = GetAllAttachedProperties();
		else
			properties = TypeHelper.GetProperties(target.GetType(), true);

		// Locate the property
		var prop = properties.FirstOrDefault(p => p.GetName() == name);
		
		// If we could not locate the associated reflection property
		if (prop == null)
			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringTable.Get(1248517734), name));

		// Never null; a missing property ends in the exception above.
		return prop;
	}

	/// <summary>
	/// Lists the readable properties with their values and where each value comes from. Values
	/// equal to the default and not set locally are left out; includeAttached adds the well known
	/// attached properties of a UI element.
	/// </summary>
	public override IEnumerable<PropertyValue> GetPropertyValues(ObjectIdentifier id, object target, bool includeAttached)
	{
		IEnumerable<ClrProperty> properties = TypeHelper.GetProperties(target.GetType(), true);
		if (includeAttached && target is UIElement)
			properties = properties.Concat(GetWellKnownAttachedProperties());
		// A property found both on the type and among the attached ones is reported once.
		foreach (var property in properties.GroupBy(p => p.GetName()).Select(g => g.First()))
		{
			object value = null;
			try
			{
				value = property.GetValue(target);
			}
			catch (Exception)
			{
				// A getter that throws is not fatal: the value stays null.
			}
			object localValue = null;
			var dependencyObject = target as DependencyObject;
			var dp = property.GetDependencyProperty();
			// Local values of Storyboard attached properties are read on Timelines only.
			if (dependencyObject != null && dp != null && !(property.IsAttached() && property.GetOwnerType().AsType() == typeof(Storyboard) && !(dependencyObject is Timeline)))
			{
				try
				{
					localValue = dependencyObject.ReadLocalValue(dp);
				}
				catch (Exception)
				{
					// No local value can be read: the source stays unknown.
				}
			}
			bool hasLocalValue = localValue != null && localValue != DependencyProperty.UnsetValue;
			PropertyValue result;
			if (!PropertyBase.TryCreatePropertyValue(id, property.GetName(), value, property.GetDefaultValueString(), hasLocalValue, out result))
				continue;
			if (dp != null)
			{
				var expression = localValue as BindingExpression;
				if (expression != null)
				{
					result.Source = PropertyValueSource.LocalBinding;
					result.SourceDescription = new BindingDescriber().ConvertTo(expression.ParentBinding);
				}
				else if (localValue == DependencyProperty.UnsetValue)
				{
					if (value != null && property.HasDefaultValue() && !value.Equals(property.GetDefaultValue()))
						result.Source = PropertyValueSource.Inherited;
				}
				else if (localValue != null)
				{
					result.Source = PropertyValueSource.Local;
				}
			}
			yield return result;
		}
	}

	/// <summary>
	/// The attached properties of the types whose attached properties are useful on any element.
	/// </summary>
	public ClrProperty[] GetWellKnownAttachedProperties()
	{
		var types = new[] { typeof(AutomationProperties), typeof(Canvas), typeof(Grid), typeof(ToolTipService), typeof(Typography) };
		return types.SelectMany(TypeHelper.GetAttachedProperties).ToArray();
	}

	/// <summary>
	/// The dependency object types of the XAML framework and of the application.
	/// </summary>
	IEnumerable<Type> GetExportedTypes()
	{
		var assemblies = new List<Assembly> { typeof(DependencyObject).GetTypeInfo().Assembly };
		if (Application.Current != null && !assemblies.Contains(Application.Current.GetType().GetTypeInfo().Assembly))
			assemblies.Add(Application.Current.GetType().GetTypeInfo().Assembly);
		return assemblies.SelectMany(a => a.ExportedTypes).Where(t => t.GetTypeInfo().IsSubclassOf(typeof(DependencyObject)));
	}
}
