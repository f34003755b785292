/*
 * Hosts an HttpListener on a loopback port found by briefly binding a TcpListener to port 0. A
 * background loop serves the given byte arrays by URL path until the server is disposed. Root is
 * the prefix tests build their URLs from. The file also adds IEServerHwnd to the partial browser
 * control class, returning a zero handle.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace csExWB
{
    // The browser stand-in without its Windows Forms half: no native window, so scripts can't run.
    public partial class cEXWB
    {
        public IntPtr IEServerHwnd => IntPtr.Zero;
    }
}

namespace Desktop.Tests
{
    // Serves fixed bytes by path on 127.0.0.1 at a free port; other paths answer 404.
    internal sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, byte[]> files;

        public TestServer(Dictionary<string, byte[]> files)
        {
            this.files = files;
            // Port 0 lets the system choose a free port, which is read back and released so
            // HttpListener can register it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Root = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Root);
            listener.Start();
            Task.Run(Serve);
        }

        public string Root { get; }

        private async Task Serve()
        {
            while (listener.IsListening) {
                HttpListenerContext context;
                try {
                    // Closing the listener makes the pending GetContextAsync throw, and that ends
                    // the loop.
                    context = await listener.GetContextAsync();
                }
                catch (Exception) {
                    return;
                }
                byte[] data;
                // Lookup uses only the absolute path, so keys start with a slash and any query
                // string is ignored.
                if (files.TryGetValue(context.Request.Url.AbsolutePath, out data)) {
                    context.Response.ContentType = "application/octet-stream";
                    await context.Response.OutputStream.WriteAsync(data, 0, data.Length);
                }
                else {
                    context.Response.StatusCode = 404;
                }
                // Close sends the response, carrying either the written bytes or the 404 status.
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
