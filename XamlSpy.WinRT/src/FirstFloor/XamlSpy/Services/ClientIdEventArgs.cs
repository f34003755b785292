/*
 * Event data that holds only a client Guid, fixed at construction; it is the base for event data
 * tied to one client.
 */
namespace FirstFloor.XamlSpy.Services
{
    using global::System;

    public class ClientIdEventArgs:EventArgs
    {
        Guid clientId;

        public ClientIdEventArgs(Guid clientId)
        {
            this.ClientId = clientId;
        }

        public Guid ClientId
        {
            get { return clientId; }
            private set { clientId = value; }
        }
    }
}
