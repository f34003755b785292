using System;
using System.Linq;
using System.Text;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Networking;
using FirstFloor.XamlSpy.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TransportTests {
    [Fact]
    public void FramedMessagesSurviveArbitraryChunking() {
        var serializer = new ObjectSerializer();
        var request = new RpcRequest { RequestId = 7, ServiceName = "StorageService", MethodName = "DeleteFoldersAndFiles", Args = new object[] { 0, new[] { "a", "b/c" } } };
        byte[] first = serializer.Serialize(request);
        Assert.Equal(first.Length - 4, BitConverter.ToInt32(first, 0));
        byte[] frame = first.Concat(serializer.Serialize(new RpcResponse { RequestId = 7, Result = new[] { Guid.Empty } })).ToArray();

        var received = new System.Collections.Generic.List<object>();
        var state = new ChunkState();
        foreach (var chunk in frame.Select((b, i) => new { b, i }).GroupBy(x => x.i / 3, x => x.b)) {
            serializer.ReadChunks(chunk.ToArray(), state, (o, length) => received.Add(o));
        }

        var back = Assert.IsType<RpcRequest>(received[0]);
        Assert.Equal("DeleteFoldersAndFiles", back.MethodName);
        Assert.Equal(new[] { "a", "b/c" }, back.Args[1]);
        Assert.Equal(new[] { Guid.Empty }, Assert.IsType<RpcResponse>(received[1]).Result);
    }

    [Fact]
    public void RegistersWithTheDesktopAndServesItsStorageCalls() {
        using (var desktop = new FakeDesktop("secret")) {
            var settings = new ClientSettings();
            var info = settings.RegisterAsync("127.0.0.1", desktop.Listener.Port, "secret").Result;

            Assert.Equal(0x11223344, info.SelectionSettings.Color);
            var registered = ((DesktopClientService)desktop.Host.GetService("ClientService")).Registered;
            Assert.Equal(settings.GetClientId(), registered.ClientId);
            Assert.Equal(Platform.WindowsPhone, registered.Platform);
            Assert.True(settings.IsSessionOpen());

            // The desktop calls the app's storage service back over the same link; the string[]
            // argument crosses the wire.
            var app = desktop.Accepted.Single();
            string path = "wire-" + Guid.NewGuid().ToString("N") + ".txt";
            Assert.Equal(path, app.InvokeAsync<string>("StorageService", "WriteFilePage", StorageService.ApplicationStore, path, Encoding.UTF8.GetBytes("hello"), (int)PathCollisionOption.FailIfExists).Result);
            var page = app.InvokeAsync<FilePage>("StorageService", "ReadFilePage", 0, path, 0, 100).Result;
            Assert.Equal("hello", Encoding.UTF8.GetString(page.Data));
            app.InvokeAsync<object>("StorageService", "DeleteFoldersAndFiles", 0, new[] { path }).Wait();
            var error = Assert.Throws<AggregateException>(() => app.InvokeAsync<FilePage>("StorageService", "ReadFilePage", 0, path, 0, 100).Wait());
            Assert.IsType<RpcException>(error.InnerException);

            settings.DisconnectAll();
            Assert.True(FakeDesktop.WaitFor(() => !app.IsConnected));
        }
    }

    /// <summary>
    /// Deactivation closes the session, which raises the loss that shows the reconnect notice; on
    /// activation the same session registers again and is open, so a reconnect is skipped.
    /// </summary>
    [Fact]
    public void ClosedSessionRaisesTheLossAndRegistersAgain() {
        using (var desktop = new FakeDesktop("secret")) {
            var settings = new ClientSettings();
            int losses = 0;
            settings.AddDisconnected((sender, e) => losses++);
            settings.RegisterAsync("127.0.0.1", desktop.Listener.Port, "secret").Wait();
            settings.DisconnectAll();
            Assert.True(FakeDesktop.WaitFor(() => losses == 1 && !settings.IsSessionOpen()));

            Assert.Equal(0x11223344, settings.RegisterAsync("127.0.0.1", desktop.Listener.Port, "secret").Result.SelectionSettings.Color);
            Assert.True(settings.IsSessionOpen());
        }
    }

    [Fact]
    public void RefusedRegistrationFailsAndClosesTheLink() {
        using (var desktop = new FakeDesktop("secret")) {
            var settings = new ClientSettings();
            var error = Assert.Throws<AggregateException>(() => settings.RegisterAsync("127.0.0.1", desktop.Listener.Port, "wrong").Wait());
            Assert.Contains("Wrong password", error.InnerException.Message);
            Assert.True(FakeDesktop.WaitFor(() => !settings.IsSessionOpen()));

            Assert.Throws<AggregateException>(() => settings.RegisterAsync(null, 4530, "secret").Wait());
        }
    }
}
