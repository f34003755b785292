/*
 * Starts peer-to-peer connections to remote clients and reports how they end. Connect stores a new
 * P2PConnection under the client id, connects it and sends this client's details. A later call to
 * OnConnectCompleted with the remote ClientInfo then removes that entry and raises
 * ConnectCompleted. If Connect fails first, it removes its own entry and raises the event with the
 * exception.
 */
namespace FirstFloor.XamlSpy.Services
{
    using global::FirstFloor.XamlSpy.Networking;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Globalization;
    using global::System.Threading.Tasks;

    public class P2PClientService : RpcService
    {
        /// <summary>
        /// Holds pending initiators keyed by remote client id; an entry stays from the start of
        /// Connect until a completion or a failure removes it.
        /// </summary>
        Dictionary<Guid, P2PConnection> initiators = new Dictionary<Guid, P2PConnection>();
        object initiatorsLock = new object();
        IRpcServiceProvider host;
        ClientContext clientApplication;

        internal P2PClientService(IRpcServiceProvider host, ClientContext clientApplication) :
            base("ClientService")
        {
            this.host = host;
            this.clientApplication = clientApplication;
        }

        public event EventHandler<ConnectCompletedEventArgs> ConnectCompleted;
        void OnConnectCompleted(ConnectCompletedEventArgs e)
        {
            if (this.ConnectCompleted != null)
            {
                this.ConnectCompleted(this, e);
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it. A successful connection is reported
        /// only when OnConnectCompleted runs later.
        /// </summary>
        public async void Connect(Guid clientId)
        {
            if (!this.clientApplication.IsRunning)
            {
                throw new InvalidOperationException(ErrorMessages.ClientServiceNotRunning);
            }

            // create initiator
            var initiator = new P2PConnection(this.host);

            // add it to the collection before connecting so remote client can
            // check back for connection details via the server
            lock (this.initiatorsLock)
            {
                // Indexer assignment replaces any pending initiator for the same client, so the
                // most recent Connect takes over.
                this.initiators[clientId] = initiator;
            }

            try
            {
                // connect to remote device
                await initiator.ConnectAsync(this.clientApplication.CurrentAppHost);

                // initiate the exchange for Client details
                initiator.ClearAppDetails();
                await initiator.InvokeAsync<object>("ClientService", "Connect", this.clientApplication.Details);
            }
            catch (Exception ex)
            {
                // On failure the initiator leaves the dictionary, unless a later Connect replaced it.
                lock (this.initiatorsLock)
                {
                    if (this.initiators.ContainsKey(clientId) && this.initiators[clientId] == initiator)
                    {
                        this.initiators.Remove(clientId);
                    }
                }
                // These event args carry no ClientInfo, only the failed initiator and the caught
                // exception.
                this.OnConnectCompleted(new ConnectCompletedEventArgs(null, initiator, ex));
            }
        }

        public void OnConnectCompleted(ClientInfo client, string error)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }

            Exception exception = null;
            // Any non-null error string, even an empty one, becomes an RpcException with no
            // transferred trace; null means success.
            if (error != null)
            {
                exception = new RpcException(error);
            }

            // find the initiator
            P2PConnection initiator;
            lock (this.initiatorsLock)
            {
                // An unknown client id throws instead of raising the event, so a duplicate or late
                // completion for the same client fails here.
                if (!this.initiators.TryGetValue(client.ClientId, out initiator))
                {
                    // eh? if the server was able to contact us then we should have an enpoint?
                    throw new RpcException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.ClientIsNotBeingInitiatedErrorMessageFormat, client.ClientId));
                }
                this.initiators.Remove(client.ClientId);
            }

            // The event is raised outside the lock, so handlers run without holding
            // initiatorsLock.
            this.OnConnectCompleted(new ConnectCompletedEventArgs(client, initiator, exception));
        }
    }
}
