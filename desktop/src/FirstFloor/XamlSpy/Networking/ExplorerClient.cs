/*
 * The explorer's side of the desktop service (see ServiceManager and ClientService):
 *   var explorer = new ExplorerClient();
 *   await explorer.ConnectAsync(address, port, password);      // registers as ClientType.Explorer
 *   ClientInfo[] apps = await explorer.GetAppsAsync();         // then AppAdded / AppRemoved
 *   AppConnection app = await explorer.PairAsync(apps[0].ClientId);
 *   var readings = await app.InvokeAsync<SensorReadingInfo[]>("SensorService", "GetCurrentReadings");
 *   app.EventReceived += ...;                                   // the events the app pushes
 * The app's services answer over AppConnection.InvokeAsync by service and method name. The events
 * an app pushes arrive as EventReceived with their service, method and arguments:
 *   "SensorService" SensorReadingUpdated(Guid clientId, SensorReadingInfo reading), once the
 *       explorer called the app's "SensorService" RegisterListener(explorerId);
 *   "StorageService" StorageCreated / StorageChanged / StorageDeleted / StorageRenamed
 *       (Guid clientId, int storeType, string path);
 *   the UI service's selection change (Guid clientId, Guid[] ancestorIds).
 * Events are raised on the synchronization context the client, or the pairing, was started on.
 */
using System;
using System.Threading.Tasks;
using FirstFloor.XamlSpy.Services;

namespace FirstFloor.XamlSpy.Networking
{
    public sealed class ExplorerClient
    {
        private readonly ServiceHost services = new ServiceHost();
        private readonly P2PConnection connection;
        private string appHost;
        private string password;

        public ExplorerClient()
        {
            Info = new ClientInfo {
                ClientId = Guid.NewGuid(),
                ClientType = ClientType.Explorer,
                Platform = Platform.Wpf,
                XamlSpyVersion = typeof(ExplorerClient).Assembly.GetName().Version.ToString()
            };
            services.Register(new ExplorerService(this));
            connection = new P2PConnection(services);
            connection.AddClosed(delegate { Disconnected?.Invoke(this, EventArgs.Empty); });
        }

        /// <summary>An app registered with the service.</summary>
        public event EventHandler<AppEventArgs> AppAdded;

        /// <summary>An app's link to the service closed.</summary>
        public event EventHandler<AppEventArgs> AppRemoved;

        /// <summary>The link to the service closed.</summary>
        public event EventHandler Disconnected;

        public ClientInfo Info { get; private set; }

        public bool IsConnected
        {
            get { return connection.IsConnected; }
        }

        /// <summary>
        /// Connects to the service and registers; a wrong password fails and closes the link.
        /// </summary>
        public async Task<ClientRegistrationInfo> ConnectAsync(string address, int port, string password)
        {
            appHost = address + ":" + port.ToString(System.Globalization.CultureInfo.InvariantCulture);
            this.password = password;
            await connection.ConnectAsync(appHost).ConfigureAwait(false);
            try {
                return await connection.InvokeAsync<ClientRegistrationInfo>("ClientService", "Register", Info, password).ConfigureAwait(false);
            }
            catch (Exception) {
                connection.Close();
                throw;
            }
        }

        public Task<ClientInfo[]> GetAppsAsync()
        {
            return connection.InvokeAsync<ClientInfo[]>("ClientService", "GetClients");
        }

        /// <summary>
        /// Opens a link of its own to the app through the service; the link registers as this
        /// explorer first.
        /// </summary>
        public async Task<AppConnection> PairAsync(Guid appId)
        {
            var app = new AppConnection(new P2PConnection(services));
            await app.Link.ConnectAsync(appHost).ConfigureAwait(false);
            try {
                await app.Link.InvokeAsync<ClientRegistrationInfo>("ClientService", "Register", Info, password).ConfigureAwait(false);
                app.App = await app.Link.InvokeAsync<ClientInfo>("ClientService", "Pair", Info, appId).ConfigureAwait(false);
                return app;
            }
            catch (Exception) {
                app.Close();
                throw;
            }
        }

        /// <summary>
        /// What the service tells the explorer: the apps that come and go.
        /// </summary>
        private sealed class ExplorerService : RpcService
        {
            private readonly ExplorerClient owner;

            public ExplorerService(ExplorerClient owner) : base("ExplorerService")
            {
                this.owner = owner;
            }

            public void ClientAdded(ClientInfo app)
            {
                owner.AppAdded?.Invoke(owner, new AppEventArgs(app, null, null, null));
            }

            public void ClientRemoved(ClientInfo app)
            {
                owner.AppRemoved?.Invoke(owner, new AppEventArgs(app, null, null, null));
            }
        }
    }

    /// <summary>
    /// An explorer's link to one app, through the service.
    /// </summary>
    public sealed class AppConnection
    {
        internal AppConnection(P2PConnection link)
        {
            Link = link;
            link.RequestHandler = request => {
                EventReceived?.Invoke(this, new AppEventArgs(App, request.ServiceName, request.MethodName, request.Args));
                return Task.FromResult<object>(null);
            };
            link.AddClosed(delegate { Closed?.Invoke(this, EventArgs.Empty); });
        }

        /// <summary>An event that the app pushed.</summary>
        public event EventHandler<AppEventArgs> EventReceived;

        public event EventHandler Closed;

        public ClientInfo App { get; internal set; }

        public bool IsConnected
        {
            get { return Link.IsConnected; }
        }

        internal P2PConnection Link { get; private set; }

        /// <summary>
        /// Calls a method of one of the app's services; a failure in the app throws RpcException.
        /// </summary>
        public Task<T> InvokeAsync<T>(string serviceName, string methodName, params object[] args)
        {
            return Link.InvokeAsync<T>(serviceName, methodName, args);
        }

        public void Close()
        {
            Link.Close();
        }
    }

    /// <summary>
    /// An app, and for a pushed event its service, method and arguments.
    /// </summary>
    public sealed class AppEventArgs : EventArgs
    {
        public AppEventArgs(ClientInfo app, string serviceName, string methodName, object[] args)
        {
            App = app;
            ServiceName = serviceName;
            MethodName = methodName;
            Args = args;
        }

        public ClientInfo App { get; private set; }

        public string ServiceName { get; private set; }

        public string MethodName { get; private set; }

        public object[] Args { get; private set; }
    }
}
