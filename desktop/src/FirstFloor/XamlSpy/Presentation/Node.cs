using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using FirstFloor.ModernUI.Presentation;

namespace FirstFloor.XamlSpy.Presentation
{
    /// <summary>What a node offers beyond being shown.</summary>
    public enum NodeCapabilities
    {
        None = 0,
        /// <summary>The node holds checked nodes and has a check box of its own.</summary>
        Checkable = 1
    }

    /// <summary>
    /// Base of the nodes of the explorer's trees. Its assembly, the presentation library, is added
    /// to the hosts' composition catalogs by this type. A node's children are loaded by
    /// LoadNodesAsync the first time the node is expanded, and again on refresh.
    /// </summary>
    public abstract partial class Node : Displayable
    {
        private readonly ObservableCollection<Node> nodes = new ObservableCollection<Node>();
        private bool isExpanded;
        private bool isEnabled = true;
        private bool isSelected;
        private Task loading;
        private int loads;
        private bool isEditing;
        private Dictionary<string, string> originalValues;

        protected Node(IHierarchicalViewModel owner)
        {
            Owner = owner;
        }

        public IHierarchicalViewModel Owner { get; private set; }

        public Node Parent { get; private set; }

        public NodeCapabilities Capabilities { get; set; }

        /// <summary>The children, as shown.</summary>
        public ObservableCollection<Node> Nodes
        {
            get { return nodes; }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (isExpanded != value) {
                    isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                    var owner = Owner as HierarchicalViewModel;
                    if (value && loading == null && owner != null) {
                        owner.RunOperation(EnsureLoadedAsync);
                    }
                }
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value) {
                    isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value) {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                    var owner = Owner as HierarchicalViewModel;
                    if (value && owner != null) {
                        owner.SelectedNode = this;
                    }
                }
            }
        }

        /// <summary>The path of the node's icon, which the owner's icon provider looks up.</summary>
        public string IconPath { get; set; }

        /// <summary>Whether the node's name is being edited.</summary>
        public bool IsEditing
        {
            get { return isEditing; }
            set
            {
                if (isEditing != value) {
                    isEditing = value;
                    OnPropertyChanged("IsEditing");
                }
            }
        }

        /// <summary>Whether the node has children to load; a node that has none shows no expander.</summary>
        public virtual bool HasNodes
        {
            get { return false; }
        }

        /// <summary>Whether the node can be given another name.</summary>
        public virtual bool CanRename
        {
            get { return false; }
        }

        public void AddNodes(IEnumerable<Node> children)
        {
            foreach (var child in children) {
                child.Parent = this;
                nodes.Add(child);
            }
        }

        public IEnumerable<Node> GetNodes()
        {
            return nodes;
        }

        /// <summary>The node's descendants, depth first.</summary>
        public IEnumerable<Node> Descendants()
        {
            return nodes.SelectMany(n => new[] { n }.Concat(n.Descendants()));
        }

        /// <summary>The node and its ancestors, from the node up.</summary>
        public IEnumerable<Node> AncestorsAndSelf()
        {
            for (var node = this; node != null; node = node.Parent) {
                yield return node;
            }
        }

        /// <summary>Whether the children were loaded, or are being loaded.</summary>
        public bool IsLoaded
        {
            get { return loading != null; }
        }

        /// <summary>Loads the children unless they were loaded before.</summary>
        public Task EnsureLoadedAsync()
        {
            return loading ?? RefreshAsync();
        }

        /// <summary>Loads the children anew; a node without children to load keeps what it has.</summary>
        public Task RefreshAsync()
        {
            if (!HasNodes) {
                return Task.FromResult(0);
            }
            return loading = LoadAsync(++loads);
        }

        /// <summary>Shows the children read, unless a later load started meanwhile: then waits for that one.</summary>
        private async Task LoadAsync(int load)
        {
            var children = await LoadNodesAsync();
            if (load != loads) {
                await loading;
                return;
            }
            nodes.Clear();
            AddNodes(children);
        }

        /// <summary>Reads the children from where the node comes from.</summary>
        protected virtual Task<IEnumerable<Node>> LoadNodesAsync()
        {
            return Task.FromResult(Enumerable.Empty<Node>());
        }

        /// <summary>Gives the node another name where it lives.</summary>
        public virtual Task RenameAsync(string name)
        {
            return Task.FromResult(0);
        }

        /// <summary>Whether the node has properties to show.</summary>
        public virtual bool HasProperties
        {
            get { return false; }
        }

        public virtual Task<IList<NodeProperty>> GetPropertiesAsync()
        {
            return Task.FromResult<IList<NodeProperty>>(new NodeProperty[0]);
        }

        /// <summary>Sets the property to the value made from the text; answers the properties as they are then.</summary>
        public virtual Task<IList<NodeProperty>> SetPropertyValueAsync(NodeProperty property, string value)
        {
            throw new NotSupportedException();
        }

        /// <summary>Clears the property's own value; answers the properties as they are then.</summary>
        public virtual Task<IList<NodeProperty>> ClearPropertyValueAsync(NodeProperty property)
        {
            throw new NotSupportedException();
        }

        /// <summary>The value the property had when the node's properties were first read.</summary>
        internal string GetOriginalValue(NodeProperty property)
        {
            if (originalValues == null) {
                originalValues = new Dictionary<string, string>();
            }
            string value;
            if (!originalValues.TryGetValue(property.Name, out value)) {
                originalValues.Add(property.Name, value = property.Value);
            }
            return value;
        }

        /// <summary>Removes the node from its parent's children.</summary>
        public void Remove()
        {
            if (Parent != null) {
                Parent.nodes.Remove(this);
            }
        }
    }

    /// <summary>A node that shows only a text, such as a message in place of an empty tree.</summary>
    public class TextNode : Node
    {
        public TextNode(string text)
            : base(null)
        {
            DisplayName = text;
        }
    }
}
