/*
 * The desktop's "ClientService", the service that every client calls on its link to the desktop:
 *   Register(ClientInfo, password) -> ClientRegistrationInfo   registers the calling link (apps and
 *       explorers); a wrong password fails the call. The app stays in the list while its link lives;
 *       explorers hear of each app that comes or goes through their "ExplorerService"
 *       ClientAdded(ClientInfo) / ClientRemoved(ClientInfo).
 *   GetClients() -> ClientInfo[]   the registered apps.
 *   Pair(ClientInfo explorer, Guid appId) -> ClientInfo   called by an explorer on a fresh link that
 *       registered, which pairs as the client it registered as: the desktop asks the app, on its
 *       registered link, to open a peer link (the app's P2P service Connect(explorerId)); the answer
 *       is the app's details once the two links are paired.
 *   Connect(ClientInfo app)   called by an app on the peer link it opened: pairs it with the waiting
 *       explorer link and reports through the app's P2P service OnConnectCompleted(explorer, error).
 * A link that did not register, and a Connect that no Pair asked for, get the refusal of a wrong
 * password.
 * Once paired, each request arriving on one of the two links is relayed to the other one and its
 * answer sent back; closing either link closes the other.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using FirstFloor.XamlSpy.Configuration;

namespace FirstFloor.XamlSpy.Networking
{
    internal sealed class ClientService : FirstFloor.XamlSpy.Services.RpcService
    {
        /// <summary>How long an explorer waits for the app to open its peer link.</summary>
        private static readonly TimeSpan PairTimeout = TimeSpan.FromSeconds(30);

        private readonly Config config;
        private readonly object syncRoot = new object();
        private readonly Dictionary<string, P2PConnection> links = new Dictionary<string, P2PConnection>();
        private readonly List<P2PConnection> registered = new List<P2PConnection>();
        private readonly List<PendingPair> pending = new List<PendingPair>();

        public ClientService(Config config) : base("ClientService")
        {
            this.config = config;
        }

        /// <summary>
        /// Keeps an accepted link, so that calls arriving on it can be answered through it.
        /// </summary>
        internal void AddLink(string remoteEndPoint, P2PConnection link)
        {
            lock (syncRoot) {
                links[remoteEndPoint] = link;
            }
            link.AddClosed(delegate { OnLinkClosed(remoteEndPoint, link); });
        }

        /// <summary>
        /// Closes every link, registered or paired.
        /// </summary>
        internal void CloseAll()
        {
            P2PConnection[] open;
            lock (syncRoot) {
                open = links.Values.ToArray();
            }
            foreach (var link in open) {
                link.Close();
            }
        }

        public ClientRegistrationInfo Register(ClientInfo info, string password, RpcContext context)
        {
            if ((password ?? string.Empty) != (config.Service.Password ?? string.Empty)) {
                throw Refusal();
            }
            var link = GetLink(context);
            P2PConnection[] explorers;
            lock (syncRoot) {
                link.AppDetails = info;
                registered.Add(link);
                explorers = Explorers();
            }
            if (info.ClientType == ClientType.Application) {
                Notify(explorers, "ClientAdded", info);
            }
            var highlight = config.Highlight;
            return new ClientRegistrationInfo {
                SelectionSettings = new SelectionSettings {
                    Animate = highlight.Animate,
                    BorderThickness = highlight.BorderThickness,
                    Color = unchecked((int)uint.Parse(highlight.ColorText.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture)),
                    Fill = highlight.Fill,
                    SelectTemplatedParent = config.Explorer.AutoSelectTemplatedParent,
                    ShowTooltip = highlight.Tooltip
                }
            };
        }

        public ClientInfo[] GetClients(RpcContext context)
        {
            var link = GetLink(context);
            lock (syncRoot) {
                if (!registered.Contains(link)) {
                    throw Refusal();
                }
                return registered.Select(l => (ClientInfo)l.AppDetails).Where(c => c.ClientType == ClientType.Application).ToArray();
            }
        }

        public async Task<ClientInfo> Pair(ClientInfo explorer, Guid appId, RpcContext context)
        {
            var link = GetLink(context);
            P2PConnection app;
            var pair = new PendingPair { Explorer = (ClientInfo)link.AppDetails, ExplorerLink = link, AppId = appId };
            lock (syncRoot) {
                // From here on the link speaks for the app alone, and hears nothing of other apps.
                if (!registered.Remove(link)) {
                    throw Refusal();
                }
                app = registered.FirstOrDefault(l => ((ClientInfo)l.AppDetails).ClientId == appId);
                if (app == null) {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "No app {0} is registered.", appId));
                }
                pending.Add(pair);
            }
            try {
                await app.InvokeAsync<object>(P2PServiceName((ClientInfo)app.AppDetails), "Connect", pair.Explorer.ClientId).ConfigureAwait(false);
                if (await Task.WhenAny(pair.Done.Task, Task.Delay(PairTimeout)).ConfigureAwait(false) != pair.Done.Task) {
                    throw new TimeoutException("The app opened no peer link.");
                }
                return await pair.Done.Task.ConfigureAwait(false);
            }
            finally {
                lock (syncRoot) {
                    pending.Remove(pair);
                }
            }
        }

        public void Connect(ClientInfo info, RpcContext context)
        {
            var link = GetLink(context);
            PendingPair pair;
            lock (syncRoot) {
                pair = pending.FirstOrDefault(p => p.AppId == info.ClientId && !p.Done.Task.IsCompleted);
                if (pair == null) {
                    throw Refusal();
                }
                pending.Remove(pair);
            }
            var peer = pair.ExplorerLink;
            link.AppDetails = info;
            link.RequestHandler = request => peer.InvokeAsync<object>(request.ServiceName, request.MethodName, request.Args);
            peer.RequestHandler = request => link.InvokeAsync<object>(request.ServiceName, request.MethodName, request.Args);
            link.AddClosed(delegate { peer.Close(); });
            peer.AddClosed(delegate { link.Close(); });
            if (!peer.IsConnected) {
                link.Close();
                return;
            }
            link.InvokeAsync<object>(P2PServiceName(info), "OnConnectCompleted", pair.Explorer, null).ContinueWith(t => {
                if (t.IsFaulted) {
                    pair.Done.TrySetException(t.Exception.GetBaseException());
                }
                else {
                    pair.Done.TrySetResult(info);
                }
            });
        }

        /// <summary>
        /// The name of the client's P2P service: the WinRT client names it "ClientService", the
        /// phone client through its hidden string.
        /// </summary>
        private static string P2PServiceName(ClientInfo client)
        {
            return client.Platform == Platform.WinRt ? "ClientService" : StringTable.Get(342502705);
        }

        private static Exception Refusal()
        {
            return new UnauthorizedAccessException("Wrong password.");
        }

        private P2PConnection GetLink(RpcContext context)
        {
            lock (syncRoot) {
                return links[context.RemoteEndPoint];
            }
        }

        private P2PConnection[] Explorers()
        {
            return registered.Where(l => ((ClientInfo)l.AppDetails).ClientType == ClientType.Explorer).ToArray();
        }

        private void OnLinkClosed(string remoteEndPoint, P2PConnection link)
        {
            P2PConnection[] explorers;
            PendingPair[] failed;
            var info = link.AppDetails as ClientInfo;
            lock (syncRoot) {
                links.Remove(remoteEndPoint);
                if (!registered.Remove(link)) {
                    return;
                }
                explorers = Explorers();
                failed = pending.Where(p => p.AppId == info.ClientId || p.Explorer.ClientId == info.ClientId).ToArray();
            }
            foreach (var pair in failed) {
                pair.Done.TrySetException(new TcpException("The link to the client closed."));
            }
            if (info.ClientType == ClientType.Application) {
                Notify(explorers, "ClientRemoved", info);
            }
        }

        private static void Notify(IEnumerable<P2PConnection> explorers, string methodName, ClientInfo info)
        {
            foreach (var explorer in explorers) {
                explorer.InvokeAsync<object>("ExplorerService", methodName, info).ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        private sealed class PendingPair
        {
            public ClientInfo Explorer;
            public P2PConnection ExplorerLink;
            public Guid AppId;
            public readonly TaskCompletionSource<ClientInfo> Done = new TaskCompletionSource<ClientInfo>(TaskCreationOptions.RunContinuationsAsynchronously);
        }
    }
}
