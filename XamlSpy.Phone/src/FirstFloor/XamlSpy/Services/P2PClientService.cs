namespace FirstFloor.XamlSpy.Services {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading.Tasks;
    using FirstFloor.XamlSpy.Networking;
    
    
    /// <summary>
    /// Provides client side operations required for P2p communication.
    /// </summary>
    public partial class P2PClientService : RpcService {
        
        /// <summary>
        /// Holds connections that are still waiting for completion, keyed by remote client id; all
        /// access goes through syncRoot.
        /// </summary>
        private System.Collections.Generic.Dictionary<System.Guid, P2PConnection> connections = new System.Collections.Generic.Dictionary<System.Guid, P2PConnection>();
        
        private object syncRoot = new object();
        
        private IRpcServiceProvider serviceProvider;
        
        private ClientSettings settings;
        
        internal P2PClientService(IRpcServiceProvider serviceProvider, ClientSettings settings) : 
                base(StringTable.Get(342502705)) {
            this.serviceProvider = serviceProvider;
            this.settings = settings;
        }

        /// <summary>
        /// Occurs when the connect operation is finished.
        /// </summary>
        /// <remarks>See the <see cref="Connect(System.Guid)"/> method for more details.</remarks>
        public event System.EventHandler<ConnectCompletedEventArgs> ConnectCompleted;
        
        private void RaiseConnectCompleted(ConnectCompletedEventArgs e) {
            System.EventHandler<ConnectCompletedEventArgs> handler = this.ConnectCompleted;
            if ((handler != null)) {
                handler(this, e);
            }
        }
        
        /// <summary>
        /// Connects the specified client. This is an asynchronous operation. 
        /// The <see cref="ConnectCompleted"/> event is fired on completion.
        /// </summary>
        /// <param name="clientId">The ID of the remote client to connect to.</param>
        /// <exception cref="InvalidOperationException">When the client is not running 
        /// in the P2P mode.</exception>
        public void Connect(System.Guid clientId) {
            ConnectState state = new ConnectState();
            state.owner = this;
            // Checked before anything is stored, so a rejected call leaves the pending table
            // untouched.
            if ((this.settings.IsSessionOpen() == false)) {
                throw new System.InvalidOperationException(ErrorMessages.ClientServiceNotRunning());
            }
            state.connection = new P2PConnection(this.serviceProvider);
            lock (this.syncRoot) {
                // The indexer overwrites any pending connection for the same client, so a second
                // Connect for one id replaces the first entry.
                this.connections[clientId] = state.connection;
            }
            // Completion is reported asynchronously through the continuation on the state object,
            // not on this call's thread.
            state.connection.ConnectAsync(this.settings.GetSessionId()).ContinueWith(state.OnConnected);
        }
        
        /// <summary>
        /// Called by the framework when connection initiated by server completes.
        /// Do not call this method directly.
        /// </summary>
        /// <param name="client">The client initiating a P2P connection.</param>
        /// <param name="error">Error message or <c>null</c> in case of success.</param>
        public void OnConnectCompleted(ClientInfo client, string error) {
            // The id is needed to find the pending entry, so a null client cannot be matched.
            if ((client == null)) {
                throw new System.ArgumentNullException(StringTable.Get(342500533));
            }
            System.Exception exception = null;
            // A null error string means success; any non-null string, even empty, becomes an
            // exception passed to handlers.
            if ((error != null)) {
                exception = new FirstFloor.XamlSpy.Networking.RpcException(error);
            }
            P2PConnection peer;
            lock (this.syncRoot) {
                // A completion for an id with no pending Connect throws here and never raises
                // ConnectCompleted.
                if ((this.connections.TryGetValue(client.ClientId, out peer) == false)) {
                    throw new FirstFloor.XamlSpy.Networking.RpcException(string.Format(System.Globalization.CultureInfo.InvariantCulture, ErrorMessages.ClientIsNotBeingInitiatedErrorMessageFormat(), new object[] {
                                    client.ClientId}));
                }
                // Removing the entry means a duplicate completion for the same id takes the throw
                // path above.
                this.connections.Remove(client.ClientId);
            }
            // Raised outside the lock so that handlers cannot deadlock by calling back into this
            // service.
            this.RaiseConnectCompleted(new ConnectCompletedEventArgs(client, peer, exception));
        }
        
        private sealed partial class ConnectState {
            
            public P2PConnection connection;
            
            public P2PClientService owner;
            
            public System.Action<System.Threading.Tasks.Task<object>> continuation;

            /// <summary>
            /// Runs once the link to the desktop tool is open or has failed; asks the tool to pair
            /// it with the remote client, whose answer arrives through OnConnectCompleted. Any
            /// failure is reported through ConnectCompleted.
            /// </summary>
            public void OnConnected(System.Threading.Tasks.Task task) {
                if (task.IsFaulted || task.IsCanceled) {
                    this.Fail(task);
                    return;
                }
                this.connection.ClearAppDetails();
                this.continuation = this.OnConnectRequested;
                this.connection.InvokeAsync<object>("ClientService", "Connect", this.owner.settings.GetClientInfo()).ContinueWith(this.continuation);
            }

            private void OnConnectRequested(System.Threading.Tasks.Task<object> task) {
                if (task.IsFaulted || task.IsCanceled) {
                    this.Fail(task);
                }
            }

            private void Fail(System.Threading.Tasks.Task task) {
                this.owner.RaiseConnectCompleted(new ConnectCompletedEventArgs(null, this.connection, task.Exception != null ? task.Exception.GetBaseException() : new System.Threading.Tasks.TaskCanceledException()));
            }
        }
    }
}
