/*
 * Serves remote calls from the desktop inspection tool against the live UI tree. Each public
 * method resolves a GUID to a DependencyObject through DependencyTreeHelpers, runs the work on
 * that object's dispatcher with DispatcherHelper.Invoke, and converts the results into
 * serializable info objects. Property reads and edits all go through InvokeOnElement, which first
 * walks an optional backslash-separated property path and then hands the target to its property
 * provider. Selection state lives in the adorners of PopupScope instances.
 * SetCurrentSelection, the timer tick and the RPC selection methods share selectionSettings,
 * pendingScope and selectionTimer, and every selection change reaches the client through
 * RaiseSelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation;

namespace FirstFloor.XamlSpy.Services {
    /// <summary>
    /// Enables XAML Spy client applications to interact with the
    /// visual tree of the application. 
    /// </summary>
    public class UIService : RpcService
    {
        /// <summary>
        /// Debounces deferred selections: SetCurrentSelection restarts it, and its tick reports the
        /// selection only once 200 ms pass without another deferred change.
        /// </summary>
        private DispatcherTimer selectionTimer;
        /// <summary>
        /// Scope last passed to SetCurrentSelection; the timer tick reads and clears it, and falls
        /// back to PopupScope.GetScope() when it is null.
        /// </summary>
        private PopupScope pendingScope;
        /// <summary>
        /// Null until SetSelectionSettings runs; the defaults stand in until then.
        /// </summary>
        private SelectionSettings selectionSettings;

        /// <summary>
        /// Create a new UIService instance.
        /// </summary>
        public UIService()
            : base("1248513942")
        {
            // The timer is created stopped; only SetCurrentSelection starts it.
            selectionTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
            selectionTimer.Tick += this.OnSelectionTimerTick;
        }

        internal SelectionSettings GetSelectionSettings()
        {
            return this.selectionSettings ?? CreateDefaultSettings();
        }

        /// <summary>
        /// Used when the client sends null settings; every adorner restyles to these values in that
        /// case.
        /// </summary>
        private static SelectionSettings CreateDefaultSettings()
        {
            return new SelectionSettings
                       {
                           Animate = false,
                           BorderThickness = SelectionBorderThickness.Thick,
                           Color = unchecked((int)0xFFFF0000),
                           Fill = false,
                           SelectTemplatedParent = false,
                           ShowTooltip = true
                       };
        }

        /// <summary>
        /// Moves the highlight of scope's adorner to element and notifies the client. It notifies
        /// at once, or, when shouldSelectDefer is true, through selectionTimer, so that a rapid run
        /// of changes yields a single notification.
        /// </summary>
        internal void SetCurrentSelection(PopupScope scope, FrameworkElement element, bool shouldSelectDefer)
        {
            // Stored even when element is null or already selected, so a pending tick reports from
            // the most recent scope.
            this.pendingScope = scope;
            // the developer may elect to see the associated templated control instead
            // of the template
            if (element != null && this.GetSelectionSettings().SelectTemplatedParent)
            {
                // A null templated parent leaves element null, so nothing is selected below.
                element = (FrameworkElement)DependencyTreeHelpers.FindTemplatedParent(element);
            }
            if (element != null)
            {
                // Reselecting the element already shown does nothing, so repeated hits on the same
                // element neither restart the timer nor notify again.
                if (!object.ReferenceEquals(element, scope.GetAdorner().GetSelected()))
                {
                    scope.GetAdorner().SetSelected(element);
                    if (shouldSelectDefer)
                    {
                        // Stop then Start resets the countdown; for example, three deferred
                        // changes 100 ms apart produce a single tick 200 ms after the third.
                        selectionTimer.Stop();
                        selectionTimer.Start();
                    }
                    else
                    {
                        this.RaiseSelectionChanged(element);
                    }
                }
            }
        }

        /// <summary>
        /// Stopping first keeps the timer from ticking again. The selected element is read from the
        /// adorner at tick time, so the report reflects the last change of a burst rather than the
        /// first.
        /// </summary>
        private void OnSelectionTimerTick(object sender, object e)
        {
            selectionTimer.Stop();
            PopupScope source = this.pendingScope;
            if (source == null)
            {
                source = PopupScope.GetScope();
            }
            // Cleared so the next burst does not reuse a stale scope.
            this.pendingScope = null;
            this.RaiseSelectionChanged(source.GetAdorner().GetSelected());
        }

        private void RaiseSelectionChanged(FrameworkElement selectedItem)
        {
            // A null selection sends nothing to the client.
            if (selectedItem != null)
            {
                // send the selected item
                Guid[] ancestorIds = TreeEnumerables.EnumerateAncestorsAndSelf(selectedItem).Select(s => TreeEnumerables.GetDependencyId(s)).ToArray();
                // Sends the monitor ID and the ID sequence that
                // TreeEnumerables.EnumerateAncestorsAndSelf and GetDependencyId produce for the
                // element to the Explorer client.
                ClientContext channel = ServiceContainer.GetInstance().GetClientContext();
                channel.InvokeClient(ClientType.Explorer, "1248513951", "1248514017", new object[] { channel.GetClientId(), ancestorIds });
            }
        }

        #region RPC

        /// <summary>
        /// Change selection highlighter.
        /// </summary>
        /// <param name="settings">New settings.</param>
        public void SetSelectionSettings(SelectionSettings settings)
        {
            // Null settings fall back to the defaults. Every scope's adorner restyles immediately,
            // so highlights already shown pick up the change.
            selectionSettings = settings ?? CreateDefaultSettings();
            var scopes = PopupScope.GetScopes();
            foreach (var scope in scopes)
            {
                scope.GetAdorner().Refresh();
            }
        }

        /// <summary>
        /// Get the base type definition of a given type.
        /// </summary>
        /// <param name="typeId">Type ID.</param>
        /// <returns>Type definition.</returns>
        public BaseTypeDefinitionInfo GetBaseTypeDefinition(int typeId)
        {
            // Type IDs are resolved through XamlTypeInfo.FromTypeId; the same lookup backs
            // GetTypeDefinitions and GetPropertyDefinitions.
            return XamlSpyInfoExtensions.ToBaseTypeDefinitionInfo(XamlTypeInfo.FromTypeId(typeId));
        }

        /// <summary>
        /// Get the type definitions of given types.
        /// </summary>
        /// <param name="typeIds">Type IDs.</param>
        /// <returns>Type definitions.</returns>
        public TypeDefinitionInfo[] GetTypeDefinitions(params int[] typeIds)
        {
            // Output order matches typeIds one for one; calling with no IDs yields an empty array.
            return typeIds.Select(s => XamlSpyInfoExtensions.ToTypeDefinitionInfo(XamlTypeInfo.FromTypeId(s))).ToArray();
        }

        /// <summary>
        /// Get metadata informaion for well known attached properties.
        /// </summary>
        /// <returns>An array of attached property intormation.</returns>
        public PropertyDefinitionInfo[] GetWellKnownAttachedPropertyDefinitions()
        {
            // Obsolete attached properties are dropped before conversion.
            return ProviderSelector.objectProvider.GetWellKnownAttachedProperties().Where(s => !s.IsObsolete()).Select(s => XamlSpyInfoExtensions.ToPropertyDefinitionInfo(s)).ToArray();
        }

        /// <summary>
        /// Get metadata informaion for properties.
        /// </summary>
        /// <param name="typeIds">Type IDs.</param>
        /// <returns>An array of property intormation.</returns>
        public PropertyDefinitionInfo[] GetPropertyDefinitions(params int[] typeIds)
        {
            // Flattens the properties of all given types into one array in typeIds order, dropping
            // members that are obsolete or for which IsBrowsableAttributeSet is true.
            return typeIds.SelectMany(s => XamlTypeInfo.FromTypeId(s).GetAllProperties(), (s, t) => new {
                TypeId = s, MemberInfo = t
            }).Where(s => !s.MemberInfo.IsObsolete() && !s.MemberInfo.IsBrowsableAttributeSet()).Select(s => XamlSpyInfoExtensions.ToPropertyDefinitionInfo(s.MemberInfo)).ToArray();
        }

        /// <summary>
        /// Get value(s) of given object's properties.
        /// </summary>
        /// <param name="objectId">Dependency Object ID combined with optional property path.</param>
        /// <param name="includeAttached">True for attached properties.</param>
        /// <returns>Property values.</returns>
        public PropertyValue[] GetPropertyValues(ObjectIdentifier objectId, bool includeAttached)
        {
            // Resolves objectId and its property path on the UI thread and returns the provider's
            // values; an unresolved ID or a null path target yields null.
            return this.InvokeOnElement(objectId, delegate(object obj) {
                return ProviderSelector.SelectProvider(obj).GetPropertyValues(objectId, obj, includeAttached).ToArray();
            });
        }

        /// <summary>
        /// Set value of a given object's property.
        /// </summary>
        /// <param name="objectId">Dependency Object ID combined with optional property path.</param>
        /// <param name="propertyName">Property name.</param>
        /// <param name="value">The value to set.</param>
        /// <param name="includeAttached">True for attached properties.</param>
        /// <returns>Property values.</returns>
        public PropertyValue[] SetPropertyValue(ObjectIdentifier objectId, string propertyName, string value, bool includeAttached)
        {
            // The value travels as a string and the property provider handles it. The method then
            // returns the full refreshed value list rather than just the changed property.
            return this.InvokeOnElement(objectId, delegate(object obj) {
                PropertyBase provider = ProviderSelector.SelectProvider(obj);
                provider.SetValue(obj, propertyName, value);
                return provider.GetPropertyValues(objectId, obj, includeAttached).ToArray();
            });
        }

        /// <summary>
        /// Clear value of a given object's property.
        /// </summary>
        /// <param name="objectId">Dependency Object ID combined with optional property path.</param>
        /// <param name="propertyName">Property name.</param>
        /// <param name="includeAttached">True for attached properties.</param>
        /// <returns>Property values.</returns>
        public PropertyValue[] ClearPropertyValue(ObjectIdentifier objectId, string propertyName, bool includeAttached)
        {
            // Same flow as SetPropertyValue: the value is cleared, then the whole refreshed list
            // is returned.
            return this.InvokeOnElement(objectId, delegate(object obj) {
                PropertyBase provider = ProviderSelector.SelectProvider(obj);
                provider.ClearValue(obj, propertyName);
                return provider.GetPropertyValues(objectId, obj, includeAttached).ToArray();
            });
        }

        /// <summary>
        /// Remove a named member.
        /// </summary>
        /// <param name="objectId">Object ID.</param>
        /// <param name="memberName">Member name.</param>
        /// <param name="includeAttached">True for attached properties.</param>
        /// <returns>Member names.</returns>
        public PropertyValue[] RemoveMember(ObjectIdentifier objectId, string memberName, bool includeAttached)
        {
            // The member is removed through the object's provider, then the refreshed value list
            // is returned so the client can redraw its grid.
            return this.InvokeOnElement(objectId, delegate(object obj) {
                PropertyBase provider = ProviderSelector.SelectProvider(obj);
                provider.RemoveMember(obj, memberName);
                return provider.GetPropertyValues(objectId, obj, includeAttached).ToArray();
            });
        }

        /// <summary>
        /// Get root elements/windows.
        /// </summary>
        /// <returns>An array of root objects.</returns>
        public ObjectInfo[] GetRootObjects()
        {
            // Each root is converted on its own dispatcher, so roots owned by different UI threads
            // are each read on their owning thread.
            return DependencyTreeHelpers.GetRootObjects().Select(s => DispatcherHelper.Invoke(() => XamlSpyInfoExtensions.ToObjectInfo(s), s.Dispatcher)).ToArray();
        }

        /// <summary>
        /// Get ID sequence of given element and its ancestors.
        /// </summary>
        /// <param name="id">Object ID.</param>
        /// <returns>An array of IDs.</returns>
        public Guid[] GetAncestorsAndSelf(Guid id)
        {
            // An unknown ID returns null rather than throwing.
            DependencyObject obj = DependencyTreeHelpers.GetObject(id);
            if (obj != null)
            return DispatcherHelper.Invoke(() => TreeEnumerables.EnumerateAncestorsAndSelf(obj).Select(s => TreeEnumerables.GetDependencyId(s)).ToArray(), obj.Dispatcher);
            return null;
        }

        /// <summary>
        /// Get child objects of a given element.
        /// </summary>
        /// <param name="id">Element ID.</param>
        /// <returns>An array of child objects.</returns>
        public ObjectInfo[] GetChildren(Guid id)
        {
            DependencyObject obj = DependencyTreeHelpers.GetObject(id);
            if (obj != null)
                return DispatcherHelper.Invoke(() => TreeEnumerables.EnumerateChildren(obj).Select(s => XamlSpyInfoExtensions.ToObjectInfo(s)).ToArray(), obj.Dispatcher);
            return null;
        }

        /// <summary>
        /// Get child objects for a range of elements.
        /// </summary>
        /// <param name="ids">Element IDs.</param>
        /// <param name="includeRootObjects">Flag which enables the replacement of Application objec with start up windows.</param>
        /// <returns>Sequential child collections corresponding to the IDs.</returns>
        public ObjectInfoCollection[] GetChildrenCollections(Guid[] ids, bool includeRootObjects)
        {
            if (ids == null)
            {
                throw new ArgumentNullException("ids");
            }
            // With includeRootObjects, slot 0 holds the roots and every ID shifts up one slot; for
            // three IDs the array has four entries, and ids[0] lands in array[1].
            int collectionSize = ids.Length;
            int offset = 0;
            if (includeRootObjects)
            {
                collectionSize++;
                offset = 1;
            }
            ObjectInfoCollection[] array = new ObjectInfoCollection[collectionSize];
            if (includeRootObjects)
            {
                array[0] = new ObjectInfoCollection { Items = this.GetRootObjects() };
            }
            for (int i = 0; i < ids.Length; i++)
            {
                Guid id = ids[i];
                ObjectInfoCollection collection = new ObjectInfoCollection { ParentId = id, Items = this.GetChildren(id) };
                // A single unresolved ID discards the whole batch and returns null, so the client
                // never receives a partially filled array.
                if (collection.Items != null)
                {
                    array[i + offset] = collection;
                }
                else
                {
                    return null;
                }
            }
            return array;
        }

        /// <summary>
        /// Get XAML of a given element.
        /// </summary>
        /// <param name="id">Element ID.</param>
        /// <param name="maxFrameworkElementCount">Maximum number of FrameworkElements to output (to prevent performance problems).</param>
        /// <returns>XAML string.</returns>
        public string GetXaml(Guid id, int maxFrameworkElementCount)
        {
            DependencyObject obj = DependencyTreeHelpers.GetObject(id);
            if (obj != null)
            {
                // Serialization runs on the element's dispatcher because the writer reads live
                // properties of the tree.
                return DispatcherHelper.Invoke<string>(delegate {
                    WriterOptions options = new WriterOptions();
                    options.SetIncludeAll(false);
                    // maxFrameworkElementCount is passed straight to SetMaxDepth, and
                    // SetIncludeAll(false) applies to every export.
                    options.SetMaxDepth(maxFrameworkElementCount);
                    StringBuilder builder = new StringBuilder();
                    // The writer is disposed before builder is read, so the string is taken only
                    // after writing completes.
                    using (DependencyObjectXmlWriter writer = DependencyObjectXmlWriter.CreateWriter(builder, false, options))
                    {
                        writer.WriteObject(obj);
                    }
                    return builder.ToString();
                }, obj.Dispatcher);
            }
            return null;
        }

        /// <summary>
        /// Get statistics of a given element.
        /// </summary>
        /// <param name="id">Element ID.</param>
        /// <returns>An array of statistics items.</returns>
        public StatisticsItem[] GetStatistics(Guid id)
        {
            DependencyObject obj = DependencyTreeHelpers.GetObject(id);
            if (obj != null)
            {
                // Statistics are gathered on the element's UI thread; an unknown ID returns null.
                return DispatcherHelper.Invoke<StatisticsItem[]>(delegate {
                    return TreeEnumerables.GetStatistics(obj).ToArray();
                }, obj.Dispatcher);
            }
            return null;
        }

        /// <summary>
        /// Highlight a given element.
        /// </summary>
        /// <param name="id">Element ID.</param>
        /// <param name="raiseSelected">Determines whether event notification is raised in host process.</param>
        public void SelectElement(Guid id, bool raiseSelected)
        {
            // Guid.Empty clears the highlight in every scope and sends no notification.
            if (id == Guid.Empty)
            {
                // remove the adorners
                var scopes = PopupScope.GetScopes();
                foreach (var scope in scopes)
                {
                    scope.GetAdorner().SetSelected(null);
                }
            }
            else
            {
                FrameworkElement selectedItem = DependencyTreeHelpers.GetObject(id) as FrameworkElement;
                if (selectedItem != null)
                {
                    // The selection runs on the element's UI thread, as a remote call arrives off
                    // it. As with an unknown ID or a non-FrameworkElement, an element outside any
                    // PopupScope is not selected.
                    DispatcherHelper.Invoke<object>(delegate
                    {
                        PopupScope scope = PopupScope.GetScope(selectedItem);
                        if (scope != null)
                        {
                            scope.GetAdorner().SetSelected(selectedItem);
                            if (raiseSelected)
                            {
                                this.RaiseSelectionChanged(selectedItem);
                            }
                        }
                        return null;
                    }, selectedItem.Dispatcher);
                }
            }
        }

        /// <summary>
        /// Highlight the focused element, otherwise do nothing.
        /// </summary>
        public void SelectFocusedElement()
        {
            // Unlike SelectElement, this always notifies the client once a scope is found.
            var element = DependencyTreeHelpers.GetFocusedElement();
            if (element != null)
            {
                var scope = PopupScope.GetScope(element);
                if (scope != null)
                {
                    scope.GetAdorner().SetSelected(element);
                    RaiseSelectionChanged(element);
                }
            }
        }

        /// <summary>
        /// Highlight selected element.
        /// </summary>        
        public void SyncSelectedElement()
        {
            // Reports the first scope whose adorner has a selection, in GetScopes order; when no
            // scope has a selection, nothing is sent.
            var element = PopupScope.GetScopes().Where(s => s.GetAdorner().GetSelected() != null).Select(s => s.GetAdorner().GetSelected()).FirstOrDefault();
            if (element != null)
            {
                RaiseSelectionChanged(element);
            }
        }

        /// <summary>
        /// Search for a given string in class names and automation name.
        /// </summary>
        /// <param name="query">Search query.</param>
        /// <returns>Matching elements.</returns>
        public ObjectInfo[] Search(SearchQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }
            var items = new List<ObjectInfo>();
            // max keeps the original limit. query.MaxResults is rewritten after each root to the
            // remaining budget and is left at that value when Search returns.
            int max = query.MaxResults;
            Func<string, string, bool> searchFunction;
            if (query.SearchExact)
            {
                searchFunction = EqualsText;
            }
            else
            {
                searchFunction = ContainsText;
            }
            // A null or empty term returns an empty array without walking the tree; this also
            // keeps null search terms away from ContainsText.
            if (!String.IsNullOrEmpty(query.SearchTerm))
            {
                foreach (var element in DependencyTreeHelpers.GetRootObjects())
                {
                    // Each root's subtree is searched on that root's dispatcher; the ToArray
                    // inside the delegate forces the lazy SearchElements to run there.
                    items.AddRange(DispatcherHelper.Invoke(() => this.SearchElements(query, searchFunction, element).ToArray(), element.Dispatcher));
                    // For example, with MaxResults 10, a first root with 4 matches leaves 6 for
                    // the next. Once the total reaches 10 the value is 0 and the loop stops, as it
                    // also does at once when the limit starts at 0 or below.
                    query.MaxResults = Math.Max(max - items.Count, 0);
                    if (query.MaxResults < 1)
                    {
                        break;
                    }
                }
            }
            return items.ToArray();
        }

        /// <summary>
        /// Lazy: nothing runs until the result is enumerated, and Take reads query.MaxResults at
        /// that moment, which caps this root's matches at the budget left by earlier roots.
        /// </summary>
        private IEnumerable<ObjectInfo> SearchElements(SearchQuery query, Func<string, string, bool> searchFunction, DependencyObject current)
        {
            foreach (var element in TreeEnumerables.EnumerateSubtree(current).Where(s => MatchesSearch(s, query, searchFunction)).Take(query.MaxResults))
            {
                yield return XamlSpyInfoExtensions.ToObjectInfo(element);
            }
        }

        /// <summary>
        /// Tries, in order, the full type name, TreeEnumerables.GetName, AutomationId and the
        /// automation Name, and stops at the first match.
        /// </summary>
        private static bool MatchesSearch(DependencyObject element, SearchQuery query, Func<string, string, bool> searchFunction)
        {
            var searchTerm = query.SearchTerm;
            var typeName = element.GetType().FullName;
            if (searchFunction(typeName, searchTerm))
            {
                return true;
            }
            else
            {
                var typeDisplayName = TreeEnumerables.GetName(element);
                if (searchFunction(typeDisplayName, searchTerm))
                {
                    return true;
                }
                // Any exception while reading automation properties is swallowed and counts as no
                // match, so one element cannot abort the whole search.
                try
                {
                    var automationId = AutomationProperties.GetAutomationId(element);
                    if (searchFunction(automationId, searchTerm))
                    {
                        return true;
                    }
                    var automationName = AutomationProperties.GetName(element);
                    if (searchFunction(automationName, searchTerm))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                }
                return false;
            }
        }

        /// <summary>
        /// Case-insensitive ordinal substring test; for example, ("Windows.UI.Xaml.Controls.Grid",
        /// "grid") is true. A null a matches only a null b.
        /// </summary>
        private static bool ContainsText(string a, string b)
        {
            if (a == null)
            {
                return b == null;
            }
            return a.IndexOf(b, StringComparison.OrdinalIgnoreCase) != -1;
        }

        /// <summary>
        /// Case-sensitive ordinal equality, so an exact search for "grid" misses "Grid"; a null a
        /// matches only a null b.
        /// </summary>
        private static bool EqualsText(string a, string b)
        {
            if (a == null)
            {
                return b == null;
            }
            return a.Equals(b, StringComparison.Ordinal);
        }

        #endregion

        /// <summary>
        /// Resolves identifier to the object its property path points at and runs reader on it. It
        /// returns default(T) when the ID is unknown or the final value is null.
        /// </summary>
        private T InvokeOnElement<T>(ObjectIdentifier identifier, Func<object, T> reader)
        {
            // Guid.Empty targets Application.Current: reader runs directly on the calling thread,
            // and PropertyPath is not applied.
            if (identifier.DependencyId == Guid.Empty)
            {
                return reader(Application.Current);
            }
            DependencyObject obj = DependencyTreeHelpers.GetObject(identifier.DependencyId);
            if (obj != null)
            {
                return DispatcherHelper.Invoke<T>(delegate {
                    object current = obj;
                    if (identifier.PropertyPath != null)
                    {
                        // Path segments are separated by backslashes; for example,
                        // "Background\Opacity" reads Background from obj, then Opacity from that
                        // value.
                        string[] strArray = identifier.PropertyPath.Split(new char[] {
                            '\\'
                        });
                        int index = 0;
                        int length = strArray.Length;
                        while (index < length)
                        {
                            string name = strArray[index];
                            // The provider is chosen again at each step, because each intermediate
                            // value may be a different kind of object.
                            current = ProviderSelector.SelectProvider(current).GetValue(current, name);
                            index++;
                        }
                    }
                    if (current != null)
                    {
                        return reader(current);
                    }
                    return default(T);
                }, obj.Dispatcher);
            }
            return default(T);
        }
    }
}
