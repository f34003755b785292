/*
 * Runs the two-hop path. The app side (the double's ClientSettings) registers with a real desktop
 * service, and an ExplorerClient pairs with it by client id. The explorer's RPC calls to the app's
 * StorageService travel through the desktop, and the storage events the app raises come back as
 * EventReceived.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Networking;
using FirstFloor.XamlSpy.Services;
using Xunit;

public class PeerTests {
    [Fact]
    public void ExplorerPairedWithTheAppCallsItsServicesAndGetsItsStorageEvents() {
        var desktop = Desktop.Start("pw");
        var settings = RegistrationService.GetInstance().GetRegistrar();
        var p2p = (P2PClientService)settings.GetServiceHost().GetService(StringTable.Get(342502705));
        // Connecting the client's P2P service before registering throws InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => p2p.Connect(Guid.NewGuid()));
        settings.RegisterAsync("127.0.0.1", desktop.Port, "pw").Wait();
        var explorer = new ExplorerClient();
        explorer.ConnectAsync("127.0.0.1", desktop.Port, "pw").Wait();

        // The app's events are collected only from pairing onward.
        var app = explorer.PairAsync(settings.GetClientId()).Result;
        var events = new ConcurrentQueue<AppEventArgs>();
        app.EventReceived += (sender, e) => events.Enqueue(e);
        Assert.Equal(settings.GetClientId(), app.App.ClientId);
        // Pairing puts the explorer into the app's own client list.
        Assert.True(Desktop.WaitFor(() => settings.GetClients().Any(c => c.ClientId == explorer.Info.ClientId)));

        // The explorer's calls reach the app's storage service through the desktop, and the
        // storage events the app pushes come back.
        string path = "wire-" + Guid.NewGuid().ToString("N") + ".txt";
        // The arguments are store, path, bytes and collision option as an int; the call returns
        // the written path. ReadFilePage then takes store, path, page index 0 and page size 100.
        Assert.Equal(path, app.InvokeAsync<string>("StorageService", "WriteFilePage", StorageService.ApplicationStore, path, Encoding.UTF8.GetBytes("hello"), (int)PathCollisionOption.FailIfExists).Result);
        Assert.Equal("hello", Encoding.UTF8.GetString(app.InvokeAsync<FilePage>("StorageService", "ReadFilePage", 0, path, 0, 100).Result.Data));
        app.InvokeAsync<object>("StorageService", "DeleteFoldersAndFiles", 0, new[] { path }).Wait();
        var error = Assert.Throws<AggregateException>(() => app.InvokeAsync<FilePage>("StorageService", "ReadFilePage", 0, path, 0, 100).Wait());
        // An error on the app side reaches the caller as an RpcException, wrapped in an
        // AggregateException by Wait.
        Assert.IsType<RpcException>(error.InnerException);
        Assert.True(Desktop.WaitFor(() => events.Any(e => e.MethodName == "StorageDeleted")));
        // A StorageCreated event carries the app's client id first and the full path third, and
        // that path ends with the written file name.
        Assert.Contains(events, e => e.ServiceName == "StorageService" && e.MethodName == "StorageCreated" && ((string)e.Args[2]).EndsWith(path) && (Guid)e.Args[0] == settings.GetClientId());

        app.Close();
        // Closing the pairing removes the explorer from the app's client list.
        Assert.True(Desktop.WaitFor(() => !settings.GetClients().Any()));
        settings.DisconnectAll();
        desktop.Stop(ex => { throw ex; });
    }
}
