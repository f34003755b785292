/*
 * The dependency properties PropertyBindingHost creates, one per property name, and which
 * properties a plain binding path can read.
 */
using System.Collections.Generic;
using System.Windows;

internal sealed partial class PropertyBindingHost {
    private static readonly Dictionary<string, DependencyProperty> properties = new Dictionary<string, DependencyProperty>();

    private DependencyProperty CreateProperty(PropertyDescriptorInfo descriptor) {
        lock (properties) {
            DependencyProperty property;
            if (!properties.TryGetValue(descriptor.GetName(), out property)) {
                property = DependencyProperty.RegisterAttached("Mirror" + descriptor.GetName(), typeof(object), typeof(PropertyBindingHost), new PropertyMetadata(null));
                properties.Add(descriptor.GetName(), property);
            }
            return property;
        }
    }

    /// <summary>
    /// Readable CLR properties are; attached and ignored ones are not.
    /// </summary>
    private static bool IsSimplePropertyReference(PropertyDescriptorInfo descriptor) {
        return !descriptor.IsAttached() && !descriptor.IsIgnored();
    }
}
