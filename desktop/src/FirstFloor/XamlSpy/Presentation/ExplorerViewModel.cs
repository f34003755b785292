using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy.ApplicationServices;
using FirstFloor.XamlSpy.Configuration;
using FirstFloor.XamlSpy.Networking;
using FirstFloor.XamlSpy.Presentation.Apps;
using FirstFloor.XamlSpy.Presentation.Explorer;
using FirstFloor.XamlSpy.Presentation.Search;
using FirstFloor.XamlSpy.Presentation.UserInterface;

namespace FirstFloor.XamlSpy.Presentation
{
    /// <summary>
    /// The explorer of the connected apps, shared by the hosts' windows. It is a client of the
    /// desktop service (ExplorerClient): its root nodes are the apps registered there, each paired
    /// with the explorer when it is first expanded; an app's nodes are its visual tree, its package
    /// and its storages, read and changed through the app's own services. With the host's
    /// IStartHostSettings it connects to the service when composed (starting the service through
    /// the host's ServiceManager when none runs), and again when the host's service runs again
    /// after the link closed (the host restarts it after a settings change); it checks for updates.
    /// </summary>
    [Export]
    public partial class ExplorerViewModel : HierarchicalViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>The in-app clients' UI service, as both name it.</summary>
        public const string UIServiceName = "1248513942";

        public const string StorageServiceName = "StorageService";

        partial void InitializePropertySort();

        public const string PackageServiceName = "Package";

        /// <summary>The service and method under which the clients push the element selected in the app.</summary>
        private const string SelectionServiceName = "1248513951", SelectionChangedName = "1248514017";

        private const int ServiceNotificationId = 1, UpdateNotificationId = 2, ErrorNotificationId = 3;

        private readonly List<AppNode> apps = new List<AppNode>();
        private readonly List<Node> searchResults = new List<Node>();
        private bool showAllApps;
        private bool selectingFromApp;
        private string searchTerm;
        /// <summary>Whether the explorer's link registered with the service; when it closes, it is made again.</summary>
        private bool registered;

        public ExplorerViewModel()
        {
            Client = new ExplorerClient();
            Client.AppAdded += (sender, e) => AddApp(e.App);
            Client.AppRemoved += (sender, e) => RemoveApp(e.App);
            Client.Disconnected += (sender, e) => OnDisconnected();
            Apps = new AppsViewModel(this);
            FileSystem = new FileSystemViewModel(this);
            Decompiler = new DecompilerViewModel(this);
            SearchOptions = SearchOptions.Package | SearchOptions.Storage | SearchOptions.UI;
            ToggleShowAllAppsCommand = new RelayCommand(o => ShowAllApps = !ShowAllApps);
            // The product has no help pages to open.
            HelpCommand = new RelayCommand(o => { }, o => false);
            InitializePropertySort();
        }

        [Import]
        public Config Config { get; set; }

        [Import]
        public NotificationViewModel Notifications { get; set; }

        [Import]
        public UserInterfaceViewModel UserInterface { get; set; }

        [Import(AllowDefault = true)]
        public IStartHostSettings StartHostSettings { get; set; }

        [Import(AllowDefault = true)]
        public IDialogService DialogService { get; set; }

        [Import(AllowDefault = true)]
        public IFileService FileService { get; set; }

        [Import(AllowDefault = true)]
        public ISourceCodeService SourceCodeService { get; set; }

        /// <summary>The host's desktop service, which the explorer starts when it finds none running.</summary>
        [Import(AllowDefault = true)]
        public ServiceManager ServiceManager { get; set; }

        /// <summary>The explorer's link to the desktop service.</summary>
        public ExplorerClient Client { get; private set; }

        public AppsViewModel Apps { get; private set; }

        public FileSystemViewModel FileSystem { get; private set; }

        public DecompilerViewModel Decompiler { get; private set; }

        public ICommand HelpCommand { get; private set; }

        public ICommand ToggleShowAllAppsCommand { get; private set; }

        /// <summary>Whether apps whose link closed stay in the tree (disabled); else only connected apps are shown.</summary>
        public bool ShowAllApps
        {
            get { return showAllApps; }
            set
            {
                if (showAllApps != value) {
                    showAllApps = value;
                    OnPropertyChanged("ShowAllApps");
                    UpdateRootNodes();
                }
            }
        }

        public SearchOptions SearchOptions { get; set; }

        public string SearchTerm
        {
            get { return searchTerm; }
            set
            {
                if (searchTerm != value) {
                    searchTerm = value;
                    OnPropertyChanged("SearchTerm");
                }
            }
        }

        /// <summary>What the last search found.</summary>
        public IEnumerable<Node> SearchResults
        {
            get { return searchResults; }
        }

