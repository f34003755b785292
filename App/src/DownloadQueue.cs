using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using csExWB;
using NLog;

/// <summary>
/// Queues navigation requests and loads them through the browser or a web client.
/// </summary>
public sealed partial class DownloadQueue
{
    private ProgressChangedEventHandler progressChanged;
    private EventHandler<DownloadCompletedEventArgs> navigateComplete;
    private cEXWB browser;
    private WebClient webClient;
    private volatile bool busy;
    private Queue<DownloadQueue.PendingRequest> navigationQueue = new Queue<DownloadQueue.PendingRequest>();
    private object syncLock = new object();

    internal DownloadQueue(cEXWB browser)
    {
        this.browser = browser;
        this.webClient = new WebClient();
        this.webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(this.OnDownloadProgressChanged);
        this.webClient.DownloadDataCompleted += new DownloadDataCompletedEventHandler(this.OnDownloadDataCompleted);
    }

    private static Logger log = LogManager.GetLogger(ResourceStringReader.DecodeString(1753709827));

    /// <summary>
    /// Adds a handler that is called when the current download makes progress.
    /// </summary>
    public void AddProgressHandler(ProgressChangedEventHandler value)
    {
        ProgressChangedEventHandler handler = progressChanged;
        ProgressChangedEventHandler comparand;
        do
        {
            comparand = handler;
            ProgressChangedEventHandler combined = (ProgressChangedEventHandler) Delegate.Combine(comparand, value);
            handler = Interlocked.CompareExchange(ref progressChanged, combined, comparand);
        }
        while ((object) handler != (object) comparand);
    }

    /// <summary>
    /// Removes a progress handler.
    /// </summary>
    public void RemoveProgressHandler(ProgressChangedEventHandler value)
    {
        ProgressChangedEventHandler handler = progressChanged;
        ProgressChangedEventHandler comparand;
        do
        {
            comparand = handler;
            ProgressChangedEventHandler removed = (ProgressChangedEventHandler) Delegate.Remove(comparand, value);
            handler = Interlocked.CompareExchange(ref progressChanged, removed, comparand);
        }
        while ((object) handler != (object) comparand);
    }

    /// <summary>
    /// Adds a handler that is called when a document was received.
    /// </summary>
    public void AddCompletedHandler(EventHandler<DownloadCompletedEventArgs> value)
    {
        EventHandler<DownloadCompletedEventArgs> handler = navigateComplete;
        EventHandler<DownloadCompletedEventArgs> comparand;
        do
        {
            comparand = handler;
            EventHandler<DownloadCompletedEventArgs> combined = (EventHandler<DownloadCompletedEventArgs>) Delegate.Combine(comparand, value);
            handler = Interlocked.CompareExchange(ref navigateComplete, combined, comparand);
        }
        while ((object) handler != (object) comparand);
    }

    /// <summary>
    /// Removes a completion handler.
    /// </summary>
    public void RemoveCompletedHandler(EventHandler<DownloadCompletedEventArgs> value)
    {
        EventHandler<DownloadCompletedEventArgs> handler = navigateComplete;
        EventHandler<DownloadCompletedEventArgs> comparand;
        do
        {
            comparand = handler;
            EventHandler<DownloadCompletedEventArgs> removed = (EventHandler<DownloadCompletedEventArgs>) Delegate.Remove(comparand, value);
            handler = Interlocked.CompareExchange(ref navigateComplete, removed, comparand);
        }
        while ((object) handler != (object) comparand);
    }

    /// <summary>
    /// Gets a value indicating whether this instance is downloading data.
    /// </summary>
    public bool IsDownloading()
    {
        return busy;
    }

    /// <summary>
    /// Gets a value indicating whether a request for the specified URL is queued.
    /// </summary>
    /// <param name="url">The URL.</param>
    /// <returns><see langword="true" /> if the URL is queued, <see langword="false" /> otherwise.</returns>
    public bool PendingNavigate(string url)
    {
        lock (syncLock)
        {
            return navigationQueue.Any(item => item.Url() == url);
        }
    }

    /// <summary>
    /// Empties the queue and reports every queued request as completed.
    /// </summary>
    public void FlushCompleted()
    {
        DownloadQueue.PendingRequest[] queue;
        lock (syncLock)
        {
            queue = navigationQueue.ToArray();
            navigationQueue.Clear();
        }
        foreach (DownloadQueue.PendingRequest item in queue)
        {
            RaiseCompleted(new DownloadCompletedEventArgs(item.Url(), null, null, false, null, true, item.UserState()));
        }
    }

    /// <summary>
    /// Queues the navigation request with the specified URL to be processed after the current request.
    /// </summary>
    /// <param name="url">The URL of the document to load.</param>
    /// <param name="forceReload">Whether the request should bypass the cache.</param>
    /// <param name="userState">The user state.</param>
    /// <exception cref="ArgumentNullException"><paramref name="url" /> is <see langword="null" />.</exception>
    public void Enqueue(string url, bool forceReload, object userState)
    {
        if (url == null)
            throw new ArgumentNullException(ResourceStringReader.DecodeString(1753709882));
        DownloadQueue.PendingRequest navigationItem = new DownloadQueue.PendingRequest();
        navigationItem.SetUrl(url);
        navigationItem.SetForceReload(forceReload);
        navigationItem.SetUserState(userState);
        lock (syncLock)
        {
            navigationQueue.Enqueue(navigationItem);
        }
        if (!busy) ProcessNext();
    }

