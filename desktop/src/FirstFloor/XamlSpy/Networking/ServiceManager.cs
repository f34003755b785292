/*
 * The desktop service: the desktop tool's end of the inspection protocol. The host (the Visual
 * Studio package) creates one ServiceManager over its Config and calls Start; after the service
 * settings change it calls Stop and Start again. Start reads Config.Service then: it listens on
 * Address (empty: every local address) and Port, refuses links from other machines unless
 * AllowRemoteConnections, and with EnablePolicyServer also answers the Silverlight socket policy
 * request on PolicyPort (943, as Silverlight asks). Failures go to the given handler.
 * What the service does with the links that clients open is told in ClientService.cs; explorers
 * use it through ExplorerClient.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using FirstFloor.XamlSpy.Configuration;

namespace FirstFloor.XamlSpy.Networking
{
    public sealed class ServiceManager
    {
        private const string PolicyRequest = "<policy-file-request/>";

        private const string PolicyFormat = "<?xml version=\"1.0\" encoding=\"utf-8\"?><access-policy><cross-domain-access><policy><allow-from><domain uri=\"*\" /></allow-from><grant-to><socket-resource port=\"{0}\" protocol=\"tcp\" /></grant-to></policy></cross-domain-access></access-policy>";

        private readonly Config config;
        private readonly object syncRoot = new object();
        private P2PListener listener;
        private TcpListener policyListener;
        private ClientService clients;

        public ServiceManager(Config config)
        {
            this.config = config;
            PolicyPort = 943;
        }

        /// <summary>The service listens, after Start (an explorer connects again then); raised on the thread that called Start.</summary>
        public event EventHandler Started;

        /// <summary>The port of the socket policy server.</summary>
        public int PolicyPort { get; set; }

        /// <summary>The port listened on while running (the one chosen when Config.Service.Port is 0).</summary>
        public int Port
        {
            get { lock (syncRoot) { return listener == null ? 0 : listener.Port; } }
        }

        public bool IsRunning
        {
            get { lock (syncRoot) { return listener != null; } }
        }

        public void Start(Action<Exception> errorHandler)
        {
            lock (syncRoot) {
                if (listener != null) {
                    return;
                }
                var settings = config.Service;
                try {
                    var address = string.IsNullOrEmpty(settings.Address) ? IPAddress.Any : IPAddress.Parse(settings.Address);
                    var service = new ClientService(config);
                    var host = new ServiceHost();
                    host.Register(service);
                    var started = new P2PListener(host);
                    bool allowRemote = settings.AllowRemoteConnections;
                    started.Accepted += (sender, e) => {
                        e.Refuse = !allowRemote && !IsLocal(e.RemoteEndPoint);
                        if (!e.Refuse) {
                            service.AddLink(e.RemoteEndPoint, e.Connection);
                        }
                    };
                    started.Start(address, settings.Port);
                    listener = started;
                    clients = service;
                    if (settings.EnablePolicyServer) {
                        policyListener = new TcpListener(address, PolicyPort);
                        policyListener.Start();
                        Task.Run(() => ServePolicy(policyListener, started.Port));
                    }
                    Started?.Invoke(this, EventArgs.Empty);
                }
                catch (Exception ex) {
                    StopCore();
                    errorHandler(ex);
                }
            }
        }

        public void Stop(Action<Exception> errorHandler)
        {
            lock (syncRoot) {
                try {
                    StopCore();
                }
                catch (Exception ex) {
                    errorHandler(ex);
                }
            }
        }

        private void StopCore()
        {
            if (policyListener != null) {
                policyListener.Stop();
                policyListener = null;
            }
            if (listener != null) {
                listener.Stop();
                listener = null;
                clients.CloseAll();
                clients = null;
            }
        }

        /// <summary>
        /// Whether the end point ("address:port") is this machine.
        /// </summary>
        private static bool IsLocal(string endPoint)
        {
            var address = IPAddress.Parse(endPoint.Substring(0, endPoint.LastIndexOf(':')).Trim('[', ']'));
            if (address.IsIPv4MappedToIPv6) {
                address = address.MapToIPv4();
            }
            return IPAddress.IsLoopback(address) || NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses).Any(a => a.Address.Equals(address));
        }

        /// <summary>
        /// Answers each policy request with the policy that lets Silverlight clients open sockets
        /// to the service's port, then closes the link.
        /// </summary>
        private static async Task ServePolicy(TcpListener policy, int port)
        {
            var answer = Encoding.UTF8.GetBytes(string.Format(CultureInfo.InvariantCulture, PolicyFormat, port));
            while (true) {
                TcpClient client;
                try {
                    client = await policy.AcceptTcpClientAsync().ConfigureAwait(false);
                }
                catch (Exception) {
                    return;
                }
                Task.Run(() => AnswerPolicy(client, answer));
            }
        }

        private static async Task AnswerPolicy(TcpClient client, byte[] answer)
        {
            var request = new byte[PolicyRequest.Length];
            using (client) {
                try {
                    var stream = client.GetStream();
                    int read = 0, count;
                    while (read < request.Length && (count = await stream.ReadAsync(request, read, request.Length - read).ConfigureAwait(false)) > 0) {
                        read += count;
                    }
                    if (Encoding.UTF8.GetString(request, 0, read) == PolicyRequest) {
                        await stream.WriteAsync(answer, 0, answer.Length).ConfigureAwait(false);
                    }
                }
                catch (Exception) {
                    // A peer that goes away mid-request gets no answer.
                }
            }
        }
    }
}
