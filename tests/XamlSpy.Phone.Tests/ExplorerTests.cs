/*
 * Drives the explorer view model end to end against a real desktop ServiceManager started on
 * 127.0.0.1. The in-process ClientSettings from the RegistrationService double plays the app. The
 * explorer is composed through a MEF container and then used only through HostUiThread.Invoke and
 * WaitFor, so its work and continuations run on that one thread. The tests cover storage file
 * commands, search and tree navigation, re-registration after the service restarts, and starting a
 * departed app from an emulator package. They also cover which commands are enabled for a
 * read-only package and which file names are refused.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Text;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Configuration;
using FirstFloor.XamlSpy.Networking;
using FirstFloor.XamlSpy.Presentation;
using FirstFloor.XamlSpy.Presentation.Explorer;
using FirstFloor.XamlSpy.Presentation.Search;
using FirstFloor.XamlSpy.Presentation.UserInterface;
using Xunit;

/// <summary>
/// The explorer, composed as the hosts compose it, against the real desktop service and the phone
/// client on 127.0.0.1.
/// </summary>
public class ExplorerTests {
    /// <summary>
    /// Both flags are true, so the composed explorer connects to the service by itself; the first
    /// test waits for that connection without calling any connect method.
    /// </summary>
    private sealed class HostSettings : IStartHostSettings {
        public bool CheckForUpdates { get { return true; } }

        public bool ConnectToService { get { return true; } }
    }

    /// <summary>
    /// The container builds the three view models from the type catalog and satisfies their imports
    /// from the exported Config, IStartHostSettings and ServiceManager values. It is called inside
    /// ui.Invoke so that the explorer is created on the UI thread.
    /// </summary>
    private static ExplorerViewModel Compose(Config config, ServiceManager desktop) {
        var container = new CompositionContainer(new TypeCatalog(typeof(ExplorerViewModel), typeof(NotificationViewModel), typeof(UserInterfaceViewModel)));
        container.ComposeExportedValue(config);
        container.ComposeExportedValue<IStartHostSettings>(new HostSettings());
        container.ComposeExportedValue(desktop);
        return container.GetExportedValue<ExplorerViewModel>();
    }

    /// <summary>
    /// Looks only at the node's current children and returns null when no entry has that display
    /// name, so WaitFor can poll for an entry to appear or disappear. Callers run it on the UI
    /// thread.
    /// </summary>
    private static FileSystemEntryNode Entry(FileSystemItemNode folder, string name) {
        return folder.GetNodes().OfType<FileSystemEntryNode>().FirstOrDefault(n => n.DisplayName == name);
    }

    [Fact]
    public void TheExplorerShowsTheAppAndWorksOnItsStorage() {
        var config = new Config();
        // Desktop.Start sets port 0, so the system picks the port; copying desktop.Port back into
        // config makes the explorer's client connect to the port actually in use.
        var desktop = Desktop.Start("pw", config);
        config.Service.Port = desktop.Port;
        var settings = RegistrationService.GetInstance().GetRegistrar();
        using (var ui = new HostUiThread()) {
            var explorer = ui.Invoke(() => Compose(config, desktop));
            // Before any app registers, the root holds exactly one node, a TextNode.
            Assert.True(ui.WaitFor(() => explorer.Client.IsConnected && explorer.RootNodes.Single() is TextNode));

            settings.RegisterAsync("127.0.0.1", desktop.Port, "pw").Wait();
            Assert.True(ui.WaitFor(() => explorer.RootNodes.OfType<AppNode>().Any()));
            var app = ui.Invoke(() => (AppNode)explorer.RootNodes.Single());
            // ui.Invoke only returns the task and the wait happens on the test thread. Waiting on
            // the UI thread itself would block the continuations that are posted back to it.
            ui.Invoke(() => app.EnsureLoadedAsync()).Wait();
            var storage = ui.Invoke(() => app.GetNodes().OfType<FileSystemNode>().Single(n => n.IsStorage));
            // Empties the app's store of entries left over from earlier runs, then refreshes the
            // node, so the tree starts from an empty store and new default names like "New
            // file.xml" are free.
            foreach (var old in storage.FileSystem.GetFoldersAndFilesAsync("").Result) {
                storage.FileSystem.DeleteAsync(old.Path).Wait();
            }
            ui.Invoke(() => storage.RefreshAsync()).Wait();

            // Add an XML file, read it back, rename it.
            ui.Invoke(() => { explorer.SelectedNode = storage; explorer.FileSystem.AddFileCommand.Execute("xml"); });
            // The command runs asynchronously, so the test polls for the new entry. Adding with
            // "xml" gives the default name "New file.xml".
            Assert.True(ui.WaitFor(() => Entry(storage, "New file.xml") != null));
            var file = ui.Invoke(() => Entry(storage, "New file.xml"));
            var content = new MemoryStream();
            // Reading the file back shows that a new XML file is created with an XML declaration
            // as its content.
            file.FileSystem.ReadFileAsync(file.Path, content, null).Wait();
            Assert.StartsWith("<?xml", Encoding.UTF8.GetString(content.ToArray()));
            ui.Invoke(() => { explorer.SelectedNode = file; explorer.RenameCommand.Execute("settings.xml"); });
            Assert.True(ui.WaitFor(() => Entry(storage, "settings.xml") != null));
            // Checks the store itself through the file system, not just the node shown in the
            // tree.
            Assert.Contains(storage.FileSystem.GetFoldersAndFilesAsync("").Result, e => e.Path.EndsWith("settings.xml"));

            // Copy it into a new folder, find both by a search, delete the original.
            ui.Invoke(() => {
                explorer.SelectedNode = Entry(storage, "settings.xml");
                // The copied entry is kept while the selection moves on to the storage node, where
                // the new folder is added.
                explorer.FileSystem.CopyCommand.Execute(null);
                explorer.SelectedNode = storage;
                explorer.FileSystem.AddFolderCommand.Execute(null);
            });
            Assert.True(ui.WaitFor(() => Entry(storage, "New folder") != null));
            var folder = ui.Invoke(() => Entry(storage, "New folder"));
            ui.Invoke(() => { explorer.SelectedNode = folder; explorer.FileSystem.PasteCommand.Execute(null); });
            Assert.True(ui.WaitFor(() => Entry(folder, "settings.xml") != null));
            ui.Invoke(() => {
                explorer.SearchOptions = SearchOptions.Storage;
                explorer.SearchTerm = "settings";
                explorer.StartSearch();
            });
            // Both the original file and the copy in "New folder" match "settings", giving two
            // results.
            Assert.True(ui.WaitFor(() => explorer.SearchResults.Count() == 2));
            ui.Invoke(() => { explorer.SelectedNode = Entry(storage, "settings.xml"); explorer.FileSystem.DeleteCommand.Execute(null); });
            Assert.True(ui.WaitFor(() => Entry(storage, "settings.xml") == null));
            Assert.DoesNotContain(storage.FileSystem.GetFoldersAndFilesAsync("").Result, e => e.Path.EndsWith("settings.xml"));

            // Cut a new file and paste it into the folder: the pasted file is selected in the tree as shown.
            ui.Invoke(() => { explorer.SelectedNode = storage; explorer.FileSystem.AddFileCommand.Execute("text"); });
            Assert.True(ui.WaitFor(() => Entry(storage, "New file.txt") != null));
            ui.Invoke(() => {
                explorer.SelectedNode = Entry(storage, "New file.txt");
                explorer.FileSystem.CutCommand.Execute(null);
                explorer.SelectedNode = Entry(storage, "New folder");
                explorer.FileSystem.PasteCommand.Execute(null);
            });
            // The non-null check is needed because Entry returns null until the paste lands, and a
            // null selection would otherwise already equal it.
            Assert.True(ui.WaitFor(() => explorer.SelectedNode != null && explorer.SelectedNode == Entry(Entry(storage, "New folder"), "New file.txt")));

            // Scope the tree to the folder, go back, forward and home.
            ui.Invoke(() => {
                // The folder node is looked up again, so the scope assertions compare against the
                // node now in the tree.
                folder = Entry(storage, "New folder");
                explorer.SelectedNode = folder;
                explorer.ScopeToThisCommand.Execute(null);
                Assert.Equal(new Node[] { folder }, explorer.Nodes);
                explorer.GoBackCommand.Execute(null);
                // Going back restores the very same RootNodes collection instance, not a copy of
                // it.
                Assert.Same(explorer.RootNodes, explorer.Nodes);
                explorer.GoForwardCommand.Execute(null);
                Assert.Equal(new Node[] { folder }, explorer.Nodes);
                explorer.GoHomeCommand.Execute(null);
                Assert.Same(explorer.RootNodes, explorer.Nodes);
                // No notifications means that none of the preceding commands reported an error.
                Assert.Empty(explorer.Notifications.Notifications);
            });

            // The app leaves: it goes from the tree, and comes back disabled with ShowAllApps.
            settings.DisconnectAll();
            // When the app leaves, its node is removed, and the selection, which was inside that
            // app's tree, is cleared.
            Assert.True(ui.WaitFor(() => !explorer.RootNodes.OfType<AppNode>().Any() && explorer.SelectedNode == null));
            ui.Invoke(() => explorer.ToggleShowAllAppsCommand.Execute(null));
            // With ShowAllApps on, the departed app is listed again but disabled.
            Assert.False(ui.Invoke(() => explorer.RootNodes.OfType<AppNode>().Single().IsEnabled));
        }
        // The desktop is stopped only after the UI thread is disposed; the callback rethrows any
        // stop error so it fails the test.
        desktop.Stop(ex => { throw ex; });
    }

    [Fact]
    public void AfterTheHostRestartsTheServiceTheAppThatRegistersThereAgainIsListedAndUsable() {
        var config = new Config();
        var desktop = Desktop.Start("pw", config);
        config.Service.Port = desktop.Port;
        var settings = RegistrationService.GetInstance().GetRegistrar();
        using (var ui = new HostUiThread()) {
            var explorer = ui.Invoke(() => Compose(config, desktop));
            settings.RegisterAsync("127.0.0.1", desktop.Port, "pw").Wait();
            Assert.True(ui.WaitFor(() => explorer.RootNodes.OfType<AppNode>().Any()));
            var app = ui.Invoke(() => (AppNode)explorer.RootNodes.Single());
            ui.Invoke(() => app.EnsureLoadedAsync()).Wait();
            var storage = ui.Invoke(() => app.GetNodes().OfType<FileSystemNode>().Single(n => n.IsStorage));

            // As the options page does after a settings change; the app registers on the new port.
            config.Service.Port = Desktop.FreePort();
            desktop.Stop(ex => { throw ex; });
            desktop.Start(ex => { throw ex; });
            // Stopping the service closes the app's session, and the test waits for that before
            // registering again.
            Assert.True(Desktop.WaitFor(() => !settings.IsSessionOpen()));
            settings.RegisterAsync("127.0.0.1", desktop.Port, "pw").Wait();
            // The same AppNode object stays listed and becomes connected again, while its children
            // are rebuilt, so the old storage node is no longer among them.
            Assert.True(ui.WaitFor(() => explorer.RootNodes.Contains(app) && app.IsConnected && !app.GetNodes().Contains(storage)));

            // A file command works on the app's storage without a refresh.
            ui.Invoke(() => { explorer.SelectedNode = app.GetNodes().OfType<FileSystemNode>().Single(n => n.IsStorage); explorer.FileSystem.AddFileCommand.Execute("text"); });
            // The selection moving to a new entry node shows that the add-file command worked on
            // the new connection.
            Assert.True(ui.WaitFor(() => explorer.SelectedNode is FileSystemEntryNode));
            settings.DisconnectAll();
        }
        desktop.Stop(ex => { throw ex; });
    }

    [Fact]
    public void AnAppThatLeftIsStartedAgainOnAnEmulatorWithTheDeviceTool() {
        var devices = Directory.CreateTempSubdirectory("devices").FullName;
        Environment.SetEnvironmentVariable("SMARTDEVICE_DATASTORE", Path.Combine(AppContext.BaseDirectory, "datastore.xml"));
        Environment.SetEnvironmentVariable("SMARTDEVICE_DEVICES", devices);
        var product = Guid.NewGuid();
        var xap = Path.Combine(devices, "app.xap");
        using (var zip = System.IO.Compression.ZipFile.Open(xap, System.IO.Compression.ZipArchiveMode.Create))
        using (var writer = new StreamWriter(zip.CreateEntry("WMAppManifest.xml").Open())) {
            // The manifest's ProductID is the GUID in braces. The install path checked below uses
            // the GUID without braces.
            writer.Write("<Deployment xmlns=\"http://schemas.microsoft.com/windowsphone/2012/deployment\"><App xmlns=\"\" ProductID=\"{" + product + "}\" Genre=\"apps.normal\" /></Deployment>");
        }
        // The view model is built directly with its properties set, with no container and no
        // service connection.
        var explorer = new ExplorerViewModel { Config = new Config(), Notifications = new NotificationViewModel(), UserInterface = new UserInterfaceViewModel() };
        var app = new AppNode(explorer, new ClientInfo { ClientId = Guid.NewGuid(), Name = "App", Platform = Platform.WindowsPhone }) { PackagePath = xap };
        explorer.SelectedNode = app;
        // Starting is refused while the node counts as connected; clearing IsConnected below lets
        // the command run.
        Assert.False(explorer.Apps.StartAppCommand.CanExecute(null));

        app.IsConnected = false;
        explorer.Apps.StartAppCommand.Execute(null);
        // The first emulator of the example datastore's first platform runs the app.
        var installed = Path.Combine(devices, "5e7d4c3b-2a19-4f08-8e7d-6c5b4a392818", product.ToString(), "application.xml");
        // On failure, the assertion message lists the explorer's notification messages.
        Assert.True(Desktop.WaitFor(() => File.Exists(installed) && File.ReadAllText(installed).Contains("Running")), string.Join("; ", explorer.Notifications.Notifications.Select(n => n.Message)));
        Directory.Delete(devices, true);
    }

    [Fact]
    public void FileCommandsAreOfferedWhereTheyCanWork() {
        var config = new Config();
        var explorer = new ExplorerViewModel { Config = config, Notifications = new NotificationViewModel(), UserInterface = new UserInterfaceViewModel() };
        var app = new AppNode(explorer, new ClientInfo { ClientId = Guid.NewGuid(), Name = "App" });
        // The package file system is marked read-only, and the checks below show which commands
        // that turns off.
        var package = new FileSystemNode(explorer, app, new FirstFloor.XamlSpy.IO.RemoteFileSystem(null, "Package", new VirtualFileSystemInfo { Name = "Package", IsReadOnly = true }, null));
        var packageFile = new FileSystemEntryNode(explorer, app, package.FileSystem, new FileSystemEntry { Path = "App.dll", IsFile = true });
        package.AddNodes(new[] { packageFile });

        explorer.SelectedNode = packageFile;
        // A read-only file can be copied but not cut or renamed, and no file can be added beside
        // it.
        Assert.True(explorer.FileSystem.CopyCommand.CanExecute(null));
        Assert.False(explorer.FileSystem.CutCommand.CanExecute(null));
        Assert.False(explorer.FileSystem.AddFileCommand.CanExecute("text"));
        Assert.False(explorer.RenameCommand.CanExecute("x.dll"));
        explorer.SelectedNode = package;
        Assert.False(explorer.FileSystem.BackupCommand.CanExecute(null));
        Assert.True(explorer.ScopeToThisCommand.CanExecute(null));
        // GoBack is off because no scoping has happened yet, so there is no history to go back to.
        Assert.False(explorer.GoBackCommand.CanExecute(null));

        // Refused names include empty and blank names, either path separator, the parent-folder
        // name and a wildcard character. An accepted name returns without throwing.
        foreach (var name in new[] { "", " ", "a/b", "a\\b", "..", "x?.txt" }) {
            Assert.Throws<ArgumentException>(() => ExplorerViewModel.CheckFileName(name));
        }
        ExplorerViewModel.CheckFileName("settings.xml");
    }
}
