/*
 * A peer client, such as an explorer, that is linked to this app by a P2P connection of its own;
 * calls to the peer's services go over that connection.
 */
using System;
using System.Threading.Tasks;
using FirstFloor.XamlSpy;

internal sealed class ConnectedClient {
    private readonly ClientInfo info;
    private readonly P2PConnection connection;

    public ConnectedClient(ClientInfo info, P2PConnection connection) {
        this.info = info;
        this.connection = connection;
    }

    public ClientInfo GetInfo() {
        return info;
    }

    public ClientType ClientType {
        get { return info.ClientType; }
    }

    public Guid ClientId {
        get { return info.ClientId; }
    }

    public P2PConnection GetConnection() {
        return connection;
    }

    public Task<T> InvokeAsync<T>(string target, string method, object[] arguments) {
        return connection.InvokeAsync<T>(target, method, arguments);
    }
}

/// <summary>
/// Names the peer client that connected or went away.
/// </summary>
internal sealed class ClientEventArgs : EventArgs {
    private readonly ConnectedClient client;

    public ClientEventArgs(ConnectedClient client) {
        this.client = client;
    }

    public ConnectedClient GetClient() {
        return client;
    }
}
