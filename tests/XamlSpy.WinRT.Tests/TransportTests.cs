/*
 * These tests run the client's networking over loopback. In the first, a desktop ServiceManager
 * listens on a port the system assigns; an ExplorerClient connects and a ClientContext registers
 * with the same password. The explorer pairs with the app and calls its services, and the app
 * pushes an event back before unregistering. In the second, a ServiceHost, a P2PListener and a
 * P2PConnection are used directly, without the desktop. The third sends every exported data
 * contract through ObjectSerializer and checks what comes back.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Configuration;
using FirstFloor.XamlSpy.Networking;
using FirstFloor.XamlSpy.Services;
using Xunit;

// On Linux the WinRT runtime's module can't start (there is no COM): its constructor throws when a
// client service first touches a WinRT type, and the half-made object's finalizer then crashes the
// test host at the next garbage collection. An inert instance that is never finalized stands in.
internal static class WinRTModuleGuard
{
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Install()
    {
        // GetUninitializedObject makes an instance without running the constructor that fails
        // here. SuppressFinalize stops its finalizer from ever running. Storing it in the static
        // _instance field means later code finds an instance already set.
        var type = typeof(WinRT.IObjectReference).Assembly.GetType("WinRT.WinRTModule");
        var inert = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        GC.SuppressFinalize(inert);
        type.GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, inert);
    }
}

// A service for the peer that the transport test serves.
internal sealed class CountService : RpcService
{
    public CountService() : base("Count") { }

    /// <summary>
    /// Task.Yield makes the result complete later, so the host must await the returned Task. The
    /// result encodes both arguments: two items and option 3 give 2 * 10 + 3 = 23.
    /// </summary>
    public async Task<int> Count(string[] items, PathCollisionOption option)
    {
        await Task.Yield();
        return items.Length * 10 + (int)option;
    }
}

public class TransportTests
{
    /// <summary>
    /// Every awaited call is bounded by ten seconds, so a hung connection fails the test instead of
    /// stalling the run.
    /// </summary>
    static Task<T> Within<T>(Task<T> task) => task.WaitAsync(TimeSpan.FromSeconds(10));

    [Fact]
    public async Task AppRegistersAndTheExplorerPairedWithItCallsItAndHearsItsSelection()
    {
        var config = new Config();
        config.Service.Address = "127.0.0.1";
        // Port 0 lets the system choose a free port, which is then read back from desktop.Port.
        config.Service.Port = 0;
        config.Service.Password = "secret";
        var desktop = new ServiceManager(config);
        // The error handler rethrows, so a failure inside the service surfaces rather than being
        // swallowed.
        desktop.Start(ex => throw ex);
        var explorer = new ExplorerClient();
        var removed = new TaskCompletionSource<Guid>();
        explorer.AppRemoved += (sender, e) => removed.TrySetResult(e.App.ClientId);
        await Within(explorer.ConnectAsync("127.0.0.1", desktop.Port, "secret"));
        var app = new ClientContext();

        var registration = await Within(app.RegisterAsync("127.0.0.1", desktop.Port, "secret"));
        // The cast is unchecked because 0xFFFF0000 is above int.MaxValue; as an int it is -65536.
        Assert.Equal(unchecked((int)0xFFFF0000), registration.SelectionSettings.Color);
        Assert.True(app.IsRunning);
        var listed = Assert.Single(await Within(explorer.GetAppsAsync()));
        Assert.Equal((app.GetClientId(), ClientType.Application, Platform.WinRt), (listed.ClientId, listed.ClientType, listed.Platform));

        var peer = await Within(explorer.PairAsync(app.GetClientId()));
        var selection = new TaskCompletionSource<AppEventArgs>();
        peer.EventReceived += (sender, e) => selection.TrySetResult(e);
        // A method the service does not expose fails with RpcException, and the message names the
        // method.
        Assert.Empty(await Within(peer.InvokeAsync<SensorReadingInfo[]>("SensorService", "GetCurrentReadings")));
        var error = await Assert.ThrowsAsync<RpcException>(() => Within(peer.InvokeAsync<object>("SensorService", "Calibrate")));
        Assert.Contains("Calibrate", error.Message);

        var path = new[] { explorer.Info.ClientId, Guid.Empty };
        // The returned array holds only the explorer's id, and Guid.Empty is not in it. The same
        // call arrives at the paired peer as an event.
        Assert.Equal(new[] { explorer.Info.ClientId }, app.InvokeClient(ClientType.Explorer, "1248513951", "1248514017", new object[] { app.GetClientId(), path }));
        var pushed = await Within(selection.Task);
        Assert.Equal(("1248513951", "1248514017", app.GetClientId()), (pushed.ServiceName, pushed.MethodName, (Guid)pushed.Args[0]));
        Assert.Equal(path, pushed.Args[1]);
        // Sending to an id that is not connected returns an empty array.
        Assert.Empty(app.SendTo(new[] { Guid.NewGuid() }, "1248513951", "1248514017", app.GetClientId(), new Guid[0]));

        // A completion that no Connect started is refused.
        var p2p = (P2PClientService)app.GetServices().GetService("ClientService");
        Assert.Throws<RpcException>(() => p2p.OnConnectCompleted(new ClientInfo { ClientId = Guid.NewGuid() }, null));

        // Unregistering stops the app and makes the desktop report its removal to the explorer
        // through AppRemoved.
        app.Unregister();
        Assert.False(app.IsRunning);
        Assert.Equal(app.GetClientId(), await Within(removed.Task));
        desktop.Stop(ex => throw ex);
    }

    [Fact]
    public async Task ArgumentsAreConvertedAndTaskResultsAwaited()
    {
        var host = new ServiceHost();
        host.Register(new CountService());
        var listener = new P2PListener(host);
        listener.Start(IPAddress.Loopback, 0);
        var client = new P2PConnection(new ServiceHost());
        await client.ConnectAsync("127.0.0.1:" + listener.Port);
        // The int 3 is converted to the PathCollisionOption parameter, and the Task result is
        // awaited before it is sent back, so the result is 23.
        Assert.Equal(23, await Within(client.InvokeAsync<int>("Count", "Count", new[] { "a", "b" }, 3)));
        await Assert.ThrowsAsync<RpcException>(() => Within(client.InvokeAsync<object>("Nowhere", "Count")));
        client.Close();
        listener.Stop();
        // After Close, a call fails with TcpException. An address with no ":port" part is rejected
        // with ArgumentException.
        await Assert.ThrowsAsync<TcpException>(() => client.InvokeAsync<object>("Count", "Count", new string[0], 0));
        await Assert.ThrowsAsync<ArgumentException>(() => new P2PConnection(new ServiceHost()).ConnectAsync("no-port"));
    }

    [Fact]
    public void EveryContractOfTheClientCrossesTheWire()
    {
        var serializer = new ObjectSerializer();
        // A type is tested only if it is exported, marked DataContract, not abstract, and has a
        // public parameterless constructor.
        var contracts = typeof(ClientInfo).Assembly.GetExportedTypes()
            .Where(t => t.IsDefined(typeof(System.Runtime.Serialization.DataContractAttribute), false) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
            .ToList();
        Assert.Contains(typeof(FileSystemEntry), contracts);
        foreach (var type in contracts) {
            object copy = null;
            // Each contract travels as a one-element array in RpcResponse.Result. ReadChunks hands
            // the decoded message to the callback, which keeps its result.
            var items = Array.CreateInstance(type, 1);
            items.SetValue(Activator.CreateInstance(type), 0);
            serializer.ReadChunks(serializer.Serialize(new RpcResponse { Result = items }), new ChunkState(), (message, length) => copy = ((RpcResponse)message).Result);
            // The copy must come back as exactly the contract's array type, not as object[] or
            // another type.
            Assert.Equal(type.MakeArrayType(), copy.GetType());
        }
    }
}
