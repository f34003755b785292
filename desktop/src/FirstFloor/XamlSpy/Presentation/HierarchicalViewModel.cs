using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using FirstFloor.ModernUI.Presentation;

namespace FirstFloor.XamlSpy.Presentation
{
    /// <summary>A view model that shows a tree of nodes.</summary>
    public partial interface IHierarchicalViewModel
    {
    }

    /// <summary>
    /// A tree of nodes with a selection, the selected node's properties, and navigation: the tree
    /// can be scoped to one node, and back, forward and home move through the scopes shown.
    /// </summary>
    public partial class HierarchicalViewModel : NotifyPropertyChanged, IHierarchicalViewModel
    {
        /// <summary>The identifier of the PropertyFilter property, as Naming.TypeName reads it.</summary>
        public const string PropertyFilterProperty = "PropertyFilterProperty";

        private readonly ObservableCollection<Node> rootNodes = new ObservableCollection<Node>();
        private readonly Stack<Node> back = new Stack<Node>();
        private readonly Stack<Node> forward = new Stack<Node>();
        private readonly ObservableCollection<NodeProperty> properties = new ObservableCollection<NodeProperty>();
        private Node scopeNode;
        private Node selectedNode;
        private NodeProperty selectedProperty;
        private string propertyFilter;

        public HierarchicalViewModel()
        {
            GoBackCommand = new RelayCommand(o => Navigate(back, forward), o => back.Count > 0);
            GoForwardCommand = new RelayCommand(o => Navigate(forward, back), o => forward.Count > 0);
            GoHomeCommand = new RelayCommand(o => ScopeTo(null), o => scopeNode != null);
            ScopeToThisCommand = new RelayCommand(o => ScopeTo(selectedNode), o => selectedNode != null && selectedNode != scopeNode && selectedNode.HasNodes);
            RefreshNodeCommand = new RelayCommand(o => Run(RefreshSelectedNodeAsync));
            RenameCommand = new RelayCommand(o => Rename(o as string), o => selectedNode != null && selectedNode.CanRename);
            RefreshNodePropertiesCommand = new RelayCommand(o => Run(RefreshPropertiesAsync), o => selectedNode != null && selectedNode.HasProperties);
            ClearSelectedPropertyValueCommand = new RelayCommand(o => Run(() => UpdatePropertiesAsync(selectedNode.ClearPropertyValueAsync(selectedProperty))), o => CanChangeSelectedProperty());
            ResetSelectedPropertyValueCommand = new RelayCommand(o => Run(() => UpdatePropertiesAsync(selectedNode.SetPropertyValueAsync(selectedProperty, selectedProperty.OriginalValue))), o => CanChangeSelectedProperty() && selectedProperty.OriginalValue != selectedProperty.Value);
        }

        public ICommand GoBackCommand { get; private set; }

        public ICommand GoForwardCommand { get; private set; }

        public ICommand GoHomeCommand { get; private set; }

        public ICommand ScopeToThisCommand { get; private set; }

        public ICommand RefreshNodeCommand { get; private set; }

        /// <summary>Renames the selected node to the text given; without one, starts editing its name.</summary>
        public ICommand RenameCommand { get; private set; }

        public ICommand RefreshNodePropertiesCommand { get; private set; }

        public ICommand ClearSelectedPropertyValueCommand { get; private set; }

        /// <summary>Sets the selected property back to the value it had when the node was first shown.</summary>
        public ICommand ResetSelectedPropertyValueCommand { get; private set; }

        /// <summary>The top nodes of the whole tree.</summary>
        public ObservableCollection<Node> RootNodes
        {
            get { return rootNodes; }
        }

        /// <summary>The node the tree is scoped to; null shows the whole tree.</summary>
        public Node ScopeNode
        {
            get { return scopeNode; }
        }

        /// <summary>The top nodes as shown: the root nodes, or the node the tree is scoped to.</summary>
        public IEnumerable<Node> Nodes
        {
            get { return scopeNode == null ? (IEnumerable<Node>)rootNodes : new[] { scopeNode }; }
        }

        public Node SelectedNode
        {
            get { return selectedNode; }
            set
            {
                if (selectedNode == value) {
                    return;
                }
                if (selectedNode != null) {
                    selectedNode.IsSelected = false;
                }
                selectedNode = value;
                if (value != null) {
                    value.IsSelected = true;
                }
                OnPropertyChanged("SelectedNode");
                OnSelectedNodeChanged();
            }
        }

        /// <summary>The selected node's properties, filtered by PropertyFilter.</summary>
        public IEnumerable<NodeProperty> Properties
        {
            get
            {
                return string.IsNullOrEmpty(propertyFilter) ? properties : properties.Where(p => p.Name.IndexOf(propertyFilter, StringComparison.OrdinalIgnoreCase) >= 0);
            }
        }

        public NodeProperty SelectedProperty
        {
            get { return selectedProperty; }
            set
            {
                if (selectedProperty != value) {
                    selectedProperty = value;
                    OnPropertyChanged("SelectedProperty");
                }
            }
        }

