/*
 * Represents one object of a connected app's visual tree as an explorer node. Children and
 * property lists are fetched on demand by calling the app's UI service through
 * AppNode.InvokeAsync, keyed by the element's Id or Info.Id. Get, set and clear each return the
 * element's full property list afresh, converted by ToProperties. Each call passes the explorer's
 * IncludeAttachedProperties setting so the list follows the user's choice.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using FirstFloor.XamlSpy.ApplicationServices;

namespace FirstFloor.XamlSpy.Presentation.Explorer
{
    /// <summary>An element of an app's visual tree; its properties are read and set through the app's UI service.</summary>
    public class ElementNode : Node
    {
        private readonly ExplorerViewModel explorer;

        public ElementNode(ExplorerViewModel explorer, AppNode app, ObjectInfo info)
            : base(explorer)
        {
            this.explorer = explorer;
            App = app;
            Info = info;
            var typeName = info.TypeName ?? string.Empty;
            // Keeps only the last dot-separated part: "System.Windows.Controls.Button" becomes
            // "Button"; with no dot, LastIndexOf gives -1 and the whole name stays.
            typeName = typeName.Substring(typeName.LastIndexOf('.') + 1);
            // A named element shows as "Button (okButton)", an unnamed one as just "Button".
            DisplayName = string.IsNullOrEmpty(info.Name) ? typeName : string.Format(CultureInfo.InvariantCulture, "{0} ({1})", typeName, info.Name);
            IconPath = "/Images/Element.png";
        }

        public AppNode App { get; private set; }

        public ObjectInfo Info { get; private set; }

        public Guid Id
        {
            get { return Info.Id.DependencyId; }
        }

        /// <summary>The element's XAML source, where the app knows it.</summary>
        public SourceInfo Source
        {
            get { return SourceInfo.Parse(Info.SourceInfo); }
        }

        public override bool HasNodes
        {
            // The count from the service lets the tree show an expander before any children are
            // loaded.
            get { return Info.DescendantCount > 0; }
        }

        public override bool HasProperties
        {
            get { return true; }
        }

        protected override async Task<IEnumerable<Node>> LoadNodesAsync()
        {
            var children = await App.InvokeAsync<ObjectInfo[]>(ExplorerViewModel.UIServiceName, "GetChildren", Id);
            // A null reply yields no children; ToArray builds the nodes once, so enumerating the
            // result again does not create new nodes.
            return (children ?? new ObjectInfo[0]).Select(c => new ElementNode(explorer, App, c)).ToArray();
        }

        public override async Task<IList<NodeProperty>> GetPropertiesAsync()
        {
            return ToProperties(await App.InvokeAsync<PropertyValue[]>(ExplorerViewModel.UIServiceName, "GetPropertyValues", Info.Id, explorer.UserInterface.IncludeAttachedProperties));
        }

        public override async Task<IList<NodeProperty>> SetPropertyValueAsync(NodeProperty property, string value)
        {
            return ToProperties(await App.InvokeAsync<PropertyValue[]>(ExplorerViewModel.UIServiceName, "SetPropertyValue", Info.Id, property.Name, value, explorer.UserInterface.IncludeAttachedProperties));
        }

        public override async Task<IList<NodeProperty>> ClearPropertyValueAsync(NodeProperty property)
        {
            return ToProperties(await App.InvokeAsync<PropertyValue[]>(ExplorerViewModel.UIServiceName, "ClearPropertyValue", Info.Id, property.Name, explorer.UserInterface.IncludeAttachedProperties));
        }

        private static IList<NodeProperty> ToProperties(PropertyValue[] values)
        {
            // Each value becomes text with the invariant culture; Source prefers the service's
            // description and falls back to the name of the Source value.
            return (values ?? new PropertyValue[0]).Select(v => new NodeProperty {
                Name = v.PropertyName,
                Value = Convert.ToString(v.Value, CultureInfo.InvariantCulture),
                Source = v.SourceDescription ?? v.Source.ToString()
            }).ToList();
        }
    }
}
