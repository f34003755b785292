using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;

/// <summary>
/// Mirrors the properties of one element into dependency properties of its own through one-way
/// bindings.
/// </summary>
internal sealed class BindingAttacher : DependencyObject
{
	/// <summary>
	/// The slots bound for the attached element; null while nothing is attached.
	/// </summary>
	private DependencyProperty[] dependencyProperties;

	/// <summary>
	/// True while AttachTo rebuilds the slots, so those changes are not reported.
	/// </summary>
	private bool isBindingSilenced;

	private Dictionary<Tuple<string, string>, DependencyProperty> customDependencyProperties = new Dictionary<Tuple<string, string>, DependencyProperty>();

	public BindingAttacher()
	{
	}

	/// <summary>
	/// One slot per owner type and property, registered once per host under a unique name.
	/// </summary>
	private DependencyProperty CreateShallowDependencyProperty(ClrProperty property)
	{
		var tag = Tuple.Create(property.GetOwnerType().GetFullName(), property.GetName());
		DependencyProperty result;
		if (!this.customDependencyProperties.TryGetValue(tag, out result))
		{
			var name = Guid.NewGuid().ToString("N") + property.GetName();
			result = DependencyProperty.Register(name, typeof(object), typeof(BindingAttacher), new PropertyMetadata(null, OnPropertyChanged));
			this.customDependencyProperties[tag] = result;
		}

		return result;
	}

	/// <summary>
	/// Binds a slot to each property of the element that is not attached.
	/// </summary>
	private IEnumerable<DependencyProperty> CreateShallowDependencyProperties(FrameworkElement element)
	{
		foreach (var property in TreeEnumerables.GetAllProperties(element).Where(p => !p.IsAttached()))
		{
			var slot = this.CreateShallowDependencyProperty(property);
			BindingOperations.SetBinding(this, slot, new Binding { Path = new PropertyPath(property.GetName()), Source = element, Mode = BindingMode.OneWay });
			yield return slot;
		}
	}

	private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		var host = (BindingAttacher)d;
		if (host.isBindingSilenced)
		{
			return;
		}
	}

	/// <summary>
	/// Mirrors the element instead of the one attached before; null detaches.
	/// </summary>
	public void AttachTo(FrameworkElement element)
	{
		this.isBindingSilenced = true;

		// Old values are cleared before the new slots are built.
		if (this.dependencyProperties != null)
		{
			foreach (DependencyProperty p in this.dependencyProperties)
			{
				this.ClearValue(p);
			}

			this.dependencyProperties = null;
		}

		if (element != null)
		{
			this.dependencyProperties = this.CreateShallowDependencyProperties(element).ToArray();
		}

		this.isBindingSilenced = false;
	}
}
