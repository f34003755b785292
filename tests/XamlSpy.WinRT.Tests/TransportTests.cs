using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Networking;
using FirstFloor.XamlSpy.Services;
using Xunit;

// The desktop tool's side of the protocol, as a test peer on 127.0.0.1.
internal sealed class DesktopPeer : IDisposable
{
    public readonly ServiceHost Host = new ServiceHost();
    public readonly P2PListener Listener;
    public readonly ConcurrentDictionary<string, P2PConnection> Links = new ConcurrentDictionary<string, P2PConnection>();
    public readonly DesktopClientService Clients = new DesktopClientService();
    public readonly ExplorerService Explorer = new ExplorerService();

    public DesktopPeer()
    {
        Clients.Peer = this;
        Host.Register(Clients);
        Host.Register(Explorer);
        Listener = new P2PListener(Host);
        Listener.Accepted += (s, e) => Links[e.Connection.RemoteEndPoint] = e.Connection;
        Listener.Start(IPAddress.Loopback, 0);
    }

    public void Dispose() => Listener.Stop();
}

internal sealed class DesktopClientService : RpcService
{
    public DesktopPeer Peer;
    public readonly TaskCompletionSource<(ClientInfo Info, string Password, RpcContext Context)> Registered = new TaskCompletionSource<(ClientInfo, string, RpcContext)>();
    public ClientInfo ExplorerInfo = new ClientInfo { ClientId = Guid.NewGuid(), ClientType = ClientType.Explorer };

    public DesktopClientService() : base("ClientService") { }

    public ClientRegistrationInfo Register(ClientInfo info, string password, RpcContext context)
    {
        Registered.TrySetResult((info, password, context));
        return new ClientRegistrationInfo { SelectionSettings = new SelectionSettings { Color = 0x7F00FF00, ShowTooltip = true } };
    }

    // An app opens a peer link for the explorer: the desktop answers on that link.
    public void Connect(ClientInfo app, RpcContext context)
    {
        Task.Run(async () => {
            P2PConnection link;
            while (!Peer.Links.TryGetValue(context.RemoteEndPoint, out link)) {
                await Task.Delay(10);
            }
            await link.InvokeAsync<object>("ClientService", "OnConnectCompleted", ExplorerInfo, null);
        });
    }
}

internal sealed class ExplorerService : RpcService
{
    public readonly TaskCompletionSource<(Guid Client, Guid[] Path)> Selection = new TaskCompletionSource<(Guid, Guid[])>();

    public ExplorerService() : base("Explorer") { }

    public void SelectionChanged(Guid client, Guid[] path) => Selection.TrySetResult((client, path));

    public async Task<int> Count(string[] items, PathCollisionOption option)
    {
        await Task.Yield();
        return items.Length * 10 + (int)option;
    }
}

public class TransportTests
{
    static Task<T> Within<T>(Task<T> task) => task.WaitAsync(TimeSpan.FromSeconds(10));

    [Fact]
    public async Task AppRegistersAndTheDesktopCallsItsServices()
    {
        using var desktop = new DesktopPeer();
        var app = new ClientContext();

        var registration = await Within(app.RegisterAsync("127.0.0.1", desktop.Listener.Port, "secret"));
        Assert.Equal(0x7F00FF00, registration.SelectionSettings.Color);
        Assert.True(app.IsRunning);
        var (info, password, context) = await Within(desktop.Clients.Registered.Task);
        Assert.Equal((app.GetClientId(), ClientType.Application, Platform.WinRt, "secret"), (info.ClientId, info.ClientType, info.Platform, password));
        Assert.False(context.IsRemoteDevice);

        var link = desktop.Links[context.RemoteEndPoint];
        await Within(link.InvokeAsync<object>("SensorService", "RegisterListener", Guid.NewGuid()));
        Assert.Empty(await Within(link.InvokeAsync<SensorReadingInfo[]>("SensorService", "GetCurrentReadings")));
        var error = await Assert.ThrowsAsync<RpcException>(() => Within(link.InvokeAsync<object>("SensorService", "Calibrate")));
        Assert.Contains("Calibrate", error.Message);

        app.Unregister();
        Assert.False(app.IsRunning);
    }

