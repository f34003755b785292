/*
 * Turns an object's readable properties into PropertyValue entries for the inspection tool, and
 * for each dependency property tells where its value comes from. It starts from the type's
 * property descriptors and adds extra properties for UI elements when asked. For each property it
 * reads the current value and the local value, then classifies the source as a local binding, a
 * local value or an inherited one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using FirstFloor.XamlSpy;

/// <summary>
/// Collects the property values of an object.
/// </summary>
internal sealed class PropertyValueCollector : PropertyValueSerializer {
    /// <summary>
    /// Gets all types with useful attached properties.
    /// </summary>
    /// <returns>Sequence of types.</returns>
    internal static IEnumerable<Type> GetAttachedPropertyParentTypes() {
        yield return typeof(AutomationProperties);
        yield return typeof(Canvas);
        yield return typeof(Grid);
        yield return typeof(ToolTipService);
        yield return typeof(Typography);
    }

    public override IEnumerable<PropertyValue> GetPropertyValues(ObjectIdentifier identifier, object obj, bool includeExtra) {
        IEnumerable<PropertyDescriptorInfo> properties = TypeNameFormatter.GetProperties(obj.GetType(), true);
        if(includeExtra && obj is UIElement) {
            properties = properties.Concat(ExtraPropertySource.GetProperties());
        }
        // Drops entries that PropertyNameComparer treats as equal, so a property found in both
        // the type's list and the extra list is reported once.
        properties = properties.Distinct(new PropertyNameComparer());
        foreach(PropertyDescriptorInfo property in properties) {
            if(property.IsIgnored() || !property.CanRead(obj)) {
                continue;
            }
            object value = null;
            try {
                // A getter that throws is not fatal: value stays null and the property is still
                // reported.
                value = property.GetValue(obj);
            } catch(Exception) {
            }
            object localValue = null;
            DependencyObject dependencyObject = obj as DependencyObject;
            if(dependencyObject != null && property.GetDependencyProperty() != null && !property.IsVirtual()) {
                // Local values of Storyboard attached properties are not read on objects that are
                // not Timelines. localValue then stays null, so no source is assigned below.
                bool skip = property.IsAttached()
                    && property.GetOwner().GetClrType() == typeof(Storyboard)
                    && !(dependencyObject is Timeline);
                if(!skip) {
                    try {
                        localValue = dependencyObject.ReadLocalValue(property.GetDependencyProperty());
                    } catch(Exception) {
                    }
                }
            }
            bool hasLocalValue = localValue != null && localValue != DependencyProperty.UnsetValue;
            PropertyValue result;
            string defaultText;
            ConverterLookup.Convert(property.GetDefaultValue(), out defaultText);
            // Properties that TryCreatePropertyValue refuses are left out entirely.
            if(!TryCreatePropertyValue(identifier, property.GetName(), value, defaultText, hasLocalValue, out result)) {
                continue;
            }
            if(property.GetDependencyProperty() != null) {
                if(localValue is BindingExpression) {
                    result.Source = PropertyValueSource.LocalBinding;
                    BindingExpression expression = (BindingExpression)localValue;
                    BindingDescriber describer = new BindingDescriber();
                    result.SourceDescription = describer.FormatValue(expression.ParentBinding);
                } else if(localValue == DependencyProperty.UnsetValue) {
                    if(value != null && property.GetDefaultValue() != null && !value.Equals(property.GetDefaultValue())) {
                        result.Source = PropertyValueSource.Inherited;
                    }
                } else if(localValue != null) {
                    result.Source = PropertyValueSource.Local;
                }
            }
            yield return result;
        }
    }

    /// <summary>
    /// Sets a property, found by name among the object's own and the extra attached properties,
    /// to the value converted from text.
    /// </summary>
    public override void SetPropertyValue(object target, string name, string value) {
        PropertyDescriptorInfo property = FindProperty(target, name);
        property.SetValue(target, ConvertValue(XamlTypeInfo.GetTypeInfo(property.GetPropertyType()), value));
    }

    /// <summary>
    /// Clears the local value of the named dependency property.
    /// </summary>
    public override void ApplyPropertyValue(object o, string name) {
        PropertyDescriptorInfo property = FindProperty(o, name);
        DependencyObject dependencyObject = o as DependencyObject;
        if(dependencyObject == null || property.GetDependencyProperty() == null) {
            throw new InvalidOperationException(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Property '{0}' is not a dependency property.", name));
        }
        dependencyObject.ClearValue(property.GetDependencyProperty());
    }

    private static PropertyDescriptorInfo FindProperty(object obj, string name) {
        PropertyDescriptorInfo property = TypeNameFormatter.GetProperties(obj.GetType(), true).Concat(ExtraPropertySource.GetProperties())
            .FirstOrDefault(p => p.GetName() == name);
        if(property == null) {
            throw new ArgumentException(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Property '{0}' not found.", name));
        }
        return property;
    }
}
