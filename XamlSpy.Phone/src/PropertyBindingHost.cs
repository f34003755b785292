/*
 * Mirrors the readable properties of a source object onto this host by binding one newly created
 * dependency property for each eligible descriptor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FirstFloor.XamlSpy;

/// <summary>
/// Wraps a type deriving from <see cref="T:System.Windows.DependencyObject"/> in an
/// object that exposes all properties that can be read using a simple <see cref="T:System.Windows.Data.Binding"/>.
/// </summary>
internal sealed partial class PropertyBindingHost : DependencyObject {
    /// <summary>
    /// Lazy: each binding is made only as the caller enumerates, so a sequence that is never
    /// enumerated sets no bindings. Each binding is OneWay from the source property of the same
    /// name.
    /// </summary>
    public IEnumerable<DependencyProperty> SetBindings(DependencyObject source) {
        XamlTypeInfo typeInfo = DependencyHelper.GetTypeInfo(source);
        foreach(PropertyDescriptorInfo descriptor in typeInfo.EnumerateTypeProperties()
            .Where(p => IsSimplePropertyReference(p))) {
            DependencyProperty property = this.CreateProperty(descriptor);
            Binding binding = new Binding {
                Path = new PropertyPath(descriptor.GetName()),
                Source = source,
                Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(this, property, binding);
            yield return property;
        }
    }
}
