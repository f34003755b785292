/*
 * Describes one property of a XAML type found by reflection. It is either a CLR property,
 * optionally backed by a static DependencyProperty member of the same type, or an attached
 * property exposed through a DependencyProperty-typed property or field. CreateFromProperty and
 * CreateFromField fill the identity fields through private setters, then compute the exclusion
 * flag and the default value in that order. GetValue and SetValue use the dependency property when
 * there is one and the instance is a DependencyObject, otherwise the CLR PropertyInfo. Only the
 * display text and the dependency property can be changed from outside after creation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Animation;

internal sealed class ReflectedProperty {
    /// <summary>
    /// Tried first by GetValue and SetValue. It is set to null when it would be
    /// UIElement.ManipulationModeProperty, so that property is then reached only through its CLR
    /// PropertyInfo, if any.
    /// </summary>
    private DependencyProperty dependencyProperty;
    /// <summary>
    /// For attached properties this is a formatted name built from the declaring type's simple name
    /// and the member name with its suffix removed. For CLR properties it is the plain property
    /// name.
    /// </summary>
    private string propertyName;
    private string shortName;
    private string displayText;
    /// <summary>
    /// For attached properties this is the static getter's return type, or object when only a
    /// setter was found. For CLR properties it is the PropertyInfo type.
    /// </summary>
    private PropertyIndex valueType;
    /// <summary>
    /// Always null for attached properties. GetValue and SetValue therefore have no fallback for
    /// them when the dependency-property path fails or does not apply.
    /// </summary>
    private PropertyInfo clrProperty;
    private PropertyIndex ownerType;
    /// <summary>
    /// True for everything made from a DependencyProperty-typed property or field.
    /// CalculateDefaultValue skips these, and GetValue handles them specially.
    /// </summary>
    private bool isAttached;
    /// <summary>
    /// Attached: true when no static setter method was found. CLR: true when the PropertyInfo
    /// cannot be written. SetValue throws ArgumentException while this is true.
    /// </summary>
    private bool isReadOnly;
    private bool isContent;
    /// <summary>
    /// Filled only by CalculateDefaultValue, and only for non-attached properties whose dependency
    /// property has a non-null default in FrameworkElement metadata.
    /// </summary>
    private bool hasDefaultValueString;
    private object defaultValue;
    private string defaultValueString;
    /// <summary>
    /// Result of ShouldExclude, computed once at creation and never recalculated.
    /// </summary>
    private bool isExcluded;
    private List<Type> exceptions = new List<Type>();

    /// <summary>
    /// Private, so instances come only from CreateFromProperty and CreateFromField.
    /// </summary>
    private ReflectedProperty() {
    }

    /// <summary>
    /// Gets the property name.
    /// </summary>
    public string GetPropertyName() {
        return this.propertyName;
    }

    private void SetPropertyName(string value) {
        this.propertyName = value;
    }

    public string GetShortName() {
        return this.shortName;
    }

    private void SetShortName(string value) {
        this.shortName = value;
    }

    public string GetDisplayText() {
        return this.displayText;
    }

    /// <summary>
    /// Public, unlike most setters here. Neither factory method sets display text, so it stays null
    /// until a caller sets it.
    /// </summary>
    public void SetDisplayText(string value) {
        this.displayText = value;
    }

    /// <summary>
    /// Gets the type of the property.
    /// </summary>
    public PropertyIndex GetValueType() {
        return this.valueType;
    }

    private void SetValueType(PropertyIndex value) {
        this.valueType = value;
    }

    /// <summary>
    /// Gets the reflection property info.
    /// </summary>
    public PropertyInfo GetClrProperty() {
        return this.clrProperty;
    }

    private void SetClrProperty(PropertyInfo value) {
        this.clrProperty = value;
    }

    /// <summary>
    /// Gets the declaring type.
    /// </summary>
    public PropertyIndex GetOwnerType() {
        return this.ownerType;
    }

    private void SetOwnerType(PropertyIndex value) {
        this.ownerType = value;
    }

    public bool IsAttached() {
        return this.isAttached;
    }

    private void SetIsAttached(bool value) {
        this.isAttached = value;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is read only.
    /// </summary>
    public bool IsReadOnly() {
        return this.isReadOnly;
    }

    private void SetIsReadOnly(bool value) {
        this.isReadOnly = value;
    }

    public bool IsContent() {
        return this.isContent;
    }

    private void SetIsContent(bool value) {
        this.isContent = value;
    }

    public bool HasDefaultValueString() {
        return this.hasDefaultValueString;
    }

    private void SetHasDefaultValueString(bool value) {
        this.hasDefaultValueString = value;
    }

    /// <summary>
    /// Gets the default value.
    /// </summary>
    public object GetDefaultValue() {
        return this.defaultValue;
    }

    private void SetDefaultValue(object value) {
        this.defaultValue = value;
    }

    /// <summary>
    /// Gets the default value as text.
    /// </summary>
    public string GetDefaultValueString() {
        return this.defaultValueString;
    }

    private void SetDefaultValueString(string value) {
        this.defaultValueString = value;
    }

    /// <summary>
    /// Gets the dependency property.
    /// </summary>
    public DependencyProperty GetDependencyProperty() {
        return this.dependencyProperty;
    }

    /// <summary>
    /// Sets the dependency property.
    /// </summary>
    /// <param name="value">The dependency property.</param>
    public void SetDependencyProperty(DependencyProperty value) {
        this.dependencyProperty = value;
    }

    public bool IsExcluded() {
        return this.isExcluded;
    }

    private void SetIsExcluded(bool value) {
        this.isExcluded = value;
    }

    /// <summary>
    /// Gets the property value.
    /// </summary>
    /// <param name="instance">The object.</param>
    /// <returns>The property value.</returns>
    public object GetValue(object instance) {
        if (instance == null) {
            throw new ArgumentNullException(StringDecoder.Decode(-1650828442));
        }

        // The dependency-property path applies only when the instance is a DependencyObject. Any
        // other instance goes straight to the CLR accessor below.
        if (this.GetDependencyProperty() != null) {
            DependencyObject dependencyObject = instance as DependencyObject;

            if (dependencyObject != null) {
                // When the owner's ri() is the Storyboard type and the object is not a Timeline,
                // the attached property is not read at all and null is returned.
                if (this.IsAttached() && this.GetOwnerType().ri() == typeof(Storyboard) && !(dependencyObject is Timeline)) {
                    return null;
                }

                // A failing read does not propagate. For an attached property the instance type
                // goes to RegisterFailedType, and control then reaches the CLR path. An attached
                // property has no PropertyInfo, so it ends in the InvalidOperationException below.
                try {
                    return dependencyObject.GetValue(this.GetDependencyProperty());
                } catch (Exception) {
                    if (this.IsAttached()) {
                        this.RegisterFailedType(instance.GetType());
                    }
                }
            }
        }

        if (this.GetClrProperty() != null) {
            // A write-only CLR property reads as null instead of throwing.
            if (!this.GetClrProperty().CanRead) {
                return null;
            }

            return this.GetClrProperty().GetValue(instance);
        }

        // Reached when neither path gave a value, for example an attached property read from an
        // object that is not a DependencyObject.
        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650828453), this.GetPropertyName()));
    }

    /// <summary>
    /// Sets the value.
    /// </summary>
    /// <param name="instance">The instance.</param>
    /// <param name="propertyObject">The value.</param>
    public void SetValue(object instance, object propertyObject) {
        if (instance == null) {
            throw new ArgumentNullException(StringDecoder.Decode(-1650828370));
        }

        // The read-only check runs before either path, so no write is tried at all for a read-only
        // property.
        if (this.IsReadOnly()) {
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650828381), this.GetPropertyName()));
        }

        // Unlike GetValue, the dependency-property path here does not fall back to the CLR setter.
        // An instance that is not a DependencyObject gets InvalidOperationException even when a
        // PropertyInfo exists.
        if (this.GetDependencyProperty() != null) {
            DependencyObject dependencyObject = instance as DependencyObject;

            if (dependencyObject != null) {
                dependencyObject.SetValue(this.GetDependencyProperty(), propertyObject);
            } else {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650828413), this.GetPropertyName()));
            }
        } else if (this.GetClrProperty() != null) {
            this.GetClrProperty().SetValue(instance, propertyObject);
        } else {
            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650828757), this.GetPropertyName()));
        }
    }

    public override sealed string ToString() {
        return string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650828674), this.GetPropertyName(), this.GetValueType().rj());
    }

    /// <summary>
    /// Creates from property info.
    /// </summary>
    /// <param name="info">The property info.</param>
    /// <returns><c>null</c> if the property is not a valid property.</returns>
    internal static ReflectedProperty CreateFromProperty(PropertyInfo info) {
        TypeInfo declaringTypeInfo = info.DeclaringType.GetTypeInfo();
        ReflectedProperty property;

        // A property whose type is DependencyProperty is treated as an attached property. Any
        // other property becomes a CLR property.
        if (info.PropertyType == typeof(DependencyProperty)) {
            var propertyName = info.Name;
            // The last eight characters are cut when the name ends with the decoded suffix. This
            // EndsWith overload compares by the current culture, while CreateFromField compares
            // ordinally.
            if (propertyName.EndsWith(StringDecoder.Decode(-1650828431))) {
                propertyName = propertyName.Substring(0, propertyName.Length - 8);
            }

            // check for attached property
            var getter = declaringTypeInfo.DeclaredMethods.Where(m => m.Name == string.Format(StringDecoder.Decode(-1650828529), propertyName) && m.IsStatic).FirstOrDefault();
            // Static methods of the declaring type are matched by names built from two decoded
            // formats around the shortened name, and only the first match of each is kept.
            var setter = declaringTypeInfo.DeclaredMethods.Where(m => m.Name == string.Format(StringDecoder.Decode(-1650828542), propertyName) && m.IsStatic).FirstOrDefault();

            Type propertyType;

            // With a getter the type comes from its return type, with only a setter it is object,
            // and with neither no ReflectedProperty is made and the caller gets null.
            if (getter != null) {
                propertyType = getter.ReturnType;
            } else if (setter != null) {
                propertyType = typeof(object);
            } else {
                return null;
            }

            var returnValue = new ReflectedProperty();
            returnValue.SetPropertyName(string.Format(StringDecoder.Decode(-1650833255), declaringTypeInfo.Name, propertyName));
            returnValue.SetValueType(PropertyIndex.a(propertyType));
            returnValue.SetClrProperty(null);
            returnValue.SetOwnerType(PropertyIndex.a(info.DeclaringType));
            returnValue.SetIsAttached(true);
            // Read-only exactly when no static setter method was found, even when a getter exists.
            returnValue.SetIsReadOnly(setter == null);
            // Passing null as the target reads the member as a static one.
            returnValue.SetDependencyProperty((DependencyProperty)info.GetValue(null));
            property = returnValue;
        } else {
            ReflectedProperty clrValue = new ReflectedProperty();
            clrValue.SetPropertyName(info.Name);
            clrValue.SetValueType(PropertyIndex.a(info.PropertyType));
            clrValue.SetClrProperty(info);
            clrValue.SetOwnerType(PropertyIndex.a(info.DeclaringType));
            clrValue.SetIsAttached(false);
            clrValue.SetIsReadOnly(!info.CanWrite);
            // The backing dependency property is found next. It must be a static
            // DependencyProperty-typed property of the declaring type whose name is this name plus
            // the decoded suffix. DeclaredProperties does not search base types, and when nothing
            // matches the field stays null.
            property = clrValue;

            // dependency property
            property.SetDependencyProperty(declaringTypeInfo.DeclaredProperties
                .Where(p => p.PropertyType == typeof(DependencyProperty) && p.GetMethod != null && p.GetMethod.IsStatic && p.Name == string.Concat(info.Name, StringDecoder.Decode(-1650828431)))
                .Select(p => (DependencyProperty)p.GetValue(null))
                .FirstOrDefault());
        }

        // This check covers both branches. With the dependency property removed, a CLR property is
        // read and written through its PropertyInfo.
        if (property.GetDependencyProperty() == UIElement.ManipulationModeProperty) {
            property.SetDependencyProperty(null);
        }

        // Exclusion and default value are computed only after every identity field is set, because
        // ShouldExclude reads the owner type, name, PropertyInfo and value type.
        property.SetIsExcluded(ReflectedProperty.ShouldExclude(property));
        CalculateDefaultValue(property);

        return property;
    }

    /// <summary>
    /// Creates from field info.
    /// </summary>
    /// <param name="field">The field info.</param>
    /// <returns><c>null</c> if the property is not a valid property.</returns>
    internal static ReflectedProperty CreateFromField(FieldInfo field) {
        // These are the same steps as the DependencyProperty branch of CreateFromProperty,
        // starting from a field instead of a property. Null is returned when the declaring type
        // has no matching static getter or setter method.
        var declaringType = field.DeclaringType.GetTypeInfo();
        var propertyName = field.Name;

        // Here the suffix test is ordinal, so culture settings cannot change which names get
        // shortened.
        if (propertyName.EndsWith(StringDecoder.Decode(-1650828431), StringComparison.Ordinal)) {
            propertyName = propertyName.Substring(0, propertyName.Length - 8);
        }

        // check for attached property
        var getter = declaringType.DeclaredMethods.Where(m => m.IsStatic && m.Name == string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650828529), propertyName)).FirstOrDefault();
        var setter = declaringType.DeclaredMethods.Where(m => m.IsStatic && m.Name == string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650828542), propertyName)).FirstOrDefault();

        Type propertyType;

        if (getter != null) {
            propertyType = getter.ReturnType;
        } else if (setter != null) {
            propertyType = typeof(object);
        } else {
            return null;
        }

        ReflectedProperty returnValue = new ReflectedProperty();
        returnValue.SetPropertyName(string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650833255), declaringType.Name, propertyName));
        returnValue.SetValueType(PropertyIndex.a(propertyType));
        returnValue.SetClrProperty(null);
        returnValue.SetOwnerType(PropertyIndex.a(field.DeclaringType));
        returnValue.SetIsAttached(true);
        returnValue.SetIsReadOnly(setter == null);
        // The field is read as a static one by passing null. This path has no
        // ManipulationModeProperty check.
        returnValue.SetDependencyProperty((DependencyProperty)field.GetValue(null));
        returnValue.SetIsExcluded(ReflectedProperty.ShouldExclude(returnValue));
        CalculateDefaultValue(returnValue);
        return returnValue;
    }

    /// <summary>
    /// Computes the isExcluded flag. The checks run in order, and the first that applies decides
    /// the result.
    /// </summary>
    private static bool ShouldExclude(ReflectedProperty property) {
        string declaringTypeName = property.GetOwnerType().rj();
        string propertyName = property.GetPropertyName();

        // Indexed CLR properties are excluded. GetValue calls PropertyInfo.GetValue with no index
        // arguments, which a property such as an int-indexed indexer cannot serve.
        if (property.GetClrProperty() != null && property.GetClrProperty().GetIndexParameters().Length != 0) {
            return true;
        }

        // Every property of one owner type is excluded when the owner's rj() text equals a decoded
        // name.
        if (declaringTypeName == StringDecoder.Decode(-1650828714)) {
            return true;
        }

        // One specific pair of owner rj() text and property name is excluded.
        if (declaringTypeName == StringDecoder.Decode(-1650828618) && propertyName == StringDecoder.Decode(-1650828663)) {
            return true;
        }

        // GetValue() of these properties are not supported or could lead to exceptions.
        if (property.GetOwnerType().d()) {
            PropertyIndex valueType = property.GetValueType();
            return PropertyCollector.a(typeof(RoutedEvent), valueType) || PropertyCollector.a(typeof(CoreDispatcher), valueType);
        }

        return false;
    }

    /// <summary>
    /// For a non-attached property with a dependency property, this stores the default from that
    /// property's metadata. Attached properties and those without a dependency property keep a null
    /// default and no default string.
    /// </summary>
    private static void CalculateDefaultValue(ReflectedProperty property) {
        if (property.GetDependencyProperty() != null) {
            try {
                if (property.IsAttached()) {
                    return;
                }

                // The metadata is asked for as FrameworkElement sees it, not for the real owner
                // type. Any exception from the lookup or from PropertyResolver.a is swallowed and
                // leaves the default unset.
                var expectedSender = typeof(FrameworkElement);
                var defaultValue = property.GetDependencyProperty().GetMetadata(expectedSender).DefaultValue;
                // A null default is not stored, so it reads the same as having no default.
                if (defaultValue != null) {
                    property.SetDefaultValue(defaultValue);

                    string defaultValueSerialized;
                    // The text form is kept only when PropertyResolver.a returns true. Otherwise
                    // GetDefaultValue has a value while HasDefaultValueString stays false.
                    if (PropertyResolver.a(defaultValue, out defaultValueSerialized)) {
                        property.SetHasDefaultValueString(true);
                        property.SetDefaultValueString(defaultValueSerialized);
                    }
                }
            } catch (Exception) {
            }
        }
    }

    /// <summary>
    /// Throws ArgumentNullException for null and returns true for any other instance.
    /// </summary>
    public bool IsValidValue(object instance) {
        if (instance == null) {
            throw new ArgumentNullException(StringDecoder.Decode(-1650828670));
        }

        return true;
    }

    private void RegisterFailedType(Type type) {
    }
}