    [Fact]
    public async Task ExplorerPeerLinkCarriesTheAppsCalls()
    {
        using var desktop = new DesktopPeer();
        var app = new ClientContext();
        await Within(app.RegisterAsync("127.0.0.1", desktop.Listener.Port, null));
        var link = desktop.Links.Values.Single();
        var explorerId = desktop.Clients.ExplorerInfo.ClientId;

        await Within(link.InvokeAsync<object>("ClientService", "Connect", explorerId));
        Guid[] reached = new Guid[0];
        for (int i = 0; i < 100 && reached.Length == 0; i++) {
            await Task.Delay(50);
            reached = app.InvokeClient(ClientType.Explorer, "Explorer", "SelectionChanged", new object[] { app.GetClientId(), new[] { explorerId, Guid.Empty } });
        }
        Assert.Equal(new[] { explorerId }, reached);
        var selection = await Within(desktop.Explorer.Selection.Task);
        Assert.Equal(app.GetClientId(), selection.Client);
        Assert.Equal(new[] { explorerId, Guid.Empty }, selection.Path);
        Assert.Empty(app.SendTo(new[] { Guid.NewGuid() }, "Explorer", "SelectionChanged", app.GetClientId(), new Guid[0]));

        // A completion that no Connect started is refused.
        var stray = new ClientInfo { ClientId = Guid.NewGuid() };
        await Assert.ThrowsAsync<RpcException>(() => Within(link.InvokeAsync<object>("ClientService", "OnConnectCompleted", stray, null)));
    }

    [Fact]
    public async Task ArgumentsAreConvertedAndTaskResultsAwaited()
    {
        using var desktop = new DesktopPeer();
        var client = new P2PConnection(new ServiceHost());
        await client.ConnectAsync("127.0.0.1:" + desktop.Listener.Port);
        Assert.Equal(23, await Within(client.InvokeAsync<int>("Explorer", "Count", new[] { "a", "b" }, 3)));
        await Assert.ThrowsAsync<RpcException>(() => Within(client.InvokeAsync<object>("Nowhere", "Count")));
        client.Close();
        await Assert.ThrowsAsync<TcpException>(() => client.InvokeAsync<object>("Explorer", "Count", new string[0], 0));
        await Assert.ThrowsAsync<ArgumentException>(() => new P2PConnection(new ServiceHost()).ConnectAsync("no-port"));
    }

    [Fact]
    public void FramesSurviveAnySplit()
    {
        var serializer = new ObjectSerializer();
        var request = new RpcRequest { RequestId = 7, ServiceName = "storage", MethodName = "DeleteFoldersAndFiles", Args = new object[] { 2, new[] { "a.txt", "b\\c.txt" } } };
        var bytes = serializer.Serialize(request).Concat(serializer.Serialize(new RpcResponse { RequestId = 7, Result = new ObjectInfo[0] })).ToArray();
        Assert.Equal(BitConverter.ToInt32(bytes, 0) + 4, serializer.Serialize(request).Length);

        var received = new System.Collections.Generic.List<object>();
        var state = new ChunkState();
        foreach (var chunk in bytes.Chunk(3)) {
            serializer.ReadChunks(chunk, state, (message, length) => received.Add(message));
        }
        var copy = Assert.IsType<RpcRequest>(received[0]);
        Assert.Equal(new[] { "a.txt", "b\\c.txt" }, copy.Args[1]);
        Assert.IsType<ObjectInfo[]>(Assert.IsType<RpcResponse>(received[1]).Result);
    }

    [Fact]
    public void EveryContractOfTheClientCrossesTheWire()
    {
        var serializer = new ObjectSerializer();
        var contracts = typeof(ClientInfo).Assembly.GetExportedTypes()
            .Where(t => t.IsDefined(typeof(System.Runtime.Serialization.DataContractAttribute), false) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
            .ToList();
        Assert.Contains(typeof(FileSystemEntry), contracts);
        foreach (var type in contracts) {
            object copy = null;
            var items = Array.CreateInstance(type, 1);
            items.SetValue(Activator.CreateInstance(type), 0);
            serializer.ReadChunks(serializer.Serialize(new RpcResponse { Result = items }), new ChunkState(), (message, length) => copy = ((RpcResponse)message).Result);
            Assert.Equal(type.MakeArrayType(), copy.GetType());
        }
    }
}
