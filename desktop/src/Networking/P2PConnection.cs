/*
 * One TCP link between two ends of the inspection protocol (an app client and the desktop tool, or
 * two clients through the tool). Both ends send RpcRequest and RpcResponse messages framed by
 * ObjectSerializer: requests are matched to their responses by RequestId, and incoming requests
 * are served from the services of the IRpcServiceProvider through ServiceHost, on the
 * synchronization context the connection was created on (the UI thread, in an app), else on the
 * thread pool; the closed event is raised on that context too. The same file is compiled into
 * each client and into the desktop library.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using FirstFloor.XamlSpy.Networking;
using FirstFloor.XamlSpy.Services;

internal sealed class P2PConnection
{
    private readonly IRpcServiceProvider services;
    private readonly ObjectSerializer serializer = new ObjectSerializer();
    private readonly Dictionary<long, TaskCompletionSource<object>> pending = new Dictionary<long, TaskCompletionSource<object>>();
    private readonly object syncRoot = new object();
    private readonly SynchronizationContext serveContext = SynchronizationContext.Current;
    private TcpClient client;
    private Stream stream;
    private long lastRequestId;
    private EventHandler closed;

    public P2PConnection(IRpcServiceProvider services)
    {
        this.services = services;
    }

    /// <summary>
    /// The details of the app that this link speaks for, once it is known.
    /// </summary>
    public object AppDetails { get; set; }

    /// <summary>
    /// When set, incoming requests go to it instead of the services: the desktop relays a paired
    /// link's requests to its peer this way, and an explorer hears an app's events.
    /// </summary>
    public Func<RpcRequest, Task<object>> RequestHandler { get; set; }

    public bool IsConnected
    {
        get { lock (syncRoot) { return stream != null; } }
    }

    /// <summary>
    /// The remote end point, as "address:port"; null while not connected.
    /// </summary>
    public string RemoteEndPoint { get; private set; }

    public void AddClosed(EventHandler handler)
    {
        lock (syncRoot) { closed += handler; }
    }

    public void ClearAppDetails()
    {
        AppDetails = null;
    }

    /// <summary>
    /// Connects to appHost, given as "address:port", and starts serving the link.
    /// </summary>
    public async Task ConnectAsync(string appHost)
    {
        int separator = appHost == null ? -1 : appHost.LastIndexOf(':');
        int port;
        if (separator < 1 || !int.TryParse(appHost.Substring(separator + 1), NumberStyles.None, CultureInfo.InvariantCulture, out port)) {
            throw new ArgumentException("Expected address:port, not '" + appHost + "'.", "appHost");
        }
        var tcp = new TcpClient();
        try {
            await tcp.ConnectAsync(appHost.Substring(0, separator), port).ConfigureAwait(false);
        }
        catch (SocketException ex) {
            tcp.Dispose();
            throw new TcpException(ex.Message, ex);
        }
        Attach(tcp);
    }

    /// <summary>
    /// Serves a link that is already open, such as one that a listener accepted.
    /// </summary>
    public void Attach(TcpClient tcp)
    {
        lock (syncRoot) {
            if (stream != null) {
                throw new InvalidOperationException("The connection is already open.");
            }
            client = tcp;
            stream = tcp.GetStream();
            RemoteEndPoint = tcp.Client.RemoteEndPoint.ToString();
        }
        var reader = new Thread(ReadLoop) { IsBackground = true, Name = "P2PConnection" };
        reader.Start(stream);
    }

    public async Task<T> InvokeAsync<T>(string serviceName, string methodName, params object[] args)
    {
        var completion = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
        long id = Interlocked.Increment(ref lastRequestId);
        lock (syncRoot) {
            if (stream == null) {
                throw new TcpException("The connection is not open.");
            }
            pending.Add(id, completion);
        }
        try {
            Send(new RpcRequest { RequestId = id, ServiceName = serviceName, MethodName = methodName, Args = args });
        }
        catch (Exception) {
            lock (syncRoot) { pending.Remove(id); }
            throw;
        }
        return (T)await completion.Task.ConfigureAwait(false);
    }

    public void Close()
    {
        EventHandler handlers;
        TaskCompletionSource<object>[] waiting;
        lock (syncRoot) {
            if (stream == null) {
                return;
            }
            stream.Dispose();
            client.Dispose();
            stream = null;
            client = null;
            RemoteEndPoint = null;
            waiting = new TaskCompletionSource<object>[pending.Count];
            pending.Values.CopyTo(waiting, 0);
            pending.Clear();
            handlers = closed;
        }
        foreach (var completion in waiting) {
            completion.TrySetException(new TcpException("The connection was closed."));
        }
        if (handlers != null) {
            if (serveContext != null) {
                serveContext.Post(state => handlers(this, EventArgs.Empty), null);
            }
            else {
                handlers(this, EventArgs.Empty);
            }
        }
    }

    private void Send(object message)
    {
        byte[] bytes = serializer.Serialize(message);
        try {
            lock (syncRoot) {
                if (stream == null) {
                    throw new TcpException("The connection is not open.");
                }
                stream.Write(bytes, 0, bytes.Length);
            }
        }
        catch (IOException ex) {
            Close();
            throw new TcpException(ex.Message, ex);
        }
    }

    private void ReadLoop(object state)
    {
        var input = (Stream)state;
        var chunks = new ChunkState();
        var buffer = new byte[8192];
        try {
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0) {
                var received = new byte[read];
                Array.Copy(buffer, received, read);
                serializer.ReadChunks(received, chunks, (message, length) => OnMessage(message));
            }
        }
        catch (Exception) {
            // A broken or closed link ends the loop like an orderly close.
        }
        Close();
    }

    private void OnMessage(object message)
    {
        var response = message as RpcResponse;
        if (response != null) {
            TaskCompletionSource<object> completion;
            lock (syncRoot) {
                if (!pending.TryGetValue(response.RequestId, out completion)) {
                    return;
                }
                pending.Remove(response.RequestId);
            }
            if (response.IsError) {
                var error = response.Result as string[];
                completion.TrySetException(new RpcException(error != null ? error[0] : Convert.ToString(response.Result, CultureInfo.InvariantCulture), error != null ? error[1] : null));
            }
            else {
                completion.TrySetResult(response.Result);
            }
            return;
        }
        var request = message as RpcRequest;
        if (request != null) {
            if (serveContext != null) {
                serveContext.Post(state => ServeAsync(request), null);
            }
            else {
                Task.Run(() => ServeAsync(request));
            }
        }
    }

    private async Task ServeAsync(RpcRequest request)
    {
        var response = new RpcResponse { RequestId = request.RequestId };
        try {
            var handler = RequestHandler;
            var context = new RpcContext(RemoteEndPoint, !IsLoopback(RemoteEndPoint));
            response.Result = await (handler != null ? handler(request) : ServiceHost.InvokeAsync(services, request, context)).ConfigureAwait(false);
        }
        catch (Exception ex) {
            response.IsError = true;
            response.Result = new[] { ex.Message, ex.StackTrace };
        }
        try {
            try {
                Send(response);
            }
            catch (Exception ex) when (!(ex is TcpException)) {
                // The answer can't be written (its type is not a known contract): report that instead.
                Send(new RpcResponse { RequestId = request.RequestId, IsError = true, Result = new[] { ex.Message, ex.StackTrace } });
            }
        }
        catch (TcpException) {
            // The link closed before the answer could go out.
        }
    }

    /// <summary>
    /// Whether the end point is on this machine.
    /// </summary>
    public static bool IsLoopback(string endPoint)
    {
        return endPoint != null && (endPoint.StartsWith("127.", StringComparison.Ordinal) || endPoint.StartsWith("[::1]", StringComparison.Ordinal));
    }
}
