/*
 * The explorer tool window's content: the explorer's tree of nodes. The tool window composes it,
 * which hands in the explorer, and gives it the shell's selection tracker; the selected node is
 * then offered to the shell as the window's selection. What a search finds takes the tree's place
 * until the search is cleared; a node's name is edited in place and renamed through RenameCommand.
 * A busy notice's cancel link runs cmd://cancelalloperations through the link navigator.
 */
namespace FirstFloor.XamlSpy.VisualStudio.Windows
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using FirstFloor.XamlSpy.Presentation;
    using FirstFloor.XamlSpy.Presentation.Mui;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;

    public partial class XamlSpyExplorer : UserControl
    {
        private ExplorerViewModel explorer;

        public XamlSpyExplorer()
        {
            InitializeComponent();
        }

        [Import]
        public ExplorerViewModel Explorer
        {
            get { return explorer; }
            set
            {
                explorer = value;
                DataContext = value;
                explorer.PropertyChanged += OnExplorerPropertyChanged;
            }
        }

        [Import]
        public ComposableLinkNavigator LinkNavigator { get; set; }

        public ITrackSelection TrackSelection { get; set; }

        /// <summary>Shows the explorer's tree again in place of the search results.</summary>
        public void ClearSearch()
        {
            explorer.SearchTerm = null;
            Tree.SetBinding(ItemsControl.ItemsSourceProperty, "Nodes");
        }

        private void OnExplorerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SearchResults" && !string.IsNullOrEmpty(explorer.SearchTerm))
            {
                Tree.ItemsSource = explorer.SearchResults.ToArray();
            }
            if (e.PropertyName != "SelectedNode" || TrackSelection == null)
            {
                return;
            }
            var selection = new SelectionContainer();
            if (explorer.SelectedNode != null)
            {
                selection.SelectableObjects = selection.SelectedObjects = new object[] { explorer.SelectedNode };
            }
            TrackSelection.OnSelectChange(selection);
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            LinkNavigator.Navigate(new Uri("cmd://cancelalloperations"), this);
        }

        private void OnEditorVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var editor = (TextBox)sender;
            if (editor.IsVisible)
            {
                editor.Text = ((Node)editor.DataContext).DisplayName;
                editor.Focus();
                editor.SelectAll();
            }
        }

        private void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                explorer.RenameCommand.Execute(((TextBox)sender).Text);
            }
            else if (e.Key == Key.Escape)
            {
                ((Node)((TextBox)sender).DataContext).IsEditing = false;
            }
        }

        private void OnEditorLostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((Node)((TextBox)sender).DataContext).IsEditing = false;
        }
    }
}
