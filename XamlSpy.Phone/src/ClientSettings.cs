/*
 * Hosts the phone side of the link with the inspection tool. Initialize builds a ServiceHost, a
 * P2PConnection and a P2PClientService over that host, plus this client's own ClientInfo.
 * RegisterAsync passes an id built from an address and port to connection.ConnectAsync and finishes through
 * CompleteRegistration. Each successful ConnectCompleted adds a ConnectedClient to the shared
 * clients list, and that client's connection closing removes it again, while the whole session
 * closing clears the list. Every access to clients happens under syncRoot, and calls to clients
 * run on snapshots taken under that lock.
 */
using System.Linq;

internal sealed partial class ClientSettings {
    /// <summary>
    /// Handler lists for the three events; each is changed only by the compare-and-swap loops below
    /// and is null while no handler is attached.
    /// </summary>
    private System.EventHandler disconnected;
    private System.EventHandler<ClientEventArgs> clientConnected;
    private System.EventHandler<ClientEventArgs> clientRemoved;
    private ServiceHost serviceHost;
    private FirstFloor.XamlSpy.Services.P2PClientService clientService;
    private P2PConnection connection;
    /// <summary>
    /// Guarded by syncRoot wherever it is read or changed, and callers only ever receive copies of
    /// it, never the live list.
    /// </summary>
    private System.Collections.Generic.List<ConnectedClient> clients = new System.Collections.Generic.List<ConnectedClient>();
    private object syncRoot = new object();
    private FirstFloor.XamlSpy.ClientInfo clientInfo;
    private StorageEventForwarder storageForwarder;

    internal ClientSettings() {
        Initialize(FirstFloor.XamlSpy.ClientType.Application);
   }

