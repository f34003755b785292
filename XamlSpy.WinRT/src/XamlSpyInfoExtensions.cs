/*
 * Converts runtime type, property and element details into the info objects sent to the inspector.
 * Each public method throws ArgumentNullException on a null input, then copies values into a new
 * info object. Type summaries carry ids, names and optional value lists; property summaries point
 * to their owner and property types by type id; object summaries use the tree helpers for the
 * element's id, name, ancestors and descendants.
 */
using FirstFloor.XamlSpy;
using System;
using System.Linq;
using Windows.UI.Xaml;

internal static class XamlSpyInfoExtensions
{
	/// <summary>
	/// Builds the type summary sent to the inspector; standard values and collection member values
	/// are filled in only when they exist.
	/// </summary>
	public static TypeDefinitionInfo ToTypeDefinitionInfo(this XamlTypeInfo definition)
	{
		if (definition == null)
		{
			throw new ArgumentNullException(StringTable.Get(1248516567));
		}
		TypeDefinitionInfo info = new TypeDefinitionInfo
		{
			TypeId = definition.GetTypeId(),
			TypeName = TypeHelper.GetTypeName(definition.AsType()),
			CollectionType = definition.GetCollectionType(),
			IsDependencyObject = definition.IsDependencyObject(),
			IsNullable = definition.IsNullable(),
			Namespace = definition.GetTypeInfo().Namespace,
			AssemblyFullName = definition.GetTypeInfo().Assembly.FullName
		};
		// With no standard values, both StandardValues and StandardValuesExclusive keep their
		// defaults.
		if (definition.GetStandardValues() != null)
		{
			info.StandardValues = definition.GetStandardValues().ToArray<string>();
			info.StandardValuesExclusive = definition.IsStandardValuesExclusive();
		}
		// With no element type, CollectionMemberValues stays unset.
		XamlTypeInfo elementType = definition.GetElementType();
		if (elementType != null)
		{
			ValueList valueCollection;
			// A value list found for the element type wins, and the fallback below then does not
			// run.
			if (ValueSerializer.TryGetValueList(elementType.AsType(), out valueCollection))
			{
				info.CollectionMemberValues = valueCollection.GetValues();
			}
			// Falls back to a single-entry list naming the element type: the full name for plain
			// values, the short type name for dependency objects.
			if (info.CollectionMemberValues == null && TypeHelper.IsKnownType(elementType.AsType()))
			{
				// True when the element type cannot be assigned to DependencyObject, for example a
				// plain value type.
				bool isPlainValue = !TypeHelper.IsAssignableFrom(typeof(DependencyObject), elementType);
				info.CollectionMemberValues = new string[]
				{
					isPlainValue ? elementType.GetFullName() : TypeHelper.GetTypeName(elementType.AsType())
				};
			}
		}
		return info;
	}
	public static BaseTypeDefinitionInfo ToBaseTypeDefinitionInfo(this XamlTypeInfo definition)
	{
		if (definition == null)
		{
			throw new ArgumentNullException(StringTable.Get(1248516570));
		}
		// Base type ids are listed in the order EnumerateBaseTypes yields them.
		return new BaseTypeDefinitionInfo
		{
			TypeId = definition.GetTypeId(),
			BaseTypeIds = (from d in definition.EnumerateBaseTypes()
			select d.GetTypeId()).ToArray<int>()
		};
	}
	public static PropertyDefinitionInfo ToPropertyDefinitionInfo(this ClrProperty property)
	{
		if (property == null)
		{
			throw new ArgumentNullException(StringTable.Get(1248516397));
		}
		XamlTypeInfo declaringTypeInfo = property.GetOwnerType();
		XamlTypeInfo propertyTypeInfo = property.GetPropertyType();
		// IsReadOnly is set when either the property or its type is read-only, so a writable
		// property whose type is read-only is still reported as read-only.
		return new PropertyDefinitionInfo
		{
			PropertyName = property.GetName(),
			PropertyCategory = property.GetCategory(),
			PropertyDescription = property.GetDescription(),
			PropertyTypeId = propertyTypeInfo.GetTypeId(),
			OwnerTypeId = declaringTypeInfo.GetTypeId(),
			IsReadOnly = (property.IsReadOnly() || propertyTypeInfo.IsReadOnly()),
			DefaultValueString = property.GetDefaultValueString()
		};
	}
	public static ObjectInfo ToObjectInfo(this DependencyObject element)
	{
		if (element == null)
		{
			throw new ArgumentNullException(StringTable.Get(1248516400));
		}
		// Same lookup as TreeEnumerables.GetTypeInfo, done directly from the runtime type.
		XamlTypeInfo definition = XamlTypeInfo.FromType(element.GetType());
		FrameworkElement frameworkElement = element as FrameworkElement;
		bool hasNewDataContext = false;
		if (frameworkElement != null)
		{
			object dataContext = frameworkElement.DataContext;
			object parentDataContext = null;
			// The data context counts as new when it differs from that of the first framework
			// element returned by EnumerateAncestors; with none found it is compared with null.
			FrameworkElement parentElement = Enumerable.FirstOrDefault<FrameworkElement>(element.EnumerateAncestors().OfType<FrameworkElement>());
			if (parentElement != null)
			{
				parentDataContext = parentElement.DataContext;
			}
			// This is a reference comparison on object, so two separately boxed equal values count
			// as new. If both contexts are null the result is false. Elements that are not
			// framework elements always report false.
			hasNewDataContext = (parentDataContext != dataContext);
		}
		// DescendantCount stops the walk after 1001 items, so a subtree with 5000 descendants
		// reports 1001, and any value of 1001 means "more than 1000".
		return new ObjectInfo
		{
			Id = new ObjectIdentifier
			{
				DependencyId = element.GetDependencyId(),
				PropertyPath = null
			},
			Name = element.GetName(),
			TypeId = definition.GetTypeId(),
			TypeName = TypeHelper.GetTypeName(definition.AsType()),
			DescendantCount = Enumerable.Count<DependencyObject>(Enumerable.Take<DependencyObject>(element.EnumerateDescendants(), 1001)),
			SourceInfo = XamlMetadata.GetSourceInfo(element),
			HasNewDataContext = hasNewDataContext
		};
	}
}
