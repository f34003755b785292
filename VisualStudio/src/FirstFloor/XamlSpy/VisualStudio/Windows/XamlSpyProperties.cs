/*
 * The properties tool window's content: a WinForms property grid over the selected node's
 * properties, sorted as the explorer says. Each property shows its text value under its source
 * as category; an edit goes to the explorer, which sets it in the app. The tool window forwards a
 * right click, which shows the package's properties context menu (Menus.vsct) at that point.
 */
namespace FirstFloor.XamlSpy.VisualStudio.Windows
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Design;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Forms.Integration;
    using FirstFloor.XamlSpy.Presentation;
    using FirstFloor.XamlSpy.VisualStudio.Shell;

    public class XamlSpyProperties : UserControl
    {
        /// <summary>
        /// The toolbar is hidden, so the sort order is set from the explorer's PropertySort and not
        /// by the user in the grid.
        /// </summary>
        private readonly System.Windows.Forms.PropertyGrid grid = new System.Windows.Forms.PropertyGrid { ToolbarVisible = false, HelpVisible = false };
        private ExplorerViewModel explorer;

        public XamlSpyProperties()
        {
            // WindowsFormsHost lets the WinForms grid be the whole content of this WPF control.
            Content = new WindowsFormsHost { Child = grid };
            // Mirrors the grid's current row into the explorer's SelectedProperty. A category row,
            // or a cleared selection, carries no NodePropertyDescriptor and sets it to null. The
            // null check covers a selection change that comes before Explorer is imported.
            grid.SelectedGridItemChanged += (sender, e) => {
                if (explorer != null) {
                    var descriptor = e.NewSelection == null ? null : e.NewSelection.PropertyDescriptor as NodePropertyDescriptor;
                    explorer.SelectedProperty = descriptor == null ? null : descriptor.Property;
                }
            };
        }

        [Import]
        public ExplorerViewModel Explorer
        {
            get { return explorer; }
            // Subscribes first, then applies the current sort and properties at once, so the grid
            // shows the explorer's present state as well as later changes.
            set
            {
                explorer = value;
                explorer.PropertyChanged += (sender, e) => {
                    if (e.PropertyName == "Properties") {
                        ShowProperties();
                    }
                    else if (e.PropertyName == "PropertySort") {
                        grid.PropertySort = explorer.PropertySort;
                    }
                };
                grid.PropertySort = explorer.PropertySort;
                ShowProperties();
            }
        }

        [Import]
        public SpyServiceProvider ServiceProvider { get; set; }

        public void ShowContextMenu(System.Windows.Forms.MouseEventArgs e)
        {
            var menuService = ServiceProvider.GetMenuCommandService();
            if (menuService != null)
            {
                // e.Location is in the grid's client coordinates, and the menu service places
                // menus in screen coordinates. When no menu command service is available, no menu
                // is shown.
                var point = grid.PointToScreen(e.Location);
                menuService.ShowContextMenu(new CommandID(CommandIdentifiers.CommandSet, 0x601), point.X, point.Y);
            }
        }

        private void ShowProperties()
        {
            var properties = explorer.Properties;
            // Builds a new bag on each change. ToArray snapshots the properties so the descriptors
            // stay fixed until the next Properties change. Null properties clear the grid.
            grid.SelectedObject = properties == null ? null : new NodePropertyBag(explorer, properties.ToArray());
        }

        /// <summary>
        /// Makes the node properties look like members of one object to the grid. Both
        /// GetProperties overloads ignore attribute filters and return the same collection.
        /// </summary>
        private sealed class NodePropertyBag : CustomTypeDescriptor
        {
            private readonly PropertyDescriptorCollection descriptors;

            public NodePropertyBag(ExplorerViewModel explorer, NodeProperty[] properties)
            {
                descriptors = new PropertyDescriptorCollection(properties.Select(p => (PropertyDescriptor)new NodePropertyDescriptor(explorer, p)).ToArray());
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                return descriptors;
            }

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                return descriptors;
            }

            public override object GetPropertyOwner(PropertyDescriptor pd)
            {
                // The bag owns every property, so the grid passes the bag as the component, and
                // the descriptors ignore it.
                return this;
            }
        }

        private sealed class NodePropertyDescriptor : PropertyDescriptor
        {
            private readonly ExplorerViewModel explorer;

            /// <summary>
            /// A null Source lands the property in the "Misc" category. For example, a property
            /// named Width with Source "Local" shows under Local.
            /// </summary>
            public NodePropertyDescriptor(ExplorerViewModel explorer, NodeProperty property)
                : base(property.Name, new Attribute[] { new CategoryAttribute(property.Source ?? "Misc") })
            {
                this.explorer = explorer;
                Property = property;
            }

            public NodeProperty Property { get; private set; }

            public override Type ComponentType => typeof(NodePropertyBag);

            public override bool IsReadOnly => false;

            /// <summary>
            /// Every value is edited as plain text. The explorer turns it into the real type when
            /// it sets the value.
            /// </summary>
            public override Type PropertyType => typeof(string);

            public override bool CanResetValue(object component) => false;

            public override object GetValue(object component) => Property.Value;

            public override void ResetValue(object component)
            {
            }

            /// <summary>
            /// Passes the edited text to the explorer. The returned task is not awaited, so
            /// SetValue returns before the app has taken the value.
            /// </summary>
            public override void SetValue(object component, object value)
            {
                var ignored = explorer.SetPropertyValueAsync(Property, (string)value);
            }

            /// <summary>
            /// Returning false keeps the grid from showing values in bold as changed from a
            /// default.
            /// </summary>
            public override bool ShouldSerializeValue(object component) => false;
        }
    }
}
