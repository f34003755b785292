/*
 * The attached properties shown for every UI element besides its own properties (those of the
 * types PropertyValueCollector lists), and the comparer that keeps each property once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class ExtraPropertySource {
    public static IEnumerable<PropertyDescriptorInfo> GetProperties() {
        return PropertyValueCollector.GetAttachedPropertyParentTypes().SelectMany(type => TypeNameFormatter.GetAttachedProperties(type));
    }
}

/// <summary>
/// Properties with the same name are the same property.
/// </summary>
internal sealed class PropertyNameComparer : IEqualityComparer<PropertyDescriptorInfo> {
    public bool Equals(PropertyDescriptorInfo x, PropertyDescriptorInfo y) {
        return string.Equals(x.GetName(), y.GetName(), StringComparison.Ordinal);
    }

    public int GetHashCode(PropertyDescriptorInfo obj) {
        return StringComparer.Ordinal.GetHashCode(obj.GetName());
    }
}