        public void OnImportsSatisfied()
        {
            UserInterface.Explorer = this;
            UpdateRootNodes();
            if (StartHostSettings == null) {
                return;
            }
            if (StartHostSettings.ConnectToService) {
                if (ServiceManager != null) {
                    var context = SynchronizationContext.Current ?? new SynchronizationContext();
                    ServiceManager.Started += (sender, e) => context.Post(state => ConnectAgain(), null);
                }
                Run(ConnectAsync);
            }
            if (StartHostSettings.CheckForUpdates && Config.General.CheckForUpdates) {
                Run(CheckForUpdatesAsync);
            }
        }

        /// <summary>
        /// Connects to the desktop service where the settings say (this machine when they name no
        /// address) and lists its apps; when no service answers, the host's is started first.
        /// </summary>
        public async Task ConnectAsync()
        {
            var settings = Config.Service;
            var address = string.IsNullOrEmpty(settings.Address) ? "localhost" : settings.Address;
            try {
                await Client.ConnectAsync(address, settings.Port, settings.Password);
            }
            catch (TcpException) {
                if (ServiceManager == null || ServiceManager.IsRunning) {
                    throw;
                }
                ServiceManager.Start(OnError);
                await Client.ConnectAsync(address, settings.Port, settings.Password);
            }
            registered = true;
            Notifications.ClearNotification(ServiceNotificationId);
            foreach (var app in await Client.GetAppsAsync()) {
                AddApp(app);
            }
        }

        private void OnDisconnected()
        {
            foreach (var app in apps.ToArray()) {
                RemoveApp(app.Info);
            }
            Notifications.AddNotification(ServiceNotificationId, NotificationStatus.Error, "The link to the XAML service closed.");
            ConnectAgain();
        }

        /// <summary>Once a registered link closed, connects again when the host's service runs.</summary>
        private void ConnectAgain()
        {
            if (registered && !Client.IsConnected && ServiceManager != null && ServiceManager.IsRunning) {
                registered = false;
                Run(ConnectAsync);
            }
        }

        private async Task CheckForUpdatesAsync()
        {
            var update = await VersionUpdate.CheckForUpdatesAsync();
            if (update != null) {
                Notifications.AddNotification(UpdateNotificationId, NotificationStatus.Info, update.IsIncludedInLicense ? "{0} is available." : "{0} is available as an upgrade.", update.Name);
            }
        }

        /// <summary>The node of the app, known by its id.</summary>
        public AppNode FindApp(Guid clientId)
        {
            return apps.FirstOrDefault(a => a.Info.ClientId == clientId);
        }

        private void AddApp(ClientInfo info)
        {
            var app = FindApp(info.ClientId);
            if (app == null) {
                apps.Add(new AppNode(this, info));
            }
            else {
                app.IsConnected = true;
                if (app.IsLoaded) {
                    // Its package and storages are read anew, over a link to the app as it runs now.
                    Run(app.RefreshAsync);
                }
            }
            UpdateRootNodes();
        }

        private void RemoveApp(ClientInfo info)
        {
            var app = FindApp(info.ClientId);
            if (app == null) {
                return;
            }
            app.IsConnected = false;
            app.IsExpanded = false;
            ForgetNode(app);
            searchResults.RemoveAll(n => AppOf(n) == app);
            UpdateRootNodes();
        }

        private void UpdateRootNodes()
        {
            var shown = apps.Where(a => a.IsConnected || showAllApps).ToArray();
            foreach (var node in RootNodes.Where(n => !shown.Contains(n)).ToArray()) {
                RootNodes.Remove(node);
            }
            foreach (var app in shown.Where(a => !RootNodes.Contains(a))) {
                RootNodes.Add(app);
            }
            if (shown.Length == 0 && Config != null && Config.Explorer.ShowNoAppsMessage) {
                RootNodes.Add(new TextNode("No apps connected. Start an app with the XAML client, or add one."));
            }
        }

        /// <summary>The app a node belongs to.</summary>
        internal static AppNode AppOf(Node node)
        {
            var element = node as ElementNode;
            if (element != null) {
                return element.App;
            }
            var file = node as FileSystemItemNode;
            return file != null ? file.App : node as AppNode;
        }

        /// <summary>Handles what an app pushes: the changes of its storage and the element selected in it.</summary>
        internal void OnAppEvent(AppNode app, AppEventArgs e)
        {
            if (e.ServiceName == StorageServiceName && e.Args != null && e.Args.Length == 3) {
                var storage = app.FindStorage(Convert.ToInt32(e.Args[1], System.Globalization.CultureInfo.InvariantCulture));
                var path = (string)e.Args[2] ?? string.Empty;
                var folder = storage == null ? null : storage.FindFolder(System.IO.Path.GetDirectoryName(path));
                if (folder != null && folder.IsLoaded) {
                    Run(folder.RefreshAsync);
                }
            }
            else if (e.ServiceName == SelectionServiceName && e.MethodName == SelectionChangedName && e.Args != null && e.Args.Length == 2) {
                var ids = e.Args[1] as Guid[];
                if (ids != null) {
                    Run(() => SelectFromAppAsync(app, ids));
                }
            }
        }

