/*
 * Keeps a set of dependency properties, registered at run time, that stand for the properties of
 * whatever FrameworkElement is passed to AttachTo. CreateShallowDependencyProperty caches each
 * registration by owner type and property name. An element with the same properties as an earlier
 * one therefore reuses those registrations instead of adding new ones. AttachTo clears the values
 * on the previous set before building a new one, and change notifications stay silenced for the
 * whole swap.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Windows.UI.Xaml;

internal sealed partial class DynamicPropertyHost : DependencyObject {
  /// <summary>
  /// Properties created for the currently attached element. Each AttachTo call clears their values
  /// and sets this to null, and it stays null when the element passed is null.
  /// </summary>
  private DependencyProperty[] dependencyProperties;
  /// <summary>
  /// While this is true, OnPropertyChanged returns at once. AttachTo holds it true from before the
  /// ClearValue loop until the new array is built.
  /// </summary>
  private bool isBindingSilenced;
  /// <summary>
  /// Cache keyed by owner type and property name, so registering for the same key twice returns the
  /// first DependencyProperty.
  /// </summary>
  private Dictionary<string, DependencyProperty> customDependencyProperties = new Dictionary<string, DependencyProperty>();

  public DynamicPropertyHost() {
  }

  private DependencyProperty CreateShallowDependencyProperty(ReflectedProperty property) {
    string tag = string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650833255), property.GetOwnerType().rj(), property.GetPropertyName());
    DependencyProperty result;

    if (!this.customDependencyProperties.TryGetValue(tag, out result)) {
      // The cache key and the registered name are built differently. The key uses the owner type,
      // while the registered name uses a fresh Guid in its place, so each new registration gets a
      // distinct name.
      string name = string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650833255), Guid.NewGuid(), property.GetPropertyName());
      // Every property is registered as type Object with DynamicPropertyHost as its owner,
      // whatever the type of the reflected property.
      result = DependencyProperty.Register(name, typeof(Object), typeof(DynamicPropertyHost), new PropertyMetadata(new PropertyChangedCallback(DynamicPropertyHost.OnPropertyChanged)));
      this.customDependencyProperties[tag] = result;
    }

    return result;
  }

  private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
    DynamicPropertyHost host = (DynamicPropertyHost)d;

    if (host.isBindingSilenced) {
      return;
    }
  }

  public void AttachTo(FrameworkElement element) {
    // Set before ClearValue so that the change callbacks raised while old values are cleared are
    // ignored.
    this.isBindingSilenced = true;

    if (this.dependencyProperties != null) {
      foreach (DependencyProperty p in this.dependencyProperties) {
        this.ClearValue(p);
      }

      this.dependencyProperties = null;
    }

    if (element != null) {
      this.dependencyProperties = this.CreateShallowDependencyProperties(element).ToArray();
    }

    this.isBindingSilenced = false;
  }
}
