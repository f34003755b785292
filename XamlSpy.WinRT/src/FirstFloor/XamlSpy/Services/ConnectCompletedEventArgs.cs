/*
 * Event data for a finished connect attempt: the client info, the connection that was used, and an
 * error that is null when nothing failed.
 */
namespace FirstFloor.XamlSpy.Services
{
    using global::System;

    public class ConnectCompletedEventArgs : EventArgs
    {
        ClientInfo clientInfo;
        P2PConnection connection;
        Exception error;

        internal ConnectCompletedEventArgs(ClientInfo clientInfo, P2PConnection connection, Exception error)
        {
            this.ClientInfo = clientInfo;
            this.connection = connection;
            this.Error = error;
        }

        public ClientInfo ClientInfo
        {
            get { return clientInfo; }
            private set { clientInfo = value; }
        }

        /// <summary>
        /// The connection is exposed only inside the assembly, through a method rather than a
        /// property.
        /// </summary>
        internal P2PConnection GetConnection()
        {
            return this.connection;
        }

        public Exception Error
        {
            get { return this.error; }
            private set { this.error = value; }
        }
    }
}
