/*
 * The provider of collections: reports the items as property values named by their index, "[0]",
 * "[1]", ...
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FirstFloor.XamlSpy;

internal sealed class ItemPropertyProvider : PropertyBase
{
	public override IEnumerable<PropertyValue> GetPropertyValues(ObjectIdentifier id, object target, bool includeAttached)
	{
		int index = 0;
		foreach (object item in (IEnumerable)target)
		{
			string name = FormatKey(index++.ToString(System.Globalization.CultureInfo.InvariantCulture));
			PropertyValue value;
			if (TryCreatePropertyValue(id, name, item, null, false, out value))
				yield return value;
			// index has already been incremented here, so the loop stops after the 101st item.
			// Items that TryCreatePropertyValue rejects still count toward this limit.
			if (index == 101)
				break;
		}
	}

	public override object GetValue(object target, string name)
	{
		return ((IEnumerable)target).Cast<object>().ElementAt(ParseIndex(name));
	}

	/// <summary>
	/// Removes the item at the index; only lists support it.
	/// </summary>
	public override void RemoveMember(object target, string name)
	{
		int index = ParseIndex(name);
		var list = target as IList;
		if (list != null)
		{
			list.RemoveAt(index);
			return;
		}
		var genericList = target.GetType().GetTypeInfo().ImplementedInterfaces
			.FirstOrDefault(t => t.IsConstructedGenericType && t.GetGenericTypeDefinition() == typeof(IList<>));
		if (genericList == null)
		{
			base.RemoveMember(target, name);
			return;
		}
		genericList.GetRuntimeMethod("RemoveAt", new[] { typeof(int) }).Invoke(target, new object[] { index });
	}
}
