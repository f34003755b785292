/*
 * The desktop tool's end for the tests: a listener on 127.0.0.1 whose ClientService registers
 * clients (checking the password) and pairs P2P links, and which records the events that clients
 * send to its StorageService.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Networking;
using FirstFloor.XamlSpy.Services;

internal sealed class FakeDesktop : IDisposable {
    public readonly ServiceHost Host = new ServiceHost();
    public readonly P2PListener Listener;
    public readonly ConcurrentQueue<P2PConnection> Accepted = new ConcurrentQueue<P2PConnection>();
    public readonly ConcurrentQueue<object[]> Events = new ConcurrentQueue<object[]>();
    public readonly ClientInfo Explorer = new ClientInfo { ClientId = Guid.NewGuid(), ClientType = ClientType.Explorer };

    public FakeDesktop(string password) {
        Host.Register(new DesktopClientService(this, password));
        Host.Register(new Recorder("StorageService", Events));
        Listener = new P2PListener(Host);
        Listener.Accepted += (sender, e) => Accepted.Enqueue(e.Connection);
        Listener.Start(IPAddress.Loopback, 0);
    }

    public P2PConnection Find(string remoteEndPoint) {
        return Accepted.First(c => c.RemoteEndPoint == remoteEndPoint);
    }

    public void Dispose() {
        Listener.Stop();
        foreach (var connection in Accepted) {
            connection.Close();
        }
    }

    /// <summary>
    /// Polls until the condition holds, for at most five seconds.
    /// </summary>
    public static bool WaitFor(Func<bool> condition) {
        for (int i = 0; i < 500 && !condition(); i++) {
            Thread.Sleep(10);
        }
        return condition();
    }
}

public sealed class DesktopClientService : RpcService {
    private readonly FakeDesktop desktop;
    private readonly string password;

    internal DesktopClientService(FakeDesktop desktop, string password) : base("ClientService") {
        this.desktop = desktop;
        this.password = password;
    }

    public ClientInfo Registered { get; private set; }

    public ClientRegistrationInfo Register(ClientInfo info, string password) {
        if (password != this.password) {
            throw new UnauthorizedAccessException("Wrong password.");
        }
        Registered = info;
        return new ClientRegistrationInfo { SelectionSettings = new SelectionSettings { Color = 0x11223344 } };
    }

    /// <summary>
    /// Pairs the calling link with the explorer at once: the client hears of it through its P2P
    /// service's OnConnectCompleted.
    /// </summary>
    public void Connect(ClientInfo app, RpcContext context) {
        _ = desktop.Find(context.RemoteEndPoint).InvokeAsync<object>(StringTable.Get(342502705), "OnConnectCompleted", desktop.Explorer, null);
    }
}

public sealed class Recorder : RpcService {
    private readonly ConcurrentQueue<object[]> events;

    internal Recorder(string name, ConcurrentQueue<object[]> events) : base(name) {
        this.events = events;
    }

    public void StorageCreated(Guid clientId, int store, string path) {
        events.Enqueue(new object[] { "StorageCreated", clientId, store, path });
    }

    public void StorageChanged(Guid clientId, int store, string path) {
        events.Enqueue(new object[] { "StorageChanged", clientId, store, path });
    }

    public void StorageDeleted(Guid clientId, int store, string path) {
        events.Enqueue(new object[] { "StorageDeleted", clientId, store, path });
    }
}