        /// <summary>
        /// Selects the node of the element selected in the app, expanding the tree down to it
        /// (and, with AutoCollapseAll, collapsing the app's other elements).
        /// </summary>
        public async Task SelectFromAppAsync(AppNode app, Guid[] ids)
        {
            await app.EnsureLoadedAsync();
            var path = ids.ToList();
            if (!app.GetNodes().OfType<ElementNode>().Any(n => n.Id == path[0])) {
                path.Reverse();
            }
            if (Config.Explorer.AutoCollapseAll) {
                foreach (var node in app.Descendants().OfType<ElementNode>().Where(n => !path.Contains(n.Id))) {
                    node.IsExpanded = false;
                }
            }
            Node current = app;
            ElementNode found = null;
            foreach (var id in path) {
                await current.EnsureLoadedAsync();
                var next = current.GetNodes().OfType<ElementNode>().FirstOrDefault(n => n.Id == id);
                if (next == null) {
                    break;
                }
                current.IsExpanded = true;
                current = found = next;
            }
            if (found != null) {
                selectingFromApp = true;
                try {
                    SelectedNode = found;
                }
                finally {
                    selectingFromApp = false;
                }
            }
        }

        /// <summary>
        /// Shows the selected node's properties; a selected element is highlighted in its app,
        /// and with AutoGotoSource its XAML source is shown.
        /// </summary>
        protected override void OnSelectedNodeChanged()
        {
            base.OnSelectedNodeChanged();
            var element = SelectedNode as ElementNode;
            if (element == null) {
                return;
            }
            if (!selectingFromApp) {
                Run(() => element.App.InvokeAsync<object>(UIServiceName, "SelectElement", element.Id, false));
            }
            var source = element.Source;
            if (Config.Explorer.AutoGotoSource && source != null && SourceCodeService != null) {
                SourceCodeService.GoToSource(source);
            }
        }

        /// <summary>Searches the connected apps where SearchOptions say, for SearchTerm.</summary>
        public void StartSearch()
        {
            Run(SearchAsync);
        }

        private async Task SearchAsync()
        {
            searchResults.Clear();
            OnPropertyChanged("SearchResults");
            if (string.IsNullOrEmpty(searchTerm)) {
                return;
            }
            var query = new SearchQuery { SearchTerm = searchTerm, MaxResults = 100 };
            foreach (var app in apps.Where(a => a.IsConnected).ToArray()) {
                await app.EnsureLoadedAsync();
                if ((SearchOptions & SearchOptions.UI) != 0) {
                    var found = await app.InvokeAsync<ObjectInfo[]>(UIServiceName, "Search", query);
                    searchResults.AddRange(found.Select(f => new ElementNode(this, app, f)));
                }
                foreach (var fs in app.GetNodes().OfType<FileSystemNode>()) {
                    if ((SearchOptions & (fs.IsStorage ? SearchOptions.Storage : SearchOptions.Package)) != 0) {
                        var found = await fs.FileSystem.SearchAsync(query);
                        searchResults.AddRange(found.Select(f => new FileSystemEntryNode(this, app, fs.FileSystem, f)));
                    }
                }
            }
            OnPropertyChanged("SearchResults");
        }

        /// <summary>The host's task monitor (a busy notice that can cancel), when the host offers dialogs.</summary>
        protected override ITaskMonitor CreateTaskMonitor()
        {
            return DialogService == null ? null : DialogService.CreateTaskMonitor("Explorer");
        }

        /// <summary>Shows a failed operation as an error notification, and logs it.</summary>
        protected override void OnError(Exception error)
        {
            base.OnError(error);
            if (Notifications != null) {
                Notifications.AddNotification(ErrorNotificationId, NotificationStatus.Error, ExceptionHelper.GetErrorMessage(error));
            }
        }

        internal void Log(Exception error)
        {
            base.OnError(error);
        }

        /// <summary>Checks a name for a folder or file: it is not empty and holds no path or wildcard characters.</summary>
        public static void CheckFileName(string name)
        {
            if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(new[] { '/', '\\', ':', '*', '?', '"', '<', '>', '|' }) >= 0 || name.Trim('.').Length == 0) {
                throw new ArgumentException("'" + name + "' is not a valid name.");
            }
        }
    }
}
