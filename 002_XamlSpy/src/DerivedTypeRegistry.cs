/*
 * Catalogues a non-UI dependency-object type plus its subclasses from the same assembly under
 * names, then creates instances by name; CreateFor returns null when nothing qualifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Windows.UI.Xaml;

internal sealed partial class DerivedTypeRegistry : ValueDescriptor
{
    private Dictionary<string, Type> types;
    
    public string[] GetTypeNames()
    {
        return types.Keys.OrderBy(i => i).ToArray();
    }

    public bool IsInitialListEnumerable()
    {
        return false;
    }

    public bool IsReadOnly()
    {
        return false;
    }

    public bool IsNamed()
    {
        return true;
    }

    public bool TryGetName(object value, out string name)
    {
        throw new NotSupportedException();
    }

    public bool TryCreateInstance(string name, out object instance)
    {
        Type type;
        // An unknown name yields false and a null instance; a found type is built with its public
        // parameterless constructor, so a type lacking one makes Activator throw.
        if (types.TryGetValue(name, out type))
        {
            instance = Activator.CreateInstance(type);
            return true;
        }

        instance = null;
        return false;
    }
    
    public static DerivedTypeRegistry CreateFor(Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(-1650833265));
        }

        var info = type.GetTypeInfo();
        // UIElement types are turned away first, so visual elements never reach the assembly scan.
        if (typeof(UIElement).GetTypeInfo().IsAssignableFrom(info))
        {
            return null;
        }

        if (!typeof(DependencyObject).GetTypeInfo().IsAssignableFrom(info))
        {
            return null;
        }

        // The scan keeps the type itself as well as its subclasses, and each of them must also
        // pass PropertyCollector.sd.
        Type[] items = n.a(info.Assembly).Where(i => (i == type || i.GetTypeInfo().IsSubclassOf(type)) && PropertyCollector.sd(i)).ToArray();
        if (items.Length > 0)
        {
            return new DerivedTypeRegistry(items);
        }
        return null;
    }
}
