/*
 * The app's side of the session with the desktop tool: one ServiceHost with the client's RPC
 * services, the registration link to the tool, and the peer links that explorer clients open to
 * this app through P2PClientService. Calls to peers run on snapshots of the peer list taken under
 * syncRoot; a peer whose link closes leaves the list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Services;

internal sealed class ClientContext
{
    private readonly ServiceHost serviceHost = new ServiceHost();
    private readonly P2PConnection connection;
    private readonly List<Peer> peers = new List<Peer>();
    private readonly object syncRoot = new object();
    private readonly ClientInfo details;
    private string appHost;
    private bool registered;

    public ClientContext()
    {
        connection = new P2PConnection(serviceHost);
        connection.AddClosed(OnConnectionClosed);
        var clientService = new P2PClientService(serviceHost, this);
        clientService.ConnectCompleted += OnConnectCompleted;
        serviceHost.Register(clientService);
        serviceHost.Register(typeof(ClientContext).Assembly);
        details = new ClientInfo {
            ClientId = Guid.NewGuid(),
            ClientType = ClientType.Application,
            Platform = Platform.WinRt,
            XamlSpyVersion = typeof(ClientContext).GetTypeInfo().Assembly.GetName().Version.ToString()
        };
        var storage = serviceHost.GetService<StorageService>();
        if (storage != null) {
            storage.AddCreatedHandler((sender, e) => ForwardStorageEvent(storage, "StorageCreated", e));
            storage.AddDeletedHandler((sender, e) => ForwardStorageEvent(storage, "StorageDeleted", e));
            storage.AddRenamedHandler((sender, e) => ForwardStorageEvent(storage, "StorageRenamed", e));
        }
    }

    /// <summary>
    /// Raised when the link to the desktop tool closes, whether registered or not.
    /// </summary>
    public event EventHandler ConnectionLost;

    public bool IsRunning
    {
        get { return registered && connection.IsConnected; }
    }

    /// <summary>
    /// The desktop tool's "address:port", once a registration was tried.
    /// </summary>
    public string CurrentAppHost
    {
        get { return appHost; }
    }

    public ClientInfo Details
    {
        get { return details; }
    }

    /// <summary>
    /// The tool's end point as seen from here, while connected.
    /// </summary>
    public string RemoteEndPoint
    {
        get { return connection.RemoteEndPoint; }
    }

    public Guid GetClientId()
    {
        return details.ClientId;
    }

    public IRpcServiceProvider GetServices()
    {
        return serviceHost;
    }

    /// <summary>
    /// Connects to the tool and registers this app with the password; the tool answers with the
    /// selection settings to use. A failed registration closes the link again.
    /// </summary>
    public async Task<ClientRegistrationInfo> RegisterAsync(string address, int port, string password)
    {
        appHost = address + ":" + port.ToString(CultureInfo.InvariantCulture);
        await connection.ConnectAsync(appHost).ConfigureAwait(false);
        try {
            var info = await connection.InvokeAsync<ClientRegistrationInfo>("ClientService", "Register", details, password).ConfigureAwait(false);
            registered = true;
            return info;
        }
        catch (Exception) {
            connection.Close();
            throw;
        }
    }

    /// <summary>
    /// Closes the peer links and the link to the tool.
    /// </summary>
    public void Unregister()
    {
        registered = false;
        foreach (var peer in GetPeers()) {
            peer.Connection.Close();
        }
        connection.Close();
    }

    /// <summary>
    /// Calls the method on every peer of the given type; returns the ids of the peers called.
    /// </summary>
    public Guid[] InvokeClient(ClientType clientType, string serviceName, string methodName, object[] args)
    {
        return Invoke(GetPeers().Where(p => p.Info.ClientType == clientType), serviceName, methodName, args);
    }

    /// <summary>
    /// Calls the method on the peers with the given ids; returns the ids of the peers found.
    /// </summary>
    public Guid[] SendTo(Guid[] clientIds, string serviceName, string methodName, params object[] args)
    {
        return Invoke(GetPeers().Where(p => clientIds.Contains(p.Info.ClientId)), serviceName, methodName, args);
    }

    private Guid[] Invoke(IEnumerable<Peer> targets, string serviceName, string methodName, object[] args)
    {
        var called = new List<Guid>();
        foreach (var peer in targets) {
            peer.Connection.InvokeAsync<object>(serviceName, methodName, args).ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
            called.Add(peer.Info.ClientId);
        }
        return called.ToArray();
    }

    private Peer[] GetPeers()
    {
        lock (syncRoot) {
            return peers.ToArray();
        }
    }

    private void ForwardStorageEvent(StorageService storage, string methodName, StorageEventArgs e)
    {
        InvokeClient(ClientType.Explorer, "StorageService", methodName, new object[] { GetClientId(), e.StoreType, e.Path });
    }

    private void OnConnectCompleted(object sender, ConnectCompletedEventArgs e)
    {
        if (e.Error != null) {
            return;
        }
        var peer = new Peer(e.ClientInfo, e.GetConnection());
        lock (syncRoot) {
            peers.Add(peer);
        }
        peer.Connection.AddClosed(delegate {
            lock (syncRoot) {
                peers.Remove(peer);
            }
        });
    }

    private void OnConnectionClosed(object sender, EventArgs e)
    {
        registered = false;
        var handler = ConnectionLost;
        if (handler != null) {
            handler(this, EventArgs.Empty);
        }
    }

    private sealed class Peer
    {
        public Peer(ClientInfo info, P2PConnection connection)
        {
            Info = info;
            Connection = connection;
        }

        public ClientInfo Info { get; private set; }

        public P2PConnection Connection { get; private set; }
    }
}
