/*
 * COM-visible object handed to page scripts. It relays script-driven download progress and
 * completion to a DownloadQueue, and holds the value that FrameWalker.ExecScript reads back after
 * running a script.
 */
using System;
using System.Runtime.InteropServices;

namespace FirstFloor.XamlSpy.Web
{
    /// <summary>The external object exposed to the scripts of the browser.</summary>
    [ComVisible(true)]
    public class InBrowserExternal : IBrowserExternal
    {
        private DownloadQueue downloadQueue;

        /// <summary>Initializes a new instance of the <see cref="InBrowserExternal" /> class.</summary>
        /// <param name="downloadQueue">The download queue.</param>
        internal InBrowserExternal(DownloadQueue downloadQueue)
        {
            this.downloadQueue = downloadQueue;
        }

        /// <summary>Gets or sets the exec script result.</summary>
        public object ExecScriptResult { get; set; }

        /// <summary>Called when the download progress changes.</summary>
        /// <param name="progress">The progress as a value in 100 percent.</param>
        public void OnDownloadProgressChanged(int progress)
        {
            this.downloadQueue.RaiseProgress(progress);
        }

        /// <summary>Called when the download progress has finished.</summary>
        /// <param name="url">The url which progress completed.</param>
        /// <param name="status">The status.</param>
        /// <param name="contentType">Type of the content.</param>
        /// <param name="data">The data downloaded.</param>
        public void OnDownloadCompleted(string url, int status, string contentType, object data)
        {
            // Data that is not a byte array arrives at the queue as null, because the as cast
            // yields null.
            this.downloadQueue.Complete(url, status, contentType, data as byte[], false);
        }
    }
}
