/*
 * Intercepts the embedded browser's requests for package files, downloads them through a
 * DownloadQueue, fetches any external parts the manifest lists, rebuilds each package with
 * PackageBuilder and hands the result back to the browser as bytes or as a local file. Control
 * runs from DownloadRequestAsynch into the queue, then back through the queue's completion
 * callback, which splits into an entry-point path and an external-part path. All parts of one
 * package share a single PendingDownload until its URL list is empty. Local HTML files are scanned
 * before navigation, their package references are swapped for rebuilt copies, and the cached text
 * is loaded once navigation completes. Every finished document then gets the hosting script
 * injected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using csExWB;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Configuration;
using FirstFloor.XamlSpy.IO;
using FirstFloor.XamlSpy.Platforms.Packaging;
using Platform = FirstFloor.XamlSpy.Platforms.Packaging.Platform;
using FirstFloor.XamlSpy.Web;
using IfacesEnumsStructsClasses;
using NLog;

/// <summary>
/// Hosts the embedded web browser and serves rewritten application packages to it.
/// </summary>
internal sealed partial class BrowserHost {
    /// <summary>
    /// Initialize must run here because it creates the browser and the download queue that every
    /// other member uses. The config is stored first because RewritePackage and RewriteHtmlDocument
    /// read it.
    /// </summary>
    public BrowserHost(Config config) {
        this.config = config;
        Initialize();
    }

    #region DownloadProgressChanged

    /// <summary>
    /// Registers an event handler for event <see cref="DownloadProgressChanged"/>.
    /// </summary>
    public void AddProgressChanged(ProgressChangedEventHandler handler) {
        ProgressChangedEventHandler initial;
        ProgressChangedEventHandler computed;
        // This is a lock-free add. It reads the current delegate, builds a combined one, and swaps
        // it in only if the field still holds what was read. If another thread changed the field
        // in between, CompareExchange returns the newer value and the loop retries with it, so no
        // registration is lost.
        do {
            initial = DownloadProgressChanged;
            computed = (ProgressChangedEventHandler)Delegate.Combine(initial, handler);
        } while (Interlocked.CompareExchange(ref DownloadProgressChanged, computed, initial) != initial);
    }

    /// <summary>
    /// Removes the event handler registration for event <see cref="DownloadProgressChanged"/>.
    /// </summary>
    public void RemoveProgressChanged(ProgressChangedEventHandler handler) {
        // This uses the same compare-and-swap retry as AddProgressChanged, but with
        // Delegate.Remove. Removing a handler that was never added leaves the delegate unchanged,
        // so the loop exits on its first pass.
        ProgressChangedEventHandler initial;
        ProgressChangedEventHandler computed;
        do {
            initial = DownloadProgressChanged;
            computed = (ProgressChangedEventHandler)Delegate.Remove(initial, handler);
        } while (Interlocked.CompareExchange(ref DownloadProgressChanged, computed, initial) != initial);
    }

    /// <summary>
    /// This is the backing delegate for the event. It is null while nobody is subscribed, and it is
    /// only ever replaced whole through the compare-and-swap loops above.
    /// </summary>
    private ProgressChangedEventHandler DownloadProgressChanged;

    #endregion

    #region DownloadDataCompleted

    /// <summary>
    /// Registers an event handler for event <see cref="DownloadDataCompleted"/>.
    /// </summary>
    public void AddDownloadCompleted(EventHandler<DownloadCompletedEventArgs> handler) {
        EventHandler<DownloadCompletedEventArgs> initial;
        EventHandler<DownloadCompletedEventArgs> computed;
        // This is the same lock-free combine loop as in AddProgressChanged.
        do {
            initial = DownloadDataCompleted;
            computed = (EventHandler<DownloadCompletedEventArgs>)Delegate.Combine(initial, handler);
        } while (Interlocked.CompareExchange(ref DownloadDataCompleted, computed, initial) != initial);
    }

    /// <summary>
    /// Removes the event handler registration for event <see cref="DownloadDataCompleted"/>.
    /// </summary>
    public void RemoveDownloadCompleted(EventHandler<DownloadCompletedEventArgs> handler) {
        EventHandler<DownloadCompletedEventArgs> initial;
        EventHandler<DownloadCompletedEventArgs> computed;
        // This is the same lock-free removal loop as in RemoveProgressChanged.
        do {
            initial = DownloadDataCompleted;
            computed = (EventHandler<DownloadCompletedEventArgs>)Delegate.Remove(initial, handler);
        } while (Interlocked.CompareExchange(ref DownloadDataCompleted, computed, initial) != initial);
    }

    /// <summary>
    /// It is raised after every queue completion, including cancelled ones and external parts, once
    /// the browser-specific handling has run.
    /// </summary>
    private EventHandler<DownloadCompletedEventArgs> DownloadDataCompleted;

    #endregion

    #region Error

    /// <summary>
    /// Registers an event handler for event <see cref="Error"/>.
    /// </summary>
    public void AddError(EventHandler<ExceptionEventArgs> handler) {
        EventHandler<ExceptionEventArgs> initial;
        EventHandler<ExceptionEventArgs> computed;
        // This is the same lock-free combine loop as in AddProgressChanged.
        do {
            initial = Error;
            computed = (EventHandler<ExceptionEventArgs>)Delegate.Combine(initial, handler);
        } while (Interlocked.CompareExchange(ref Error, computed, initial) != initial);
    }

    /// <summary>
    /// Removes the event handler registration for event <see cref="Error"/>.
    /// </summary>
    public void RemoveError(EventHandler<ExceptionEventArgs> handler) {
        EventHandler<ExceptionEventArgs> initial;
        EventHandler<ExceptionEventArgs> computed;
        // This is the same lock-free removal loop as in RemoveProgressChanged.
        do {
            initial = Error;
            computed = (EventHandler<ExceptionEventArgs>)Delegate.Remove(initial, handler);
        } while (Interlocked.CompareExchange(ref Error, computed, initial) != initial);
    }

    /// <summary>
    /// It is raised whenever rewriting a package or a page throws, after the failure has been
    /// logged.
    /// </summary>
    private EventHandler<ExceptionEventArgs> Error;

    #endregion

    #region Methods

    /// <summary>
    /// The order matters here. The queue and its callbacks exist before the browser events are
    /// hooked, and the navigation to about:blank happens only after all handlers are attached. The
    /// navigation handlers themselves skip about:blank.
    /// </summary>
    private void Initialize() {
        browser = new cEXWB();
        downloadQueue = new DownloadQueue(browser);
        downloadQueue.AddProgressHandler(OnDownloadProgressChanged);
        downloadQueue.AddCompletedHandler(OnDownloadDataCompleted);

        browser.UseInternalDownloadManager = false;
        browser.DownloadActiveX = true;
        browser.DownloadFrames = true;
        browser.DownloadImages = true;
        browser.DownloadJava = true;
        browser.DownloadScripts = true;
        browser.DownloadSounds = true;
        browser.DownloadVideo = true;
        browser.OffLine = false;
        browser.RegisterAsBrowser = false;
        browser.RegisterAsDropTarget = false;
        browser.RegisterForInternalDragDrop = true;
        browser.ScrollBarsEnabled = true;
        browser.SendSourceOnDocumentCompleteWBEx = false;
        browser.Silent = false;
        // Script in the page can call into InBrowserExternal, which is given the same download
        // queue the host uses.
        browser.ObjectForScripting = new InBrowserExternal(downloadQueue);
        browser.WBDOCDOWNLOADCTLFLAG = 112;
        browser.WBDOCHOSTUIDBLCLK = 0;
        browser.WBDOCHOSTUIFLAG = 0x40084;
        browser.BeforeNavigate2 += OnBeforeNavigate2;
        browser.DocumentComplete += OnDocumentCompleted;
        browser.DownloadRequestAsynch += OnAsynchDownloadRequested;
        browser.NavigateComplete2 += OnNavigateComplete2;
        browser.ScriptError += OnScriptError;
        browser.WBTopLevelOnUnload += OnTopLevelOnUnload;
        browser.Navigate("about:blank");
    }

    /// <summary>
    /// Raises the <see cref="DownloadProgressChanged"/> event.
    /// </summary>
    private void OnDownloadProgressChanged(ProgressChangedEventArgs e) {
        // The delegate is copied to a local first, so an unsubscribe on another thread between the
        // null check and the call can't leave it null.
        var handler = DownloadProgressChanged;
        if (handler != null) {
            handler(this, e);
        }
    }

    /// <summary>
    /// Raises the <see cref="DownloadDataCompleted"/> event.
    /// </summary>
    private void OnDownloadDataCompleted(DownloadCompletedEventArgs e) {
        // This uses the same local-copy pattern as the progress event.
        var handler = DownloadDataCompleted;
        if (handler != null) {
            handler(this, e);
        }
    }

    /// <summary>
    /// Raises the <see cref="Error"/> event.
    /// </summary>
    private void OnError(Exception exception) {
        // This uses the same local-copy pattern, and it wraps the exception in ExceptionEventArgs.
        var handler = Error;
        if (handler != null) {
            handler(this, new ExceptionEventArgs(exception));
        }
    }

    /// <summary>
    /// Queue progress is forwarded unchanged to this host's subscribers.
    /// </summary>
    private void OnDownloadProgressChanged(object sender, ProgressChangedEventArgs e) {
        OnDownloadProgressChanged(e);
    }

    private void OnDownloadDataCompleted(object sender, DownloadCompletedEventArgs e) {
        // UserState tells which download finished. It is the browser's own request object for an
        // entry-point package, or the PendingDownload shared by that package's external parts.
        // Anything else only gets the generic event.
        var args = e.UserState as AsynchDownloadRequestEventArgs;
        if (args != null) {
            OnDownloadDataCompleted(args, e);
        } else {
            // Completed download of an external part of the entry point package
            var fixup = e.UserState as PendingDownload;
            if (fixup != null) {
                OnDownloadDataCompleted(fixup, e);
            }
        }

        // Raise generic event
        OnDownloadDataCompleted(e);
    }

    private void OnBeforeNavigate2(object sender, BeforeNavigate2EventArgs e) {
        // Only top-level navigations are examined, and only while the browser has a window.
        if (e.istoplevel && FrameWalker.HasBrowserWindow(browser)) {
            if (e.url != "about:blank") {
                // First check if "url" is a file. If so, scan it for
                // packages and rewrite the document so that references
                // to packages point to local temporary files (instead of being remote references).
                var uri = new Uri(e.url, UriKind.Absolute);
                if (string.IsNullOrEmpty(uri.Fragment) == false) {
                    // Ignore fragments.
                    return;
                }
                downloadQueue.FlushCompleted();
                // Only file URLs are scanned. Remote pages load untouched and rely solely on
                // download interception.
                if (uri.IsFile) {
                    RewriteHtmlDocument(e.url);
                }
            }
        }
    }

    private void OnDocumentCompleted(object sender, DocumentCompleteEventArgs e) {
        if (FrameWalker.HasBrowserWindow(browser)) {
            if (e.url != "about:blank") {
                // The event's own browser object is used to reach its document's window, so the
                // script goes into the frame that finished rather than always the top page.
                var parentWindow = ((IHTMLDocument2)((IWebBrowser2)e.browser).Document).parentWindow;
                OnDocumentCompleted(parentWindow, e.istoplevel);
            }
        }
    }

    private void OnAsynchDownloadRequested(object sender, AsynchDownloadRequestEventArgs e) {
        // By default the browser downloads the file itself. Only requests that ShouldIntercept
        // accepts are taken over: they are marked as client-handled and queued with the request as
        // their state, so the completion callback can answer it.
        e.ClientHandled = false;
        if (FrameWalker.HasBrowserWindow(browser) && ShouldIntercept(e.Url, e.Post)) {
            // Client will download asynchronously
            e.ClientHandled = true;

            // Manually handle download request: download the package data ourself,
            // once complete the rewritten package is handed back to the browser.
            downloadQueue.Enqueue(e.Url, true, e);
        }
    }

    private void OnNavigateComplete2(object sender, NavigateComplete2EventArgs e) {
        string source;
        // Each rewritten page is used once. The entry is removed before loading, so the cache
        // never keeps text past its single use.
        if (modifiedDocuments.TryGetValue(e.url, out source)) {
            modifiedDocuments.Remove(e.url);
            browser.LoadHtmlIntoBrowser(source, e.url);
        }
    }

    private void OnScriptError(object sender, ScriptErrorEventArgs e) {
        // Script errors are only logged. Nothing is raised to subscribers.
        log.Error(CultureInfo.InvariantCulture, "Line: {0}, Char: {1}, Error: {2}, Code: {3}",
            e.lineNumber,
            e.characterNumber,
            e.errorMessage,
            e.errorCode
            );
    }

    /// <summary>
    /// This sets Cancel for every top-level unload, with no condition.
    /// </summary>
    private void OnTopLevelOnUnload(object sender, System.ComponentModel.CancelEventArgs e) {
        // Cancel loading of next page.
        e.Cancel = true;
    }

    private void OnDocumentCompleted(IHTMLWindow2 window, bool isTopLevel) {
        // The script is read from resources and patched once, then reused for every document.
        if (hostingCode == null) {
            hostingCode = ReadResource("/Resources/Hosting.js");
            var helper = new WindowInteropHelper(Application.Current.MainWindow);
            // Every literal parent.hWnd in the script becomes the main window's handle written as
            // a decimal number. For example, handle 0x1A2B becomes 6699.
            hostingCode = hostingCode.Replace("parent.hWnd", string.Format(CultureInfo.InvariantCulture, "{0}", helper.Handle));
        }

        // Inject hosting code into the browser's page.
        try {
            // If injection fails, it is logged as a warning only, and the page stays loaded
            // without the script.
            window.execScript(hostingCode, "JavaScript");
        }
        catch (Exception ex) {
            log.Warn("Failed to inject hosting JavaScript.", ex);
        }
    }

    private string ReadResource(string relativePath) {
        // The path is taken as relative to the application, for example /Resources/Hosting.js, and
        // the whole stream is read as text.
        var si = Application.GetResourceStream(new Uri(string.Format(CultureInfo.InvariantCulture, "{0}", relativePath), UriKind.Relative));
        using (si.Stream) {
            var reader = new StreamReader(si.Stream);
            try {
                return reader.ReadToEnd();
            }
            finally {
                reader.Dispose();
            }
        }
    }

    private void OnDownloadDataCompleted(AsynchDownloadRequestEventArgs request, DownloadCompletedEventArgs e) {
        // A failed or cancelled download cancels the browser's request with a fixed error code and
        // skips the rebuild. The generic event still fires from the caller.
        if (e.Cancelled || e.Error != null) {
            // Cancel download request.
            request.CancelDownloadRequest(-2146697208);
            return;
        }

        // Incoming XAP package.
        var data = e.Data();

        try {
            var download = new DownloadRequest {
                SourceUri = new Uri(request.Url)
            };

            // Let's store the package (hand holder) to a random file
            var storage = DiskStorage.RootStorage.CreateSubStorage();

            var entryPointFileName = "application.package";
            if (!string.IsNullOrEmpty(download.SourceUri.LocalPath)) {
                entryPointFileName = Path.GetFileName(download.SourceUri.LocalPath);
            }

            var handHolderFilePath = storage.GetFullPath(entryPointFileName);
            storage.WriteAllBytes(entryPointFileName, data);

            // Package is opened from the file path, so the bytes must be written to storage first.
            Package handHolder = Package.Create(handHolderFilePath);

            // Are we dealing with a valid Windows Phone/Silverlight application package?
            AppManifest appManifest = AppManifest.ReadFrom(handHolder, false);
            // Anything without a readable manifest or an entry-point assembly is passed to the
            // browser exactly as downloaded.
            if (appManifest != null && appManifest.EntryPointAssembly != null) {
                var builder = new PackageBuilder(handHolder);

                // Check for additional parts
                var count = appManifest.ExternalParts.Count();
                // When there are external parts, the answer is deferred. One PendingDownload
                // carries the request, the original bytes, the name from e.Result() and the
                // builder, and every part download shares it as its state.
                if (count > 0) {
                    log.Trace(CultureInfo.InvariantCulture, "Found {0} additional package parts.", count);

                    var fixup = new PendingDownload();
                    fixup.Request(request);
                    fixup.EntryPointPackage(data);
                    fixup.EntryPointPackageFileName(e.Result());
                    fixup.PackageBuilder(builder);
                    fixup.Urls(new List<string>());
                    // Each external part becomes a URL through GetPartUrl. This list is what the
                    // part handler counts down.
                    fixup.Urls().AddRange(appManifest.ExternalParts.Select(p => download.GetPartUrl(p)));

                    // Download all missing parts
                    foreach (var url in fixup.Urls()) {
                        // Trigger another download
                        downloadQueue.Enqueue(url, false, fixup);
                    }

                    // Returning here skips the completion call below, so the browser gets its data
                    // only when the last part arrives.
                    return;
                }

                // There are no additional parts, rewrite the entry point package.
                data = RewritePackage(builder, data, e.IsValid());
            }
        }
        catch (Exception ex) {
            // The data variable is reassigned only after a successful rewrite. On any failure, the
            // original bytes still reach the browser below, so the request is always answered.
            log.Error("Failed to fix entry point package.", ex);
            OnError(ex);
        }

        // Raise event
        OnDownloadDataCompleted(request, e.Result(), data);
    }

    /// <summary>
    /// This runs once per external part, and the parts may finish in any order.
    /// </summary>
    private void OnDownloadDataCompleted(PendingDownload fixup, DownloadCompletedEventArgs e) {
        // Remove the completed part from the pending list
        var arg = new DownloadResultHolder { Args = e };

        // The finished part is found with arg.Predicate and taken off the list. If nothing
        // matches, the list keeps its size and this call cannot complete the package.
        var part = fixup.Urls().FirstOrDefault(arg.Predicate);
        if (part != null)
            fixup.Urls().Remove(part);

        // Are we done yet?
        var done = fixup.Urls().Count == 0;

        // Add new part
        if (!arg.Args.Cancelled && arg.Args.Error == null) {
            // Only successful parts are added. Done is decided before this step, so a failed or
            // cancelled last part still ends the wait and the package is saved without that part.
            try {
                // Add it to the package builder
                fixup.PackageBuilder().AddExternalPart(arg.Args.Data());
            }
            catch (Exception ex) {
                log.Error("Failed to add external part.", ex);
                OnError(ex);
            }
        }

        // Example: with three part URLs, the third completion empties the list and this block
        // saves once. The two earlier completions only add their parts.
        if (done) {
            // Save builder
            var modified = fixup.EntryPointPackage();
            try {
                // The hint passed here is false, so only config.Browser.RewriteEntrypoint can turn
                // it on for packages that had parts.
                modified = RewritePackage(fixup.PackageBuilder(), modified, false);
            }
            catch (Exception ex) {
                log.Error("Failed to rewrite package.", ex);
                OnError(ex);
            }

            // Raise event
            OnDownloadDataCompleted(fixup.Request(), fixup.EntryPointPackageFileName(), modified);
        }
    }

    private void OnDownloadDataCompleted(AsynchDownloadRequestEventArgs request, string fileName, byte[] data) {
        // When the browser asks for a file name, the bytes go to a fresh file under root storage
        // and that file's full path is passed back. Otherwise the bytes themselves are passed
        // back.
        if (request.NeedFileName) {
            var newName = DiskStorage.RootStorage.GetNewName();
            var target = DiskStorage.RootStorage.GetFullPath(newName);
            DiskStorage.RootStorage.WriteAllBytes(newName, data);

            // Notify the holder that the requested download should now
            // continue using the locally stored file.
            request.DownloadCompletedNeedFileName(request.Url, fileName, target);
        }
        else {
            // Notify the holder that the requested download is complete.
            request.DownloadCompleted(data, request.Url, fileName);
        }
    }

    /// <summary>
    /// This always returns bytes: the rebuilt package on success, or the input unchanged if Save
    /// throws, so callers need no fallback.
    /// </summary>
    private byte[] RewritePackage(PackageBuilder builder, byte[] data, bool mediaTypeHint) {
        try {
            // The config setting can only add to the caller's hint. For example, a caller's false
            // combined with RewriteEntrypoint true gives true.
            mediaTypeHint = config.Browser.RewriteEntrypoint || mediaTypeHint;
            log.Info("Saving modified XAP package assembly manifest with media type hint: {0}.", mediaTypeHint ? "true" : "false");
            var settings = PackageBuilderSettings.Create(config, Platform.Desktop, mediaTypeHint);
            data = builder.Save(settings);
            log.Trace("XAP package assembly manifest saved.");
        }
        catch (Exception err) {
            log.Error("Failed to rewrite package.", err);
            OnError(err);
        }
        return data;
    }

    /// <summary>
    /// It works on the file behind a file URL. If that file doesn't exist, nothing happens and
    /// nothing is cached.
    /// </summary>
    private void RewriteHtmlDocument(string url) {
        try {
            // Scan source for additional packages
            var uri = new Uri(url, UriKind.Absolute);
            var fileName = uri.LocalPath;
            if (File.Exists(fileName)) {
                var source = File.ReadAllText(fileName);
                // Group 1 captures the text between the quotes after Source=. For example,
                // Source="app.package" captures app.package, and the lazy +? stops at the first
                // closing quote.
                var matches = Regex.Matches(source, @"Source=\s*[""|\u0027](.+?)[""|\u0027]");
                if (matches.Count == 0) {
                    log.Debug(CultureInfo.InvariantCulture, "No packages referenced in {0}.", fileName);
                    return;
                }

                // Replace each external part with a reference to a file containing
                // a strong name signed copy of the original package.
                var shift = 0; // how far the replacements so far moved the later matches
                foreach (Match match in matches) {
                    var group = match.Groups[1];
                    var value = group.Value;
                    var sourceUri = new Uri(value, UriKind.RelativeOrAbsolute);
                    var sourcePath = Path.GetDirectoryName(fileName);

                    // Relative values resolve against the page's folder, so page
                    // C:\site\index.html with value app.package gives C:\site\app.package.
                    // Absolute URIs that aren't file URIs leave sourceFileName null.
                    string sourceFileName = null; // local file system path
                    if (sourceUri.IsAbsoluteUri) {
                        // Not a local file?
                        if (sourceUri.IsFile) {
                            sourceFileName = sourceUri.LocalPath;
                        }
                    }
                    else {
                        // Local file
                        sourceFileName = Path.Combine(sourcePath, value);
                    }

                    // Is the file a package?
                    if (Package.IsZipFile(sourceFileName)) {
                        log.Debug(CultureInfo.InvariantCulture, "Found package: {0}.", sourceFileName);

                        var package = Package.Create(sourceFileName);

                        // Build a strong name signed version of the external package.
                        var targetFilePath = DiskStorage.RootStorage.GetFullPath(DiskStorage.RootStorage.GetNewName(".package"));
                        var targetUri = new Uri(targetFilePath);

                        // The copy is built with the media type hint fixed to true. It is saved to
                        // a new .package file under root storage and referenced by that file's
                        // URI.
                        var builder = new PackageBuilder(package);
                        var settings = PackageBuilderSettings.Create(config, Platform.Desktop, true);
                        log.Trace(CultureInfo.InvariantCulture, "Saving strong named package ...");
                        builder.Save(settings, targetFilePath);
                        log.Trace(CultureInfo.InvariantCulture, "Saved.");

                        // Change the source property to point to a local file.
                        var dest = new StringBuilder();
                        // The captured text is replaced by the copy's file URI in the text as the
                        // earlier replacements left it: the text before group.Index + shift, then
                        // the URI, then the text after the captured value. For Source="a.package"
                        // the group starts at 8 with length 9, so the quotes survive.
                        dest.Append(source, 0, group.Index + shift);
                        dest.Append(targetUri);
                        StringBuilderHelper.AppendSubstring(dest, source, group.Index + shift + group.Length);
                        shift += dest.Length - source.Length;

                        // Cache modified document
                        modifiedDocuments[url] = source = dest.ToString();
                    }
                    else {
                        log.Trace(CultureInfo.InvariantCulture, "Not a valid package: {0}.", sourceFileName);
                    }
                }
            }
        }
        catch (Exception ex) {
            // Any failure is logged with the page URL and raised through Error, and navigation
            // itself isn't stopped.
            var message = string.Format(CultureInfo.InvariantCulture, "Unable to process \"{0}\".", url);
            log.Error(message, ex);
            OnError(ex);
        }
    }

    private bool ShouldIntercept(string url, byte[] postData) {
        Uri uri;

        if ((postData == null)
            && (Uri.TryCreate(url, UriKind.Absolute, out uri))
            && (uri.LocalPath.EndsWith(".package", StringComparison.OrdinalIgnoreCase))
            && !downloadQueue.IsHosted(url)) {
            return true;
        }

        return false;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns the <see cref="cEXWB"/>.
    /// </summary>
    public cEXWB GetBrowser() {
        return browser;
    }

    #endregion

    #region Helpers

    private sealed partial class DownloadRequest {
        /// <summary>
        /// This is the original request URL. Its LocalPath names the stored file, and GetPartUrl
        /// builds the part URLs from it.
        /// </summary>
        public Uri SourceUri;
    }

    private sealed partial class DownloadResultHolder {
        /// <summary>
        /// It wraps the completion args so that its Predicate can be handed to FirstOrDefault over
        /// the pending URL list.
        /// </summary>
        public DownloadCompletedEventArgs Args;
    }

    private sealed partial class PendingDownload {
        /// <summary>
        /// These fields are the shared state for one entry-point package waiting on its parts: the
        /// browser request to answer, the builder collecting parts, the original bytes, the result
        /// file name and the part URLs still outstanding.
        /// </summary>
        private AsynchDownloadRequestEventArgs request;
        private PackageBuilder builder;
        private byte[] package;
        private string fileName;
        private List<string> urls;
    }

    #endregion

    #region Fields

    /// <summary>
    /// The logger is static, so every host writes to the same logger.
    /// </summary>
    private static Logger log = LogManager.GetLogger("Pnp.Modules.InBrowserNavigation");

    private Config config;

    //the web browser control
    private cEXWB browser;

    //queue for the downloads handled by the host
    private DownloadQueue downloadQueue;

    //code that is injected into an HTML loaded by BrowserHost
    private string hostingCode;

    /// <summary>
    /// It maps a page URL to its rewritten HTML. Entries are filled before navigation and removed
    /// one at a time when that navigation completes.
    /// </summary>
    private Dictionary<string, string> modifiedDocuments = new Dictionary<string, string>();

    #endregion
}
