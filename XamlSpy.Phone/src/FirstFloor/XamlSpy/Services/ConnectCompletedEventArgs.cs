namespace FirstFloor.XamlSpy.Services {
    using System;
    
    
    /// <summary>
    /// Provides information regarding a connection event.
    /// </summary>
    public class ConnectCompletedEventArgs : System.EventArgs {
        
        /// <summary>
        /// All three values are fixed at construction, so handlers see one consistent snapshot of
        /// the outcome.
        /// </summary>
        private ClientInfo clientInfo;
        
        private P2PConnection connection;
        
        private System.Exception error;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="clientInfo">The client info.</param>
        /// <param name="connection">The connection.</param>
        /// <param name="error">The error.</param>
        internal ConnectCompletedEventArgs(ClientInfo clientInfo, P2PConnection connection, System.Exception error) {
            // Both a connection and an error may be present together; callers should check Error
            // before using the connection.
            this.SetClientInfo(clientInfo);
            this.SetConnection(connection);
            this.SetError(error);
        }
        
        /// <summary>
        /// Gets the client info.
        /// </summary>
        /// <value>The client info.</value>
        public ClientInfo ClientInfo {
            get {
                return this.clientInfo;
            }
        }
        
        private void SetClientInfo(ClientInfo value) {
            this.clientInfo = value;
        }
        
        /// <summary>
        /// Kept internal so that event subscribers outside the assembly get the client info and
        /// error but not the raw connection object.
        /// </summary>
        internal P2PConnection GetConnection() {
            return this.connection;
        }
        
        private void SetConnection(P2PConnection value) {
            this.connection = value;
        }
        
        /// <summary>
        /// Gets an optional exception object.
        /// </summary>
        /// <value>The error.</value>
        public System.Exception Error {
            // Null means the connect finished without an error being reported.
            get {
                return this.error;
            }
        }
        
        private void SetError(System.Exception value) {
            this.error = value;
        }
    }
}
