/*
 * Describes one property that the inspector shows: a CLR property of a type, or an attached
 * property given by a type's static Get/Set methods; either may stand on a dependency property.
 */
using System;
using System.Reflection;
using System.Windows;

internal sealed class PropertyDescriptorInfo
{
	private readonly XamlTypeInfo owner;
	private readonly string name;
	private readonly Type propertyType;
	private readonly PropertyInfo property;
	private readonly MethodInfo getter;
	private readonly MethodInfo setter;
	private readonly DependencyProperty dependencyProperty;

	/// <summary>
	/// A CLR property, with the dependency property behind it or null.
	/// </summary>
	public PropertyDescriptorInfo(XamlTypeInfo owner, PropertyInfo property, DependencyProperty dependencyProperty)
	{
		this.owner = owner;
		this.name = property.Name;
		this.propertyType = property.PropertyType;
		this.property = property;
		this.dependencyProperty = dependencyProperty;
	}

	/// <summary>
	/// An attached property, read by getter and written by setter (which may be null).
	/// </summary>
	public PropertyDescriptorInfo(XamlTypeInfo owner, string name, MethodInfo getter, MethodInfo setter, DependencyProperty dependencyProperty)
	{
		this.owner = owner;
		this.name = name;
		this.propertyType = getter.ReturnType;
		this.getter = getter;
		this.setter = setter;
		this.dependencyProperty = dependencyProperty;
	}

	/// <summary>
	/// The name; an attached property is named after its owner, e.g. "Grid.Row".
	/// </summary>
	public string GetName()
	{
		return this.IsAttached() ? this.owner.GetClrType().Name + "." + this.name : this.name;
	}

	public string GetTypeName()
	{
		return this.propertyType.FullName;
	}

	public Type GetPropertyType()
	{
		return this.propertyType;
	}

	public XamlTypeInfo GetOwner()
	{
		return this.owner;
	}

	public bool IsAttached()
	{
		return this.getter != null;
	}

	public DependencyProperty GetDependencyProperty()
	{
		return this.dependencyProperty;
	}

	/// <summary>
	/// A read-only dependency property is computed by the framework and never holds a local value.
	/// </summary>
	public bool IsVirtual()
	{
		return this.dependencyProperty != null && this.dependencyProperty.ReadOnly;
	}

	/// <summary>
	/// Obsolete properties and indexers are not shown.
	/// </summary>
	public bool IsIgnored()
	{
		MemberInfo member = (MemberInfo)this.property ?? this.getter;
		return member.IsDefined(typeof(ObsoleteAttribute), true) || (this.property != null && this.property.GetIndexParameters().Length > 0);
	}

	public bool IsReadOnly()
	{
		return this.IsAttached() ? this.setter == null : this.property.GetSetMethod() == null;
	}

	public bool CanRead(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		if (this.IsAttached())
		{
			return this.getter.GetParameters()[0].ParameterType.IsInstanceOfType(obj);
		}
		return this.property.GetGetMethod() != null && this.property.DeclaringType.IsInstanceOfType(obj);
	}

	public object GetValue(object obj)
	{
		return this.IsAttached() ? this.getter.Invoke(null, new[] { obj }) : this.property.GetValue(obj, null);
	}

	public void SetValue(object obj, object value)
	{
		if (this.IsReadOnly())
		{
			throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Property '{0}' is read-only.", this.GetName()));
		}
		if (this.IsAttached())
		{
			this.setter.Invoke(null, new[] { obj, value });
		}
		else
		{
			this.property.SetValue(obj, value, null);
		}
	}

	public object GetDefaultValue()
	{
		return this.dependencyProperty == null ? null : this.dependencyProperty.GetMetadata(this.owner.GetClrType()).DefaultValue;
	}
}
