/*
 * Browser window that MEF creates and fills with its MainWindowViewModel, which becomes the
 * DataContext once imports are satisfied. Size changes are pushed into that view model, where
 * BrowserViewModel listens for them to pick a resize preset.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

namespace App.Pages
{
    /// <summary>The browser window</summary>
    [Export]
    public partial class MainWindow : ModernWindow, IPartImportsSatisfiedNotification
    {
        private MainWindowViewModel viewModel;

        /// <summary>Initializes a new instance of the <see cref="MainWindow" /> class.</summary>
        public MainWindow()
        {
            InitializeComponent();
            // InputGestures on these built-in commands are static, so clearing them removes the
            // default back and copy key bindings for the whole application.
            NavigationCommands.BrowseBack.InputGestures.Clear();
            ApplicationCommands.Copy.InputGestures.Clear();
            this.SizeChanged += new SizeChangedEventHandler(MainWindow_SizeChanged);
        }

        void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // SizeChanged can fire before MEF sets the import, so sizes are dropped until then.
            if (this.viewModel != null)
            {
                this.viewModel.ActualHeight = this.ActualHeight;
                this.viewModel.ActualWidth = this.ActualWidth;
            }
        }

        /// <summary>Gets or sets the view model.</summary>
        [Import]
        private MainWindowViewModel ViewModel
        {
            get { return this.viewModel; }
            set { this.viewModel = value; }
        }

        /// <summary>Called when MEF imports has been satisfied.</summary>
        public void OnImportsSatisfied()
        {
            this.DataContext = this.viewModel;
        }
    }
}
