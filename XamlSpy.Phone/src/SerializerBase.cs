/*
 * Contract for listing an object's property values, naming the object, and setting or clearing a
 * property by name using a string.
 */
using System.Collections.Generic;
using FirstFloor.XamlSpy;

internal interface SerializerBase {
    IEnumerable<PropertyValue> GetPropertyValues(ObjectIdentifier identifier, object obj, bool includeExtra);
    string GetName(object obj);
    void SetProperty(object obj, string propertyName, string value);
    void ClearProperty(object obj, string propertyName);
}
