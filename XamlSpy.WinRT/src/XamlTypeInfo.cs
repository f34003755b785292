/*
 * Follows the chain of base types through GetBaseTypeInfo(). EnumerateBaseTypes yields only the base
 * types and leaves out this one. GetAllProperties yields GetDeclaredProperties() of this type first,
 * then of each base type. One info stands for one type: FromType hands out the same info for a type
 * every time and gives it a type id that FromTypeId resolves again (the client speaks in type ids).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using FirstFloor.XamlSpy;
using Windows.UI.Xaml;

internal sealed partial class XamlTypeInfo
{
    private static readonly Dictionary<Type, XamlTypeInfo> typeInfosByType = new Dictionary<Type, XamlTypeInfo>();
    private static readonly List<XamlTypeInfo> typeInfosById = new List<XamlTypeInfo>();

    private readonly Type type;
    private readonly int typeId;
    private ClrProperty[] declaredProperties;

    private XamlTypeInfo(Type type, int typeId)
    {
        this.type = type;
        this.typeId = typeId;
    }

    public static XamlTypeInfo FromType(Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException("type");
        }
        lock (typeInfosByType)
        {
            XamlTypeInfo source;
            if (!typeInfosByType.TryGetValue(type, out source))
            {
                // Ids start at 1 and follow the order in which types are first seen.
                source = new XamlTypeInfo(type, typeInfosById.Count + 1);
                typeInfosById.Add(source);
                typeInfosByType.Add(type, source);
            }
            return source;
        }
    }

    public static XamlTypeInfo FromTypeId(int typeId)
    {
        lock (typeInfosByType)
        {
            if (typeId < 1 || typeId > typeInfosById.Count)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unknown type id {0}.", typeId), "typeId");
            }
            return typeInfosById[typeId - 1];
        }
    }

    public Type AsType()
    {
        return this.type;
    }

    /// <summary>
    /// The type values have at run time: the underlying type of a Nullable, else the type itself.
    /// </summary>
    public Type GetRuntimeType()
    {
        return Nullable.GetUnderlyingType(this.type) ?? this.type;
    }

    public TypeInfo GetTypeInfo()
    {
        return this.type.GetTypeInfo();
    }

    public int GetTypeId()
    {
        return this.typeId;
    }

    public string GetFullName()
    {
        return this.type.FullName ?? this.type.Name;
    }

    /// <summary>
    /// The info of the base type; null at the root of the hierarchy.
    /// </summary>
    public XamlTypeInfo GetBaseTypeInfo()
    {
        var baseType = this.GetTypeInfo().BaseType;
        return baseType == null ? null : FromType(baseType);
    }

    /// <summary>
    /// The properties this type declares, attached ones included and excluded ones left out.
    /// </summary>
    public IEnumerable<ClrProperty> GetDeclaredProperties()
    {
        if (this.declaredProperties == null)
        {
            var typeInfo = this.GetTypeInfo();
            var fromProperties = typeInfo.DeclaredProperties
                .Where(p => p.GetMethod != null && p.GetMethod.IsPublic && (!p.GetMethod.IsStatic || p.PropertyType == typeof(DependencyProperty)))
                .Select(ClrProperty.CreateFromProperty);
            var fromFields = typeInfo.DeclaredFields
                .Where(f => f.IsPublic && f.IsStatic && f.FieldType == typeof(DependencyProperty))
                .Select(ClrProperty.CreateFromField);
            this.declaredProperties = fromProperties.Concat(fromFields).Where(p => p != null && !p.IsExcluded()).ToArray();
        }
        return this.declaredProperties;
    }

    public CollectionType GetCollectionType()
    {
        return ProviderSelector.GetCollectionType(this);
    }

    /// <summary>
    /// The item type of a collection type; null for any other type.
    /// </summary>
    public XamlTypeInfo GetElementType()
    {
        if (this.GetCollectionType() == CollectionType.None)
        {
            return null;
        }
        var enumerable = this.GetTypeInfo().ImplementedInterfaces
            .FirstOrDefault(t => t.GetTypeInfo().IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>));
        return enumerable == null ? null : FromType(enumerable.GenericTypeArguments[0]);
    }

    public IEnumerable<string> GetStandardValues()
    {
        IStandardValuesProvider converter;
        return ConverterRegistry.TryGetConverter(this.GetRuntimeType(), out converter) ? converter.GetStandardValues() : null;
    }

    public bool IsStandardValuesExclusive()
    {
        IStandardValuesProvider converter;
        return ConverterRegistry.TryGetConverter(this.GetRuntimeType(), out converter) && converter.IsStandardValuesExclusive();
    }

    public bool IsDependencyObject()
    {
        return typeof(DependencyObject).GetTypeInfo().IsAssignableFrom(this.GetTypeInfo());
    }

    public bool IsNullable()
    {
        return !this.GetTypeInfo().IsValueType || Nullable.GetUnderlyingType(this.type) != null;
    }

    /// <summary>
    /// A type is read-only when neither a converter nor markup can make a value of it from text:
    /// an interface or a delegate type.
    /// </summary>
    public bool IsReadOnly()
    {
        return this.GetTypeInfo().IsInterface || typeof(Delegate).GetTypeInfo().IsAssignableFrom(this.GetTypeInfo());
    }

    public IEnumerable<XamlTypeInfo> EnumerateBaseTypes()
    {
        for (var source = GetBaseTypeInfo(); source != null; source = source.GetBaseTypeInfo())
        {
            yield return source;
        }
    }

    public IEnumerable<ClrProperty> GetAllProperties()
    {
        for (var source = this; source != null; source = source.GetBaseTypeInfo())
        {
            foreach (var property in source.GetDeclaredProperties())
            {
                yield return property;
            }
        }
    }
}
