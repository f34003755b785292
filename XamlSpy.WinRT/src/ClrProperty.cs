/*
 * One inspectable property: a CLR property, possibly backed by a dependency property, or an
 * attached property found through its static accessors.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media.Animation;

internal sealed class ClrProperty
{
    private DependencyProperty dependencyProperty;
    private string propertyName;
    private XamlTypeInfo valueType;
    private PropertyInfo clrProperty;
    private XamlTypeInfo ownerType;
    private bool isAttached;
    private bool isReadOnly;
    private bool isContent;
    private object defaultValue;
    private string defaultValueString;
    private bool isExcluded;

    private ClrProperty()
    {
    }

    public string GetName()
    {
        return this.propertyName;
    }

    public XamlTypeInfo GetPropertyType()
    {
        return this.valueType;
    }

    public XamlTypeInfo GetOwnerType()
    {
        return this.ownerType;
    }

    /// <summary>
    /// Gets the reflection property; null for an attached property.
    /// </summary>
    public PropertyInfo GetClrProperty()
    {
        return this.clrProperty;
    }

    public DependencyProperty GetDependencyProperty()
    {
        return this.dependencyProperty;
    }

    public bool IsAttached()
    {
        return this.isAttached;
    }

    public bool IsReadOnly()
    {
        return this.isReadOnly;
    }

    /// <summary>
    /// True for the property that the owner type's ContentPropertyAttribute names.
    /// </summary>
    public bool IsContent()
    {
        return this.isContent;
    }

    public bool IsExcluded()
    {
        return this.isExcluded;
    }

    public bool HasDefaultValue()
    {
        return this.defaultValue != null;
    }

    public object GetDefaultValue()
    {
        return this.defaultValue;
    }

    /// <summary>
    /// Gets the default value as text; null when there is none or it has no text form.
    /// </summary>
    public string GetDefaultValueString()
    {
        return this.defaultValueString;
    }

    public bool IsObsolete()
    {
        return this.GetAttribute<ObsoleteAttribute>() != null;
    }

    /// <summary>
    /// True when an attribute hides the property from browsing.
    /// </summary>
    public bool IsBrowsableAttributeSet()
    {
        var browsable = this.GetAttribute<BrowsableAttribute>();
        var editorBrowsable = this.GetAttribute<EditorBrowsableAttribute>();
        return (browsable != null && !browsable.Browsable) || (editorBrowsable != null && editorBrowsable.State == EditorBrowsableState.Never);
    }

    public string GetCategory()
    {
        var attribute = this.GetAttribute<CategoryAttribute>();
        return attribute == null ? null : attribute.Category;
    }

    public string GetDescription()
    {
        var attribute = this.GetAttribute<DescriptionAttribute>();
        return attribute == null ? null : attribute.Description;
    }

    private T GetAttribute<T>() where T : Attribute
    {
        return this.clrProperty == null ? null : this.clrProperty.GetCustomAttribute<T>(true);
    }

    /// <summary>
    /// Gets the property value.
    /// </summary>
    public object GetValue(object instance)
    {
        if (instance == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(-1650828442));
        }

        // The dependency property is tried first. If it fails or does not apply, the CLR property
        // is used, when there is one.
        if (this.dependencyProperty != null)
        {
            var dependencyObject = instance as DependencyObject;
            if (dependencyObject != null)
            {
                // Attached properties owned by Storyboard are only read on Timeline objects.
                if (this.isAttached && this.ownerType.AsType() == typeof(Storyboard) && !(dependencyObject is Timeline))
                {
                    return null;
                }

                try
                {
                    return dependencyObject.GetValue(this.dependencyProperty);
                }
                catch (Exception)
                {
                    // An attached property has no CLR property, so it ends in the
                    // InvalidOperationException below.
                }
            }
        }

        if (this.clrProperty != null)
        {
            // A write-only property reads as null rather than throwing.
            if (!this.clrProperty.CanRead)
            {
                return null;
            }
            return this.clrProperty.GetValue(instance);
        }

        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650828453), this.propertyName));
    }

    /// <summary>
    /// Sets the property value.
    /// </summary>
    public void SetValue(object instance, object value)
    {
        if (instance == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(-1650828370));
        }

        // An attached property without a static setter cannot be written.
        if (this.isReadOnly)
        {
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650828381), this.propertyName));
        }

        if (this.dependencyProperty != null)
        {
            var dependencyObject = instance as DependencyObject;
            if (dependencyObject == null)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650828413), this.propertyName));
            }
            dependencyObject.SetValue(this.dependencyProperty, value);
        }
        else if (this.clrProperty != null)
        {
            this.clrProperty.SetValue(instance, value);
        }
        else
        {
            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650828757), this.propertyName));
        }
    }

    /// <summary>
    /// Creates from property info: a static DependencyProperty-typed property with a static
    /// accessor is an attached property, anything else an ordinary CLR property.
    /// </summary>
    /// <returns><c>null</c> if the property is not a valid property.</returns>
    internal static ClrProperty CreateFromProperty(PropertyInfo info)
    {
        var declaringTypeInfo = info.DeclaringType.GetTypeInfo();
        ClrProperty property;

        if (info.PropertyType == typeof(DependencyProperty))
        {
            var propertyName = info.Name;
            if (propertyName.EndsWith(StringDecoder.Decode(-1650828431)))
            {
                // Strips the suffix tested just above; the 8 must match that suffix's length.
                propertyName = propertyName.Substring(0, propertyName.Length - 8);
            }
            property = CreateAttached(declaringTypeInfo, propertyName, () => (DependencyProperty)info.GetValue(null));
            if (property == null)
            {
                return null;
            }
        }
        else
        {
            property = new ClrProperty();
            property.propertyName = info.Name;
            property.valueType = XamlTypeInfo.FromType(info.PropertyType);
            property.clrProperty = info;
            property.ownerType = XamlTypeInfo.FromType(info.DeclaringType);
            property.isReadOnly = !info.CanWrite;
            property.dependencyProperty = declaringTypeInfo.DeclaredProperties
                .Where(p => p.PropertyType == typeof(DependencyProperty) && p.GetMethod != null && p.GetMethod.IsStatic && p.Name == string.Concat(info.Name, StringDecoder.Decode(-1650828431)))
                .Select(p => (DependencyProperty)p.GetValue(null))
                .FirstOrDefault();
            var content = declaringTypeInfo.GetCustomAttribute<ContentPropertyAttribute>(true);
            property.isContent = content != null && content.Name == info.Name;
        }

        // For ManipulationMode the dependency property is dropped, so reads and writes always use
        // the CLR property.
        if (property.dependencyProperty == UIElement.ManipulationModeProperty)
        {
            property.dependencyProperty = null;
        }

        Complete(property);
        return property;
    }

    /// <summary>
    /// Creates from a static DependencyProperty field.
    /// </summary>
    /// <returns><c>null</c> if the field has neither a static getter nor a static setter.</returns>
    internal static ClrProperty CreateFromField(FieldInfo field)
    {
        var propertyName = field.Name;
        if (propertyName.EndsWith(StringDecoder.Decode(-1650828431), StringComparison.Ordinal))
        {
            propertyName = propertyName.Substring(0, propertyName.Length - 8);
        }

        var property = CreateAttached(field.DeclaringType.GetTypeInfo(), propertyName, () => (DependencyProperty)field.GetValue(null));
        if (property != null)
        {
            Complete(property);
        }
        return property;
    }

    private static ClrProperty CreateAttached(TypeInfo declaringType, string propertyName, Func<DependencyProperty> getDependencyProperty)
    {
        var getter = declaringType.DeclaredMethods.Where(m => m.IsStatic && m.Name == string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650828529), propertyName)).FirstOrDefault();
        var setter = declaringType.DeclaredMethods.Where(m => m.IsStatic && m.Name == string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650828542), propertyName)).FirstOrDefault();

        // The static getter's return type gives the value type. With only a setter, the type is
        // unknown and becomes object. With neither, this is not an attached property.
        Type propertyType;
        if (getter != null)
        {
            propertyType = getter.ReturnType;
        }
        else if (setter != null)
        {
            propertyType = typeof(object);
        }
        else
        {
            return null;
        }

        var property = new ClrProperty();
        // The name combines the declaring type and the stripped name, so attached properties from
        // different owners stay distinct.
        property.propertyName = string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650833255), declaringType.Name, propertyName);
        property.valueType = XamlTypeInfo.FromType(propertyType);
        property.ownerType = XamlTypeInfo.FromType(declaringType.AsType());
        property.isAttached = true;
        property.isReadOnly = setter == null;
        property.dependencyProperty = getDependencyProperty();
        return property;
    }

    /// <summary>
    /// Exclusion and the default value come last, because both depend on the fields set before.
    /// </summary>
    private static void Complete(ClrProperty property)
    {
        property.isExcluded = ShouldExclude(property);
        CalculateDefaultValue(property);
    }

    private static bool ShouldExclude(ClrProperty property)
    {
        string declaringTypeName = property.ownerType.GetFullName();
        string propertyName = property.propertyName;

        // Indexers cannot be read without arguments, so they are always excluded.
        if (property.clrProperty != null && property.clrProperty.GetIndexParameters().Length != 0)
        {
            return true;
        }
        if (declaringTypeName == StringDecoder.Decode(-1650828714))
        {
            return true;
        }
        if (declaringTypeName == StringDecoder.Decode(-1650828618) && propertyName == StringDecoder.Decode(-1650828663))
        {
            return true;
        }

        // GetValue() of these properties are not supported or could lead to exceptions.
        if (property.ownerType.IsDependencyObject())
        {
            return TypeHelper.IsAssignableFrom(typeof(RoutedEvent), property.valueType) || TypeHelper.IsAssignableFrom(typeof(CoreDispatcher), property.valueType);
        }
        return false;
    }

    private static void CalculateDefaultValue(ClrProperty property)
    {
        // Attached properties get no default. Only CLR properties backed by a dependency property
        // take one from metadata.
        if (property.dependencyProperty == null || property.isAttached)
        {
            return;
        }
        try
        {
            // The metadata is read for FrameworkElement.
            var value = property.dependencyProperty.GetMetadata(typeof(FrameworkElement)).DefaultValue;
            if (value != null)
            {
                property.defaultValue = value;
                string text;
                if (ValueSerializer.TryGetValueString(value, out text))
                {
                    property.defaultValueString = text;
                }
            }
        }
        catch (Exception)
        {
            // No metadata for FrameworkElement: the property keeps no default.
        }
    }
}
