/*
 * Walks a XAML type's chain of base type infos until none is left.
 */
using System.Collections.Generic;

internal sealed partial class XamlTypeInfo
{
	public IEnumerable<XamlTypeInfo> EnumerateBaseTypes()
	{
		for (var typeInfo = this.GetBaseTypeInfo(); typeInfo != null; typeInfo = typeInfo.GetBaseTypeInfo())
		{
			yield return typeInfo;
		}
	}

	public IEnumerable<PropertyDescriptorInfo> EnumerateTypeProperties()
	{
		// Starts at this type, so its declared properties come first, then each base type's in
		// turn, most derived first.
		for (var typeInfo = this; typeInfo != null; typeInfo = typeInfo.GetBaseTypeInfo())
		{
			foreach (var property in typeInfo.GetDeclaredProperties())
			{
				yield return property;
			}
		}
	}
}
