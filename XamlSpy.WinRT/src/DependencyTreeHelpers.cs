using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;

/// <summary>
/// Gives each inspected object a Guid the desktop tool can refer to, and walks the tree of the
/// current PopupScope: its roots are the window content and the open popups.
/// </summary>
static partial class DependencyTreeHelpers
{
	static readonly object sync = new object();
	static readonly ConditionalWeakTable<DependencyObject, object> ids = new ConditionalWeakTable<DependencyObject, object>();
	static readonly Dictionary<Guid, WeakReference> objects = new Dictionary<Guid, WeakReference>();

	/// <summary>
	/// Holds a RelativeSource TemplatedParent binding while FindTemplatedParent reads it; registered
	/// on first use, on the UI thread.
	/// </summary>
	static DependencyProperty templatedParentProperty;

	/// <summary>
	/// The same object always gets the same id; the registry holds objects weakly.
	/// </summary>
	public static Guid GetId(DependencyObject element)
	{
		if (element == null)
			throw new ArgumentNullException("element");
		lock (sync)
		{
			object id;
			if (ids.TryGetValue(element, out id))
				return (Guid)id;
			var guid = Guid.NewGuid();
			ids.Add(element, guid);
			// Entries of collected objects are dropped each time the registry has doubled.
			if (objects.Count >= 1024 && (objects.Count & (objects.Count - 1)) == 0)
			{
				foreach (var dead in objects.Where(p => !p.Value.IsAlive).Select(p => p.Key).ToArray())
					objects.Remove(dead);
			}
			objects[guid] = new WeakReference(element);
			return guid;
		}
	}

	/// <summary>
	/// Null for an unknown id or an object that has been collected.
	/// </summary>
	public static DependencyObject GetObject(Guid id)
	{
		lock (sync)
		{
			WeakReference reference;
			if (objects.TryGetValue(id, out reference))
				return (DependencyObject)reference.Target;
			return null;
		}
	}

	/// <summary>
	/// The visual parent; a popup's child has its popup as parent, and the window content, the
	/// root of the scope, has none.
	/// </summary>
	public static DependencyObject GetParent(DependencyObject element)
	{
		if (element == null)
			throw new ArgumentNullException("element");
		if ((object)element == PopupScope.GetScope().GetRootElement())
			return null;
		var frameworkElement = element as FrameworkElement;
		if (frameworkElement != null && frameworkElement.Parent is Popup)
			return frameworkElement.Parent;
		var parent = VisualTreeHelper.GetParent(element);
		if (parent == null && frameworkElement != null)
			parent = frameworkElement.Parent;
		return parent;
	}

	/// <summary>
	/// The roots of the current scope, read on the scope's UI thread.
	/// </summary>
	public static IEnumerable<DependencyObject> GetRootObjects()
	{
		return DispatcherHelper.Invoke(() => EnumerateRoots().ToArray(), PopupScope.GetScope().GetDispatcher());
	}

	/// <summary>
	/// The control whose template created the element, or null when it comes from no template.
	/// </summary>
	public static DependencyObject FindTemplatedParent(FrameworkElement element)
	{
		if (templatedParentProperty == null)
			templatedParentProperty = DependencyProperty.RegisterAttached("TemplatedParent", typeof(object), typeof(DependencyTreeHelpers), new PropertyMetadata(null));
		element.SetBinding(templatedParentProperty, new Binding { RelativeSource = new RelativeSource { Mode = RelativeSourceMode.TemplatedParent } });
		var templatedParent = element.GetValue(templatedParentProperty) as DependencyObject;
		element.ClearValue(templatedParentProperty);
		return templatedParent;
	}

	public static FrameworkElement GetFocusedElement()
	{
		return FocusManager.GetFocusedElement() as FrameworkElement;
	}
}
