/*
 * Gives every inspected object a Guid that the desktop tool uses to refer to it, and describes
 * objects as ObjectInfo. Objects are held weakly, so inspecting them keeps none alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using FirstFloor.XamlSpy;

internal static class ObjectInfoFactory {
    private static readonly ConditionalWeakTable<DependencyObject, object> ids = new ConditionalWeakTable<DependencyObject, object>();
    private static readonly Dictionary<Guid, WeakReference> objects = new Dictionary<Guid, WeakReference>();

    public static Guid GetId(DependencyObject obj) {
        lock (objects) {
            object id;
            if (!ids.TryGetValue(obj, out id)) {
                id = Guid.NewGuid();
                ids.Add(obj, id);
                objects.Add((Guid)id, new WeakReference(obj));
            }
            return (Guid)id;
        }
    }

    /// <summary>
    /// The object with the id, or null when the id is unknown or the object is gone.
    /// </summary>
    public static DependencyObject GetObject(Guid id) {
        lock (objects) {
            WeakReference reference;
            return objects.TryGetValue(id, out reference) ? reference.Target as DependencyObject : null;
        }
    }

    public static ObjectInfo Create(DependencyObject obj) {
        var type = XamlTypeInfo.GetTypeInfo(obj.GetType());
        var element = obj as FrameworkElement;
        return new ObjectInfo {
            Id = new ObjectIdentifier { DependencyId = GetId(obj) },
            Name = DependencyHelper.GetName(obj),
            TypeName = type.GetTypeSafeName(),
            TypeId = type.GetTypeUniqueId(),
            DescendantCount = DependencyHelper.GetChildren(obj).Count(),
            SourceInfo = XamlMetadata.GetSourceInfo(obj),
            HasNewDataContext = element != null && element.ReadLocalValue(FrameworkElement.DataContextProperty) != DependencyProperty.UnsetValue
        };
    }
}
