/*
 * The desktop tool's end of the inspection protocol: accepts the TCP links that clients open and
 * serves each through a P2PConnection over the tool's services.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using FirstFloor.XamlSpy.Services;

internal sealed class P2PListener
{
    private readonly IRpcServiceProvider services;
    private TcpListener listener;

    public P2PListener(IRpcServiceProvider services)
    {
        this.services = services;
    }

    /// <summary>
    /// Raised with each accepted link before it is served; a handler may refuse it.
    /// </summary>
    public event EventHandler<P2PConnectionEventArgs> Accepted;

    /// <summary>
    /// The port listened on; useful when started on port 0.
    /// </summary>
    public int Port
    {
        get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
    }

    public void Start(IPAddress address, int port)
    {
        listener = new TcpListener(address, port);
        listener.Start();
        Task.Run(AcceptLoop);
    }

    public void Stop()
    {
        listener.Stop();
    }

    private async Task AcceptLoop()
    {
        while (true) {
            TcpClient client;
            try {
                client = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
            }
            catch (Exception) {
                return;
            }
            var connection = new P2PConnection(services);
            var accepted = new P2PConnectionEventArgs(connection, client.Client.RemoteEndPoint.ToString());
            var handler = Accepted;
            if (handler != null) {
                handler(this, accepted);
            }
            if (accepted.Refuse) {
                client.Dispose();
                continue;
            }
            connection.Attach(client);
        }
    }
}

internal sealed class P2PConnectionEventArgs : EventArgs
{
    public P2PConnectionEventArgs(P2PConnection connection, string remoteEndPoint)
    {
        Connection = connection;
        RemoteEndPoint = remoteEndPoint;
    }

    public P2PConnection Connection { get; private set; }

    /// <summary>
    /// The peer's end point, as the link's RemoteEndPoint will give it.
    /// </summary>
    public string RemoteEndPoint { get; private set; }

    /// <summary>
    /// Set by a handler to close the link unserved.
    /// </summary>
    public bool Refuse { get; set; }
}
