/*
 * The XAML view of a CLR type: its base type, its declared properties (CLR and attached, with the
 * dependency properties behind them) and a process-wide numeric id that the desktop tool uses to
 * refer to the type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

internal sealed partial class XamlTypeInfo
{
	private static readonly Dictionary<Type, XamlTypeInfo> types = new Dictionary<Type, XamlTypeInfo>();
	private static readonly List<XamlTypeInfo> typesById = new List<XamlTypeInfo>();
	private readonly Type type;
	private readonly int typeId;
	private PropertyDescriptorInfo[] declaredProperties;

	private XamlTypeInfo(Type type, int typeId)
	{
		this.type = type;
		this.typeId = typeId;
	}

	public static XamlTypeInfo GetTypeInfo(Type type)
	{
		if (type == null)
		{
			throw new ArgumentNullException("type");
		}
		lock (types)
		{
			XamlTypeInfo info;
			if (!types.TryGetValue(type, out info))
			{
				info = new XamlTypeInfo(type, typesById.Count + 1);
				types.Add(type, info);
				typesById.Add(info);
			}
			return info;
		}
	}

	/// <summary>
	/// The type with the given id, or null for an id never handed out.
	/// </summary>
	public static XamlTypeInfo FromTypeId(int typeId)
	{
		lock (types)
		{
			return typeId > 0 && typeId <= typesById.Count ? typesById[typeId - 1] : null;
		}
	}

	public Type GetClrType()
	{
		return this.type;
	}

	public int GetTypeUniqueId()
	{
		return this.typeId;
	}

	public XamlTypeInfo GetBaseTypeInfo()
	{
		return this.type.BaseType == null ? null : GetTypeInfo(this.type.BaseType);
	}

	public bool IsNullableType()
	{
		return !this.type.IsValueType || Nullable.GetUnderlyingType(this.type) != null;
	}

	public Type GetNullableValueType()
	{
		return Nullable.GetUnderlyingType(this.type) ?? this.type;
	}

	public string GetTypeSafeName()
	{
		return this.type.FullName ?? this.type.Name;
	}

	/// <summary>
	/// Generic and nested types, whose plain names don't tell them apart.
	/// </summary>
	public bool IsPromoted()
	{
		return this.type.IsGenericType || this.type.IsNested;
	}

	/// <summary>
	/// The public properties this type declares: its readable CLR properties, then the attached
	/// properties it owns (a static GetX method with an XProperty field).
	/// </summary>
	public IEnumerable<PropertyDescriptorInfo> GetDeclaredProperties()
	{
		if (this.declaredProperties == null)
		{
			var list = new List<PropertyDescriptorInfo>();
			foreach (var property in this.type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				if (property.GetGetMethod() != null)
				{
					list.Add(new PropertyDescriptorInfo(this, property, this.FindDependencyProperty(property.Name)));
				}
			}
			foreach (var getter in this.type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
			{
				if (!getter.Name.StartsWith("Get", StringComparison.Ordinal) || getter.GetParameters().Length != 1 || getter.ReturnType == typeof(void)
					|| !typeof(DependencyObject).IsAssignableFrom(getter.GetParameters()[0].ParameterType))
				{
					continue;
				}
				string name = getter.Name.Substring(3);
				var dependencyProperty = this.FindDependencyProperty(name);
				if (dependencyProperty != null)
				{
					var setter = this.type.GetMethod("Set" + name, BindingFlags.Public | BindingFlags.Static);
					list.Add(new PropertyDescriptorInfo(this, name, getter, setter, dependencyProperty));
				}
			}
			this.declaredProperties = list.ToArray();
		}
		return this.declaredProperties;
	}

	private DependencyProperty FindDependencyProperty(string name)
	{
		var field = this.type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
		return field == null ? null : field.GetValue(null) as DependencyProperty;
	}
}
