/*
 * Tests the wire layer against a real ServiceManager on loopback. Test parallelization is turned
 * off for the whole assembly because the tests share the RegistrationService singleton and start
 * services in the same process. Desktop starts the service on a system-chosen port, finds free
 * ports, and polls conditions. The tests cover length-prefixed message framing, password checks
 * and app add and remove events, and the policy server together with restarting on a new port.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Configuration;
using FirstFloor.XamlSpy.Networking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the real desktop service on 127.0.0.1, on a port the system picks.
/// </summary>
internal static class Desktop {
    /// <summary>
    /// Overwrites the address, port and password even on a config passed in. Port 0 lets the system
    /// choose, and desktop.Port reports the port actually bound. The error callback rethrows, so a
    /// failed start fails the test.
    /// </summary>
    public static ServiceManager Start(string password, Config config = null) {
        config = config ?? new Config();
        config.Service.Address = "127.0.0.1";
        config.Service.Port = 0;
        config.Service.Password = password;
        var desktop = new ServiceManager(config);
        desktop.Start(ex => { throw ex; });
        return desktop;
    }

    /// <summary>
    /// Binds port 0 on loopback, reads the port the system assigned and releases it for the caller
    /// to use.
    /// </summary>
    public static int FreePort() {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Polls until the condition holds, for at most five seconds.
    /// </summary>
    public static bool WaitFor(Func<bool> condition) {
        // 500 polls of 10 ms each come to about five seconds. The condition is evaluated once more
        // at the return, so it is the final check that decides the result.
        for (int i = 0; i < 500 && !condition(); i++) {
            Thread.Sleep(10);
        }
        return condition();
    }
}

public class TransportTests {
    [Fact]
    public void FramedMessagesSurviveArbitraryChunking() {
        var serializer = new ObjectSerializer();
        var request = new RpcRequest { RequestId = 7, ServiceName = "StorageService", MethodName = "DeleteFoldersAndFiles", Args = new object[] { 0, new[] { "a", "b/c" } } };
        byte[] first = serializer.Serialize(request);
        // Each serialized message starts with a 4-byte length that counts the bytes after it.
        Assert.Equal(first.Length - 4, BitConverter.ToInt32(first, 0));
        byte[] frame = first.Concat(serializer.Serialize(new RpcResponse { RequestId = 7, Result = new[] { Guid.Empty } })).ToArray();

        var received = new System.Collections.Generic.List<object>();
        var state = new ChunkState();
        // Groups the bytes by index/3 into 3-byte chunks, so length prefixes and message bodies
        // are split across calls. ChunkState holds the partial message between calls, and the
        // callback runs once per completed message.
        foreach (var chunk in frame.Select((b, i) => new { b, i }).GroupBy(x => x.i / 3, x => x.b)) {
            serializer.ReadChunks(chunk.ToArray(), state, (o, length) => received.Add(o));
        }

        var back = Assert.IsType<RpcRequest>(received[0]);
        Assert.Equal("DeleteFoldersAndFiles", back.MethodName);
        Assert.Equal(new[] { "a", "b/c" }, back.Args[1]);
        Assert.Equal(new[] { Guid.Empty }, Assert.IsType<RpcResponse>(received[1]).Result);
    }

    [Fact]
    public void TheDesktopChecksThePasswordAndTheExplorerSeesTheAppComeAndGo() {
        var config = new Config();
        // The highlight text "#11223344" comes back to the registering app as the selection colour
        // 0x11223344.
        config.Highlight.ColorText = "#11223344";
        var desktop = Desktop.Start("secret", config);
        var explorer = new ExplorerClient();
        var added = new ConcurrentQueue<Guid>();
        var removed = new ConcurrentQueue<Guid>();
        explorer.AppAdded += (sender, e) => added.Enqueue(e.App.ClientId);
        explorer.AppRemoved += (sender, e) => removed.Enqueue(e.App.ClientId);
        explorer.ConnectAsync("127.0.0.1", desktop.Port, "secret").Wait();

        var settings = new ClientSettings();
        var error = Assert.Throws<AggregateException>(() => settings.RegisterAsync("127.0.0.1", desktop.Port, "wrong").Wait());
        Assert.Contains("Wrong password", error.InnerException.Message);
        // A refused registration leaves no open session and no app listed for the explorer.
        Assert.True(Desktop.WaitFor(() => !settings.IsSessionOpen()));
        Assert.Empty(explorer.GetAppsAsync().Result);

        var info = settings.RegisterAsync("127.0.0.1", desktop.Port, "secret").Result;
        Assert.Equal(0x11223344, info.SelectionSettings.Color);
        Assert.Equal(SelectionBorderThickness.Thin, info.SelectionSettings.BorderThickness);
        Assert.True(Desktop.WaitFor(() => added.Contains(settings.GetClientId())));
        Assert.Equal(Platform.WindowsPhone, explorer.GetAppsAsync().Result.Single().Platform);

        // A link that never registered gets the refusal, even claiming the app's own id.
        var stranger = new P2PConnection(new ServiceHost());
        stranger.ConnectAsync("127.0.0.1:" + desktop.Port).Wait();
        Assert.Contains("Wrong password", Assert.Throws<AggregateException>(() => stranger.InvokeAsync<ClientInfo[]>("ClientService", "GetClients").Wait()).InnerException.Message);
        Assert.Contains("Wrong password", Assert.Throws<AggregateException>(() => stranger.InvokeAsync<ClientInfo>("ClientService", "Pair", settings.GetClientInfo(), settings.GetClientId()).Wait()).InnerException.Message);

        settings.DisconnectAll();
        Assert.True(Desktop.WaitFor(() => removed.Contains(settings.GetClientId())));
        Assert.Empty(explorer.GetAppsAsync().Result);
        desktop.Stop(ex => { throw ex; });
        // Stopping the service drops the explorer's connection.
        Assert.True(Desktop.WaitFor(() => !explorer.IsConnected));
    }

    [Fact]
    public void TheDesktopAnswersThePolicyRequestAndRestartsOnANewPort() {
        var config = new Config();
        config.Service.EnablePolicyServer = true;
        // The policy port must be known before Start, so a free one is chosen up front.
        var desktop = new ServiceManager(config) { PolicyPort = Desktop.FreePort() };
        config.Service.Address = "127.0.0.1";
        config.Service.Port = 0;
        desktop.Start(ex => { throw ex; });
        using (var policy = new TcpClient("127.0.0.1", desktop.PolicyPort)) {
            var request = Encoding.UTF8.GetBytes("<policy-file-request/>");
            policy.GetStream().Write(request, 0, request.Length);
            string answer = new StreamReader(policy.GetStream()).ReadToEnd();
            // The policy answer names the service's current port as a TCP socket resource.
            Assert.Contains("<socket-resource port=\"" + desktop.Port + "\" protocol=\"tcp\" />", answer);
        }

        int first = desktop.Port;
        desktop.Stop(ex => { throw ex; });
        config.Service.Port = Desktop.FreePort();
        Exception failure = null;
        // With a non-throwing callback, a start failure would show up in failure instead of as an
        // exception.
        desktop.Start(ex => failure = ex);
        Assert.Null(failure);
        Assert.Equal(config.Service.Port, desktop.Port);
        var settings = new ClientSettings();
        // This config never sets a password, and registering with an empty one succeeds.
        settings.RegisterAsync("127.0.0.1", desktop.Port, string.Empty).Wait();
        // Nothing listens on the first port any more, so registering there fails.
        Assert.Throws<AggregateException>(() => new ClientSettings().RegisterAsync("127.0.0.1", first, string.Empty).Wait());

        new ServiceManager(config).Start(ex => failure = ex);
        // A second service on the same port cannot bind, and the bind error is reported through
        // the callback as a SocketException.
        Assert.IsType<SocketException>(failure);
        settings.DisconnectAll();
        desktop.Stop(ex => { throw ex; });
    }
}