   /// <summary>
   /// Builds a combined delegate from the value read and stores it only if the field still holds
   /// that value. If another thread changed the field meanwhile, CompareExchange returns the newer
   /// value and the loop retries on it, so no concurrent add or remove is lost.
   /// </summary>
   public void AddDisconnected(System.EventHandler handler) {
        System.EventHandler previous;
        System.EventHandler current = disconnected;
        do {
            previous = current;
            System.EventHandler combined = (System.EventHandler)System.Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref disconnected, combined, previous);
        } while ((object)current != (object)previous);
   }

   /// <summary>
   /// Same retry loop with Delegate.Remove: removing a handler that was never added leaves the list
   /// unchanged, and removing the last one stores null.
   /// </summary>
   public void RemoveDisconnected(System.EventHandler handler) {
        System.EventHandler previous;
        System.EventHandler current = disconnected;
        do {
            previous = current;
            System.EventHandler combined = (System.EventHandler)System.Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref disconnected, combined, previous);
        } while ((object)current != (object)previous);
   }

   ///<summary>Adds a ClientConnected event handler.</summary>
   public void AddClientConnected(System.EventHandler<ClientEventArgs> handler) {
        System.EventHandler<ClientEventArgs> previous;
        System.EventHandler<ClientEventArgs> current = clientConnected;
        do {
            previous = current;
            System.EventHandler<ClientEventArgs> combined = (System.EventHandler<ClientEventArgs>)System.Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<System.EventHandler<ClientEventArgs>>(ref clientConnected, combined, previous);
        } while ((object)current != (object)previous);
   }

   ///<summary>Removes a ClientConnected event handler.</summary>
   public void RemoveClientConnected(System.EventHandler<ClientEventArgs> handler) {
        System.EventHandler<ClientEventArgs> previous;
        System.EventHandler<ClientEventArgs> current = clientConnected;
        do {
            previous = current;
            System.EventHandler<ClientEventArgs> combined = (System.EventHandler<ClientEventArgs>)System.Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<System.EventHandler<ClientEventArgs>>(ref clientConnected, combined, previous);
        } while ((object)current != (object)previous);
   }

   ///<summary>Adds a ClientRemoved event handler.</summary>
   public void AddClientRemoved(System.EventHandler<ClientEventArgs> handler) {
        System.EventHandler<ClientEventArgs> previous;
        System.EventHandler<ClientEventArgs> current = clientRemoved;
        do {
            previous = current;
            System.EventHandler<ClientEventArgs> combined = (System.EventHandler<ClientEventArgs>)System.Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<System.EventHandler<ClientEventArgs>>(ref clientRemoved, combined, previous);
        } while ((object)current != (object)previous);
   }

   ///<summary>Removes a ClientRemoved event handler.</summary>
   public void RemoveClientRemoved(System.EventHandler<ClientEventArgs> handler) {
        System.EventHandler<ClientEventArgs> previous;
        System.EventHandler<ClientEventArgs> current = clientRemoved;
        do {
            previous = current;
            System.EventHandler<ClientEventArgs> combined = (System.EventHandler<ClientEventArgs>)System.Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<System.EventHandler<ClientEventArgs>>(ref clientRemoved, combined, previous);
        } while ((object)current != (object)previous);
    }
    /// <summary>
    /// serviceHost must be set before P2PConnection and P2PClientService are built, since both take
    /// it in their constructors; clientInfo is created last.
    /// </summary>
    private void Initialize(FirstFloor.XamlSpy.ClientType clientType) {
        UiDispatcher.Initialize();
        ServiceHost host = new ServiceHost();
        serviceHost = host;
        connection = new P2PConnection(serviceHost);
        connection.AddClosed(new System.EventHandler(OnSessionClosed));
        clientService = new FirstFloor.XamlSpy.Services.P2PClientService(serviceHost, this);
        clientService.ConnectCompleted += new System.EventHandler<FirstFloor.XamlSpy.Services.ConnectCompletedEventArgs>(OnConnectCompleted);
        host.Register((FirstFloor.XamlSpy.Services.RpcService)clientService);
        System.Reflection.Assembly assembly = base.GetType().Assembly;
        host.Register(assembly);
        FirstFloor.XamlSpy.Services.StorageService storageService = host.GetService<FirstFloor.XamlSpy.Services.StorageService>();
        // storageForwarder stays null when the host returns no StorageService, so any code using it
        // must allow for null.
        if (storageService != null) {
            storageForwarder = new StorageEventForwarder(storageService);
        }
        clientInfo = CreateClientInfo(clientType);
    }

   private FirstFloor.XamlSpy.ClientInfo CreateClientInfo(FirstFloor.XamlSpy.ClientType clientType) {
       // A fresh Guid per call gives every ClientSettings instance its own ClientId, the value
       // GetClientId returns; XamlSpyVersion below comes from the assembly holding ClientSettings.
       FirstFloor.XamlSpy.ClientInfo info = new FirstFloor.XamlSpy.ClientInfo() { AutomationId = XamlReaderHelper.GetProductId(), Name = System.Windows.Deployment.Current.EntryPointType, ClientId = System.Guid.NewGuid(), ClientType = clientType, Platform = FirstFloor.XamlSpy.Platform.WindowsPhone, PlatformVersion = XamlReaderHelper.GetPlatformVersion(), SubPlatform = FirstFloor.XamlSpy.Platform.Silverlight.ToString() };
       System.Reflection.AssemblyName assemblyName = new System.Reflection.AssemblyName(typeof(ClientSettings).Assembly.FullName);
       info.XamlSpyVersion = assemblyName.Version.ToString();
       return info;
   }

    private void OnConnectCompleted(object sender, FirstFloor.XamlSpy.Services.ConnectCompletedEventArgs args) {
        // Failed connects are dropped without any event; only a successful one creates a record
        // and raises ClientConnected.
        if (args.Error == null) {
            ConnectedClient client = new ConnectedClient(args.ClientInfo, args.GetConnection());
            // OnClientConnectionClosed later finds this record by reference through client.GetConnection(),
            // so removal depends on that object identity.
            args.GetConnection().AddClosed(new System.EventHandler(OnClientConnectionClosed));
            lock (syncRoot) {
                this.clients.Add(client);
            }
            // Posted only after the lock is released.
            PostClientConnected(client);
        }
    }

   private void OnSessionClosed(object sender, System.EventArgs args) {
        lock (syncRoot) {
            // Every record is dropped here without a ClientRemoved for each client; subscribers
            // only get Disconnected.
            this.clients.Clear();
        }
        PostDisconnected();
    }

    private void OnClientConnectionClosed(object sender, System.EventArgs args) {
        ConnectedClient client = null;
        lock (syncRoot) {
            // Matches by reference, not equality. A second close for the same connection, or one
            // arriving after OnSessionClosed cleared the list, finds nothing and raises no event.
            client = this.clients.FirstOrDefault((ConnectedClient candidate) => object.ReferenceEquals(candidate.GetConnection(), sender));
            if (client != null) {
                this.clients.Remove(client);
	}
        }
        if (client != null) {
            PostClientRemoved(client);
        }
    }

   private void PostDisconnected() {
       UiDispatcher.Post(() => this.RaiseDisconnected());
   }

   private void PostClientConnected(ConnectedClient client) {
       UiDispatcher.Post(delegate {
           // The field is read once into a local, so a handler removed on another thread between
           // the null check and the call cannot cause a null invocation.
           System.EventHandler<ClientEventArgs> handler = this.clientConnected;
           if (handler != null) {
               handler(this, new ClientEventArgs(client));
           }
       });
   }

   private void PostClientRemoved(ConnectedClient client) {
       UiDispatcher.Post(delegate {
           System.EventHandler<ClientEventArgs> handler = this.clientRemoved;
           if (handler != null) {
               handler(this, new ClientEventArgs(client));
           }
       });
   }

   public string GetSessionId() {
       return connection.RemoteEndPoint;
   }

   public bool IsSessionOpen() {
       return connection.IsConnected;
   }

   public System.Guid GetClientId() {
       return clientInfo.ClientId;
   }

   public ServiceHost GetServiceHost() {
       return serviceHost;
   }

    public System.Threading.Tasks.Task<FirstFloor.XamlSpy.ClientRegistrationInfo> RegisterAsync(string address, int port, string password) {
        // Exceptions thrown while building the id or calling connection.ConnectAsync go into the
        // returned task rather than out of this method, and connection.Close() is then called.
        // Otherwise CompleteRegistration completes the task once the connect task ends, whatever
        // its outcome.
        System.Threading.Tasks.TaskCompletionSource<FirstFloor.XamlSpy.ClientRegistrationInfo> completion = new System.Threading.Tasks.TaskCompletionSource<FirstFloor.XamlSpy.ClientRegistrationInfo>();
        try {
            string id = IdBuilder.Build(address, port);
            connection.ConnectAsync(id).ContinueWith(delegate(System.Threading.Tasks.Task task) {
                this.CompleteRegistration(task, password, completion);
            });
        }
        catch (System.Exception ex) {
            completion.SetException(ex);
            connection.Close();
        }
        return completion.Task;
    }

   public void DisconnectAll() {
        lock (syncRoot) {
            // Iterates a copy, so the list may change during the loop without breaking
            // enumeration; connection.Close() runs only after every client.
            foreach (ConnectedClient client in clients.ToArray()) {
                client.GetConnection().Close();
            }
        }
        connection.Close();
   }

   /// <summary>Gets all application client connections.</summary>
   public System.Collections.Generic.IEnumerable<ConnectedClient> GetClients() {
       lock (syncRoot) {
           // A snapshot: clients added or removed later do not appear in it.
           return clients.ToArray();
       }
   }

   ///<summary>Notifies all connected application clients of the specified type. Returns the ClientIds of the application clients that were found.</summary>
   internal System.Guid[] InvokeOnClientType(FirstFloor.XamlSpy.ClientType clientType, string target, string method, object[] arguments) {
       return this.InvokeOnMatching(client => client.ClientType == clientType, target, method, arguments);
   }

   /// <summary>Notifies all application clients with client ids in the specified client ids collection.</summary>
   /// <returns>Returns the client ids of all clients that were signalled.</returns>
   internal System.Guid[] InvokeOnClients(System.Collections.Generic.IEnumerable<System.Guid> clientIds, string target, string method, object[] arguments) {
       // Null or empty ids return null rather than an empty array, and no client is called, so
       // callers must check for null.
       if (clientIds == null || !clientIds.Any()) {
           return null;
       }
       // With ids {A} and clients A and B, only A matches and the result is [A]. clientIds is
       // enumerated again for every client, so a lazy sequence is re-evaluated each time.
       return this.InvokeOnMatching(client => clientIds.Contains(client.ClientId), target, method, arguments);
   }

    ///<summary>Notifies all connected application clients matching the specified predicate.</summary>
   internal System.Guid[] InvokeOnMatching(System.Func<ConnectedClient, bool> predicate, string target, string method, object[] arguments) {
        ConnectedClient[] matches;
        lock (syncRoot) {
            // The predicate runs under syncRoot, but the calls below run on this copy after the
            // lock is released, so a client removed meanwhile may still be called.
            matches = this.clients.Where(client => predicate(client)).ToArray();
        }
        foreach (ConnectedClient client in matches) {
            client.InvokeAsync<object>(target, method, arguments);
        }
        // Ids of all matches are returned whatever each call did, because the result of the call is
        // ignored. With three clients of which two match, two calls are made and two ids are
        // returned.
        return matches.Select(client => client.ClientId).ToArray();
    }

   private void RaiseDisconnected() {
       System.EventHandler handler = this.disconnected;
       if (handler != null) {
           handler(this, System.EventArgs.Empty);
        }
   }

   internal FirstFloor.XamlSpy.ClientInfo GetClientInfo() {
       return clientInfo;
   }

    /// <summary>
    /// Once the link to the desktop tool is open, registers this client with the tool's
    /// ClientService, passing the password; a refused registration closes the link again.
    /// </summary>
    private void CompleteRegistration(System.Threading.Tasks.Task task, string password, System.Threading.Tasks.TaskCompletionSource<FirstFloor.XamlSpy.ClientRegistrationInfo> completion) {
        if (task.IsFaulted || task.IsCanceled) {
            completion.SetException(task.Exception != null ? task.Exception.GetBaseException() : new System.Threading.Tasks.TaskCanceledException());
            return;
        }
        connection.InvokeAsync<FirstFloor.XamlSpy.ClientRegistrationInfo>("ClientService", "Register", clientInfo, password).ContinueWith(delegate(System.Threading.Tasks.Task<FirstFloor.XamlSpy.ClientRegistrationInfo> register) {
            if (register.IsFaulted || register.IsCanceled) {
                completion.SetException(register.Exception != null ? register.Exception.GetBaseException() : new System.Threading.Tasks.TaskCanceledException());
                connection.Close();
            } else {
                completion.SetResult(register.Result);
            }
        });
    }
}