        /// <summary>The text that the names of the properties shown contain.</summary>
        public string PropertyFilter
        {
            get { return propertyFilter; }
            set
            {
                if (propertyFilter != value) {
                    propertyFilter = value;
                    OnPropertyChanged(Naming.TypeName(PropertyFilterProperty));
                    OnPropertyChanged("Properties");
                }
            }
        }

        /// <summary>Shows the node's subtree alone; null shows the whole tree again.</summary>
        public void ScopeTo(Node node)
        {
            back.Push(scopeNode);
            forward.Clear();
            SetScope(node);
        }

        private void Navigate(Stack<Node> from, Stack<Node> to)
        {
            to.Push(scopeNode);
            SetScope(from.Pop());
        }

        private void SetScope(Node node)
        {
            scopeNode = node;
            OnPropertyChanged("ScopeNode");
            OnPropertyChanged("Nodes");
        }

        /// <summary>Forgets a node that left the tree: it is no longer shown or selected, nor a place to go back to.</summary>
        protected void ForgetNode(Node node)
        {
            Func<Node, bool> isGone = n => n != null && n.AncestorsAndSelf().Contains(node);
            if (isGone(selectedNode)) {
                SelectedNode = null;
            }
            foreach (var history in new[] { back, forward }) {
                var kept = history.Where(n => !isGone(n)).Reverse().ToArray();
                history.Clear();
                foreach (var n in kept) {
                    history.Push(n);
                }
            }
            if (isGone(scopeNode)) {
                SetScope(null);
            }
        }

        private Task RefreshSelectedNodeAsync()
        {
            if (selectedNode != null) {
                return Task.WhenAll(selectedNode.RefreshAsync(), RefreshPropertiesAsync());
            }
            return Task.WhenAll(rootNodes.Select(n => n.RefreshAsync()));
        }

        private void Rename(string name)
        {
            if (name == null) {
                selectedNode.IsEditing = true;
                return;
            }
            var node = selectedNode;
            node.IsEditing = false;
            Run(() => node.RenameAsync(name));
        }

        /// <summary>Reads the selected node's properties anew.</summary>
        public Task RefreshPropertiesAsync()
        {
            var node = selectedNode;
            if (node == null || !node.HasProperties) {
                ShowProperties(null, new NodeProperty[0]);
                return Task.FromResult(0);
            }
            return UpdatePropertiesAsync(node.GetPropertiesAsync());
        }

        /// <summary>Sets a property of the selected node to the value made from the text.</summary>
        public Task SetPropertyValueAsync(NodeProperty property, string value)
        {
            return UpdatePropertiesAsync(selectedNode.SetPropertyValueAsync(property, value));
        }

        private async Task UpdatePropertiesAsync(Task<IList<NodeProperty>> reading)
        {
            var node = selectedNode;
            var read = await reading;
            if (node == selectedNode) {
                ShowProperties(node, read);
            }
        }

        private void ShowProperties(Node node, IList<NodeProperty> read)
        {
            var selectedName = selectedProperty != null ? selectedProperty.Name : null;
            properties.Clear();
            foreach (var property in read) {
                property.Node = node;
                property.OriginalValue = node.GetOriginalValue(property);
                properties.Add(property);
            }
            OnPropertyChanged("Properties");
            SelectedProperty = properties.FirstOrDefault(p => p.Name == selectedName);
        }

        private bool CanChangeSelectedProperty()
        {
            return selectedNode != null && selectedProperty != null && selectedProperty.Node == selectedNode;
        }

        /// <summary>Called when another node is selected: shows its properties.</summary>
        protected virtual void OnSelectedNodeChanged()
        {
            Run(RefreshPropertiesAsync);
        }

        internal void RunOperation(Func<Task> operation)
        {
            RunOperation(token => operation());
        }

        /// <summary>
        /// Runs an operation of the tree while the host's task monitor shows it busy; the operation
        /// is handed the monitor's cancellation, and one that is cancelled ends without an error.
        /// </summary>
        internal void RunOperation(Func<CancellationToken, Task> operation)
        {
            Run(async () => {
                using (var monitor = CreateTaskMonitor()) {
                    var token = monitor == null ? CancellationToken.None : monitor.Token;
                    if (monitor != null) {
                        monitor.ReportProgress(null, "Working...");
                    }
                    try {
                        await operation(token);
                    }
                    catch (OperationCanceledException) when (token.IsCancellationRequested) {
                    }
                }
            });
        }

        /// <summary>The host's monitor of a running operation; null when the host has none.</summary>
        protected virtual ITaskMonitor CreateTaskMonitor()
        {
            return null;
        }

        /// <summary>Runs an operation of the tree; its failure goes to OnError.</summary>
        protected async void Run(Func<Task> operation)
        {
            try {
                await operation();
            }
            catch (Exception ex) {
                OnError(ex);
            }
        }

        /// <summary>Called when an operation fails; the failure is logged.</summary>
        protected virtual void OnError(Exception error)
        {
            ExceptionHelper.LogException(error);
        }
    }
}
