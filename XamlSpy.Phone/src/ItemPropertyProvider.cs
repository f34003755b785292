/*
 * Reports a collection's items as property values named by their index.
 */
using System.Collections;
using System.Collections.Generic;
using FirstFloor.XamlSpy;

/// <summary>
/// Provides the items of a collection as property values.
/// </summary>
internal sealed partial class ItemPropertyProvider : PropertyValueSerializer {
    public override IEnumerable<PropertyValue> GetPropertyValues(ObjectIdentifier identifier, object obj, bool includeExtra) {
        IEnumerable items = this.GetItems(obj);
        int index = 0;
        foreach(object item in items) {
            string name = FormatIndex(index++);
            PropertyValue value;
            if(TryCreatePropertyValue(identifier, name, item, null, false, out value)) {
                yield return value;
            }
            // index has already been incremented here, so the loop stops after the 101st item
            // (indices 0 to 100). Items that TryCreatePropertyValue rejects still count toward
            // this limit.
            if(index == 101) {
                break;
            }
        }
    }
}