    /// <summary>
    /// Starts loading the next item in the navigation queue.
    /// </summary>
    private void ProcessNext()
    {
        DownloadQueue.PendingRequest navigationItem = null;
        lock (syncLock)
        {
            if (navigationQueue.Count > 0) navigationItem = navigationQueue.Peek();
            if (busy || navigationItem == null) return;
            busy = true;
        }
        log.Trace(CultureInfo.InvariantCulture, ResourceStringReader.DecodeString(1753709869), navigationItem.Url());
        Uri uri;
        if (!Uri.TryCreate(navigationItem.Url(), UriKind.Absolute, out uri))
        {
            // A URL that is not absolute can't be loaded: it fails as a download without a response does.
            Complete(navigationItem.Url(), (int) HttpStatusCode.NotFound, null, null, true);
        }
        else if (!SendString(navigationItem.Url(), navigationItem.ForceReload()))
        {
            log.Info(CultureInfo.InvariantCulture, ResourceStringReader.DecodeString(1753710016), new object[0]);
            webClient.DownloadDataAsync(uri, navigationItem.Url());
        }
    }

    /// <summary>
    /// Handles the DownloadProgressChanged event of the web client.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="DownloadProgressChangedEventArgs" /> instance containing the event data.</param>
    private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
        RaiseProgress(e.ProgressPercentage);
    }

    /// <summary>
    /// Handles the DownloadDataCompleted event of the web client.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="DownloadDataCompletedEventArgs" /> instance containing the event data.</param>
    private void OnDownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
    {
        WebClient client = (WebClient) sender;
        var statusCode = HttpStatusCode.NotFound;
        string type = ResourceStringReader.DecodeString(1753710013);
        byte[] result = null;
        if (e.Error != null)
        {
            WebException webError = e.Error as WebException;
            if (webError != null)
            {
                HttpWebResponse webResponse = webError.Response as HttpWebResponse;
                if (webResponse != null)
                {
                    statusCode = webResponse.StatusCode;
                }
            }
        }
        else if (!e.Cancelled)
        {
            type = client.ResponseHeaders[HttpResponseHeader.ContentType];
            result = e.Result;
            statusCode = HttpStatusCode.OK;
        }
        Complete((string) e.UserState, (int) statusCode, type, result, true);
    }

    /// <summary>
    /// Sends the URL to the browser.
    /// </summary>
    /// <param name="url">The URL.</param>
    /// <param name="forceReload">Value indicating whether the request should bypass the cache.</param>
    /// <exception cref="ArgumentNullException"><paramref name="url" /> is <see langword="null" /> or empty.</exception>
    /// <returns><see langword="true" /> if the request can be handled by the browser, <see langword="false" /> otherwise.</returns>
    private bool SendString(string url, bool forceReload)
    {
        if (string.IsNullOrEmpty(url)) throw new ArgumentNullException(ResourceStringReader.DecodeString(1753709660));
        string script = ResourceStringReader.DecodeString(1753709639);
        string query = string.Empty;
        if (forceReload)
        {
            Uri target = new Uri(url);
            query = DateTime.Now.ToFileTime().ToString();
            if (string.IsNullOrEmpty(target.Query))
                query = ResourceStringReader.DecodeString(1753710202) + query;
            else
                query = ResourceStringReader.DecodeString(1753703760) + query;
        }
        url = url.Replace(ResourceStringReader.DecodeString(1753710178), ResourceStringReader.DecodeString(1753710186));
        query = query.Replace(ResourceStringReader.DecodeString(1753710178), ResourceStringReader.DecodeString(1753710186));
        script = script.Replace(ResourceStringReader.DecodeString(1753710099), url);
        script = script.Replace(ResourceStringReader.DecodeString(1753710081), query);
        bool result;
        try
        {
            result = FrameWalker.ExecScript<bool>(browser, script);
        }
        catch (NotSupportedException)
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Calls the completion handlers.
    /// </summary>
    /// <param name="args">The <see cref="DownloadCompletedEventArgs" /> instance containing the event data.</param>
    private void RaiseCompleted(DownloadCompletedEventArgs args)
    {
        if (navigateComplete != null)
        {
            navigateComplete(this, args);
        }
    }

    /// <summary>
    /// Calls the progress handlers.
    /// </summary>
    /// <param name="progressPercentage">The current progress.</param>
    internal void RaiseProgress(int progressPercentage)
    {
        if (progressChanged != null)
        {
            progressChanged(this, new ProgressChangedEventArgs(progressPercentage, null));
        }
    }

    internal void Complete(string url, int statusCode, string contentType, byte[] result, bool preview)
    {
        DownloadQueue.PendingRequest item = null;
        lock (syncLock)
        {
            if (navigationQueue.Count > 0 && navigationQueue.Peek().Url() == url)
            {
                item = navigationQueue.Dequeue();
            }
        }
        if (item == null)
        {
            // The request was flushed while it loaded: its download is over all the same.
            busy = false;
            ProcessNext();
            return;
        }
        DownloadCompletedEventArgs args;
        if (statusCode == (int) HttpStatusCode.OK && result != null)
        {
            args = new DownloadCompletedEventArgs(url, contentType, result, preview, null, false, item.UserState());
            log.Trace(CultureInfo.InvariantCulture, ResourceStringReader.DecodeString(1753710129), result.Length);
        }
        else
        {
            WebException ex = new WebException(string.Format(ResourceStringReader.DecodeString(1753710278), statusCode));
            args = new DownloadCompletedEventArgs(url, null, null, preview, ex, false, item.UserState());
            log.Warn(CultureInfo.InvariantCulture, ResourceStringReader.DecodeString(1753710321), statusCode);
        }
        RaiseCompleted(args);
        busy = false;
        ProcessNext();
    }

    private sealed partial class PendingRequest
    {
        private string url;
        private bool forceReload;
        private object userState;

        public PendingRequest()
        {
        }
    }
}
