using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using FirstFloor.XamlSpy.IO;
using FirstFloor.XamlSpy.Networking;

namespace FirstFloor.XamlSpy.Presentation.Explorer
{
    /// <summary>
    /// A connected app: its nodes are the roots of its visual tree, its package and its storages.
    /// The explorer is paired with the app the first time the node is expanded.
    /// </summary>
    public class AppNode : Node
    {
        private readonly ExplorerViewModel explorer;
        private Task<AppConnection> pairing;
        private bool isConnected = true;

        public AppNode(ExplorerViewModel explorer, ClientInfo info)
            : base(explorer)
        {
            this.explorer = explorer;
            Info = info;
            DisplayName = TextFormat(info);
            IconPath = "/Images/App.png";
        }

        public ClientInfo Info { get; private set; }

        /// <summary>The app's package file on this machine, as its package service named it; null when it named none.</summary>
        public string PackagePath { get; internal set; }

        /// <summary>Whether the app's link to the desktop service lives.</summary>
        public bool IsConnected
        {
            get { return isConnected; }
            internal set
            {
                if (isConnected != value) {
                    isConnected = value;
                    IsEnabled = value;
                    OnPropertyChanged("IsConnected");
                }
            }
        }

        public override bool HasNodes
        {
            get { return isConnected; }
        }

        private static string TextFormat(ClientInfo info)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", info.Name, info.Platform);
        }

        /// <summary>The explorer's link to the app, paired on first use and again after it closed.</summary>
        public Task<AppConnection> GetConnectionAsync()
        {
            var current = pairing;
            if (current == null || (current.Status == TaskStatus.RanToCompletion && !current.Result.IsConnected) || current.IsFaulted) {
                pairing = current = PairAsync();
            }
            return current;
        }

        private async Task<AppConnection> PairAsync()
        {
            var connection = await explorer.Client.PairAsync(Info.ClientId);
            connection.EventReceived += (sender, e) => explorer.OnAppEvent(this, e);
            return connection;
        }

        /// <summary>Calls a method of one of the app's services.</summary>
        public async Task<T> InvokeAsync<T>(string serviceName, string methodName, params object[] args)
        {
            var connection = await GetConnectionAsync();
            return await connection.InvokeAsync<T>(serviceName, methodName, args);
        }

        protected override async Task<IEnumerable<Node>> LoadNodesAsync()
        {
            var connection = await GetConnectionAsync();
            var nodes = new List<Node>();
            try {
                var roots = await connection.InvokeAsync<ObjectInfo[]>(ExplorerViewModel.UIServiceName, "GetRootObjects");
                nodes.AddRange((roots ?? new ObjectInfo[0]).Select(r => new ElementNode(explorer, this, r)));
            }
            catch (RpcException ex) {
                explorer.Log(ex);
            }
            nodes.AddRange(await GetFileSystemsAsync(connection));
            return nodes;
        }

        /// <summary>The app's package and storages, as far as its services offer them (a part the app does not serve is left out).</summary>
        private async Task<IEnumerable<Node>> GetFileSystemsAsync(AppConnection connection)
        {
            var nodes = new List<Node>();
            try {
                var info = await connection.InvokeAsync<PackageInfo>(ExplorerViewModel.PackageServiceName, "GetPackage");
                PackagePath = info == null ? null : info.LocalFileSource;
                var package = await connection.InvokeAsync<VirtualFileSystemInfo>(ExplorerViewModel.PackageServiceName, "GetFileSystemInfo");
                nodes.Add(new FileSystemNode(explorer, this, new RemoteFileSystem(connection, ExplorerViewModel.PackageServiceName, package, null)));
            }
            catch (RpcException ex) {
                explorer.Log(ex);
            }
            try {
                var stores = await connection.InvokeAsync<VirtualFileSystemInfo[]>(ExplorerViewModel.StorageServiceName, "GetStorageFileSystems");
                nodes.AddRange(stores.Select(s => new FileSystemNode(explorer, this, new RemoteFileSystem(connection, ExplorerViewModel.StorageServiceName, s, s.Identifier))));
            }
            catch (RpcException ex) {
                explorer.Log(ex);
            }
            return nodes;
        }

        /// <summary>The node of the app's file system that a storage service's store is.</summary>
        internal FileSystemNode FindStorage(int storeType)
        {
            return GetNodes().OfType<FileSystemNode>().FirstOrDefault(n => n.IsStorage && n.FileSystem.FileSystemInfo.Identifier == storeType);
        }
    }
}
