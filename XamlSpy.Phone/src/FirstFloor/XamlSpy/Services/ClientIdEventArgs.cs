namespace FirstFloor.XamlSpy.Services {
    using System;
    
    
    /// <summary>
    /// Provides information regarding a P2P client.
    /// </summary>
    public class ClientIdEventArgs : System.EventArgs {
        
        /// <summary>
        /// Fixed at construction; Guid.Empty is stored as is and not rejected.
        /// </summary>
        private System.Guid clientId;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ClientIdEventArgs"/> class.
        /// </summary>
        /// <param name="clientId">The client id.</param>
        public ClientIdEventArgs(System.Guid clientId) {
            // No validation is done here, so derived classes inherit whatever id the caller
            // supplies.
            this.SetClientId(clientId);
        }
        
        /// <summary>
        /// Gets the client id.
        /// </summary>
        /// <value>The client id.</value>
        public System.Guid ClientId {
            get {
                return this.clientId;
            }
        }
        
        private void SetClientId(System.Guid value) {
            this.clientId = value;
        }
    }
}
