/*
 * Serves the desktop tool's calls against the app's live UI: selection settings and the selection
 * itself, type and property definitions, property values (get, set, clear), tree browsing and
 * search. Objects are referred to by the Guids of ObjectInfoFactory; property paths join member
 * names with '#' (see PropertyValueSerializer.ExtendIdentifier). Work on UI objects runs on the
 * UI thread. The service name and the selection notification match the WinRT client's, so the
 * tool talks to both the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace FirstFloor.XamlSpy.Services
{
	public partial class UIService : RpcService
	{
		private SelectionSettings selectionSettings;

		public UIService()
			: base("1248513942")
		{
		}

		/// <summary>
		/// The settings from the tool, or the defaults until it sends some.
		/// </summary>
		internal SelectionSettings GetSelectionSettings()
		{
			return this.selectionSettings ?? CreateDefaultSettings();
		}

		private static SelectionSettings CreateDefaultSettings()
		{
			return new SelectionSettings { Animate = false, BorderThickness = SelectionBorderThickness.Thick, Color = unchecked((int)0xFFFF0000), Fill = false, SelectTemplatedParent = false, ShowTooltip = true };
		}

		/// <summary>
		/// Shows the element as selected on its page and, when asked, tells the tool's explorers.
		/// </summary>
		internal void SelectElement(ContentPage page, FrameworkElement element, bool raiseSelected)
		{
			if (element != null && this.GetSelectionSettings().SelectTemplatedParent && element.TemplatedParent is FrameworkElement)
			{
				element = (FrameworkElement)element.TemplatedParent;
			}
			SelectionOverlay overlay = page.GetSelectionOverlay();
			overlay.ReattachLayoutHandler(overlay.GetTargetElement(), element);
			overlay.SetTargetElement(element);
			if (element != null)
			{
				Rect bounds;
				overlay.GetTransformedPoints(element, out bounds);
				page.GetRulerOverlay().ShowBounds(bounds);
				if (raiseSelected)
				{
					this.RaiseSelectionChanged(element);
				}
			}
		}

		/// <summary>
		/// Sends this client's id and the ids from the element up to its root to the explorers.
		/// </summary>
		private void RaiseSelectionChanged(FrameworkElement element)
		{
			Guid[] ids = DependencyHelper.GetTrailingEdge(element).Select(ObjectInfoFactory.GetId).ToArray();
			ClientSettings settings = RegistrationService.GetInstance().GetRegistrar();
			settings.InvokeOnClientType(ClientType.Explorer, "1248513951", "1248514017", new object[] { settings.GetClientId(), ids });
		}

		#region RPC

		public void SetSelectionSettings(SelectionSettings settings)
		{
			this.selectionSettings = settings;
			UiDispatcher.Post(delegate {
				foreach (ContentPage page in ContentPage.EnumerateScopes())
				{
					page.GetSelectionOverlay().RefreshOverlay();
				}
			});
		}

		public BaseTypeDefinitionInfo GetBaseTypeDefinition(int typeId)
		{
			XamlTypeInfo type = FindType(typeId);
			return new BaseTypeDefinitionInfo { TypeId = typeId, BaseTypeIds = type.EnumerateBaseTypes().Select(t => t.GetTypeUniqueId()).ToArray() };
		}

		public PropertyDefinitionInfo[] GetWellKnownAttachedPropertyDefinitions()
		{
			return ExtraPropertySource.GetProperties().Where(p => !p.IsIgnored()).Select(ToDefinition).ToArray();
		}

		/// <summary>
		/// The properties each type declares, in the order of the ids.
		/// </summary>
		public PropertyDefinitionInfo[] GetPropertyDefinitions(params int[] typeIds)
		{
			return typeIds.SelectMany(id => TypeNameFormatter.GetProperties(FindType(id).GetClrType(), false)).Where(p => !p.IsIgnored()).Select(ToDefinition).ToArray();
		}

		public PropertyValue[] GetPropertyValues(ObjectIdentifier objectId, bool includeAttached)
		{
			return this.InvokeOnElement(objectId, obj => SelectProvider(obj).GetPropertyValues(objectId, obj, includeAttached).ToArray());
		}

		/// <summary>
		/// Sets a property from text and answers with the object's values afterwards.
		/// </summary>
		public PropertyValue[] SetPropertyValue(ObjectIdentifier objectId, string propertyName, string value, bool includeAttached)
		{
			return this.InvokeOnElement(objectId, obj => {
				PropertyValueSerializer provider = SelectProvider(obj);
				provider.SetProperty(obj, propertyName, value);
				return provider.GetPropertyValues(objectId, obj, includeAttached).ToArray();
			});
		}

		public PropertyValue[] ClearPropertyValue(ObjectIdentifier objectId, string propertyName, bool includeAttached)
		{
			return this.InvokeOnElement(objectId, obj => {
				PropertyValueSerializer provider = SelectProvider(obj);
				provider.ClearProperty(obj, propertyName);
				return provider.GetPropertyValues(objectId, obj, includeAttached).ToArray();
			});
		}

		/// <summary>
		/// The page's root visual and its open popups.
		/// </summary>
		public ObjectInfo[] GetRootObjects()
		{
			return UiDispatcher.Invoke(() => ContentPage.GetCurrent().EnumerateElements(false).Select(e => ObjectInfoFactory.Create(e)).ToArray());
		}

		/// <summary>
		/// The ids from the object up to its root; null for an unknown id.
		/// </summary>
		public Guid[] GetAncestorsAndSelf(Guid id)
		{
			DependencyObject obj = ObjectInfoFactory.GetObject(id);
			return obj == null ? null : UiDispatcher.Invoke(() => DependencyHelper.GetTrailingEdge(obj).Select(ObjectInfoFactory.GetId).ToArray());
		}

		public ObjectInfo[] GetChildren(Guid id)
		{
			DependencyObject obj = ObjectInfoFactory.GetObject(id);
			return obj == null ? null : UiDispatcher.Invoke(() => DependencyHelper.GetChildren(obj).Select(ObjectInfoFactory.Create).ToArray());
		}

		/// <summary>
		/// The children of each id, after the root objects when includeRootObjects is set; null when
		/// any id is unknown.
		/// </summary>
		public ObjectInfoCollection[] GetChildrenCollections(Guid[] ids, bool includeRootObjects)
		{
			if (ids == null)
			{
				throw new ArgumentNullException("ids");
			}
			var collections = new List<ObjectInfoCollection>();
			if (includeRootObjects)
			{
				collections.Add(new ObjectInfoCollection { Items = this.GetRootObjects() });
			}
			foreach (Guid id in ids)
			{
				ObjectInfo[] children = this.GetChildren(id);
				if (children == null)
				{
					return null;
				}
				collections.Add(new ObjectInfoCollection { ParentId = id, Items = children });
			}
			return collections.ToArray();
		}

		/// <summary>
		/// Selects the element with the id on its page; Guid.Empty clears the selection.
		/// </summary>
		public void SelectElement(Guid id, bool raiseSelected)
		{
			UiDispatcher.Invoke(delegate {
				var element = id == Guid.Empty ? null : ObjectInfoFactory.GetObject(id) as FrameworkElement;
				if (id == Guid.Empty || element != null)
				{
					this.SelectElement(ContentPage.GetCurrent(), element, raiseSelected);
				}
				return element;
			});
		}

		/// <summary>
		/// Selects the element that has the keyboard focus, if any.
		/// </summary>
		public void SelectFocusedElement()
		{
			UiDispatcher.Invoke(delegate {
				var element = Keyboard.FocusedElement as FrameworkElement;
				if (element != null)
				{
					this.SelectElement(ContentPage.GetCurrent(), element, true);
				}
				return element;
			});
		}

		/// <summary>
		/// Tells the explorers the current selection again.
		/// </summary>
		public void SyncSelectedElement()
		{
			UiDispatcher.Invoke(delegate {
				var element = ContentPage.EnumerateScopes().Select(p => p.GetSelectionOverlay().GetTargetElement()).FirstOrDefault(e => e != null);
				if (element != null)
				{
					this.RaiseSelectionChanged(element);
				}
				return element;
			});
		}

		/// <summary>
		/// Elements whose name or type name contains the term (or equals it, for an exact search),
		/// names first, each element once.
		/// </summary>
		public ObjectInfo[] Search(SearchQuery query)
		{
			if (query == null)
			{
				throw new ArgumentNullException("query");
			}
			if (string.IsNullOrEmpty(query.SearchTerm))
			{
				return new ObjectInfo[0];
			}
			Func<string, bool> matches = text => text != null && (query.SearchExact
				? text.Equals(query.SearchTerm, StringComparison.Ordinal)
				: text.IndexOf(query.SearchTerm, StringComparison.OrdinalIgnoreCase) != -1);
			return UiDispatcher.Invoke(delegate {
				var roots = ContentPage.GetCurrent().EnumerateElements(false).ToArray();
				var all = roots.SelectMany(root => DependencyHelper.GetDescendants(new Stack<DependencyObject>(new[] { root }))).ToArray();
				var names = new HashSet<string>(all.Select(o => o.GetName().RemoveFormatting()).Where(matches));
				var types = new HashSet<string>(all.Select(o => o.GetType().FullName).Where(matches));
				var byName = roots.SelectMany(root => SearchForInstances(new SearchRequest { Names = names, MaxResults = query.MaxResults }, null, root));
				var byType = roots.SelectMany(root => SearchForInstances(new SearchRequest { MaxResults = query.MaxResults }, types, root));
				return DistinctHelper.DistinctBy(byName.Concat(byType), info => info.Id.DependencyId).Take(query.MaxResults).ToArray();
			});
		}

		#endregion

		private static XamlTypeInfo FindType(int typeId)
		{
			XamlTypeInfo type = XamlTypeInfo.FromTypeId(typeId);
			if (type == null)
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unknown type id {0}.", typeId));
			}
			return type;
		}

		private static PropertyDefinitionInfo ToDefinition(PropertyDescriptorInfo property)
		{
			string defaultValue;
			ConverterLookup.Convert(property.GetDefaultValue(), out defaultValue);
			return new PropertyDefinitionInfo {
				PropertyName = property.GetName(),
				PropertyTypeId = XamlTypeInfo.GetTypeInfo(property.GetPropertyType()).GetTypeUniqueId(),
				OwnerTypeId = property.GetOwner().GetTypeUniqueId(),
				IsReadOnly = property.IsReadOnly(),
				DefaultValueString = defaultValue
			};
		}

		/// <summary>
		/// Styles, resource dictionaries and collections have inspectors of their own; any other
		/// object shows its properties.
		/// </summary>
		private static PropertyValueSerializer SelectProvider(object obj)
		{
			if (obj is Style)
			{
				return new StyleInspector();
			}
			if (obj is ResourceDictionary)
			{
				return new ResourceInspector();
			}
			if (obj is IEnumerable && !(obj is string) && !(obj is DependencyObject))
			{
				return new ItemPropertyProvider();
			}
			return new PropertyValueCollector();
		}

		/// <summary>
		/// Resolves the identifier (an object and a '#'-separated member path: property names,
		/// "[index]" items or "[key]" resources) on the UI thread and runs reader on the result;
		/// default(T) for an unknown object or a null value.
		/// </summary>
		private T InvokeOnElement<T>(ObjectIdentifier identifier, Func<object, T> reader)
		{
			return UiDispatcher.Invoke(delegate {
				object current = identifier.DependencyId == Guid.Empty ? Application.Current : (object)ObjectInfoFactory.GetObject(identifier.DependencyId);
				if (current != null && !string.IsNullOrEmpty(identifier.PropertyPath))
				{
					foreach (string name in identifier.PropertyPath.Split('#'))
					{
						current = GetMemberValue(current, name);
						if (current == null)
						{
							break;
						}
					}
				}
				return current == null ? default(T) : reader(current);
			});
		}

		private static object GetMemberValue(object obj, string name)
		{
			if (name.Length > 1 && name[0] == '[' && name[name.Length - 1] == ']')
			{
				string key = name.Substring(1, name.Length - 2);
				var dictionary = obj as IDictionary ?? (obj is FrameworkElement ? ((FrameworkElement)obj).Resources : null);
				if (dictionary != null)
				{
					var entry = dictionary.Keys.Cast<object>().FirstOrDefault(k => k.ToString() == key);
					return entry == null ? null : dictionary[entry];
				}
				int index;
				var items = obj is System.Windows.Controls.ItemsControl ? ((System.Windows.Controls.ItemsControl)obj).Items : obj as IEnumerable;
				return items != null && int.TryParse(key, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) ? items.Cast<object>().ElementAtOrDefault(index) : null;
			}
			var property = TypeNameFormatter.GetProperties(obj.GetType(), true).Concat(ExtraPropertySource.GetProperties())
				.FirstOrDefault(p => p.GetName() == name && p.CanRead(obj));
			if (property == null)
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Member '{0}' not found.", name));
			}
			return property.GetValue(obj);
		}
	}
}
