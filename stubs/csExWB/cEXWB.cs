/*
 * Stand-in for the csExWB browser control, a Windows Forms host of the Internet Explorer ActiveX
 * control that no registry serves. It renders nothing and runs no script: a navigation raises the
 * control's events (before-navigate, the download request the host may take over, navigate-complete,
 * title, status and command state), keeps a back/forward history and shows the address and any
 * answer as text. Script calls throw NotSupportedException, as for a document that is not there.
 * This file holds the members; cEXWB.Control.cs makes it a Windows Forms control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IfacesEnumsStructsClasses;

namespace csExWB
{
    public partial class cEXWB
    {
        private readonly List<string> history = new List<string>();
        private int position = -1;
        private int zoom = 100;

        // DocumentComplete, ScriptError and WBAuthenticate come from a loaded document or a server's
        // challenge, which the stand-in never has.
#pragma warning disable CS0067
        public event BeforeNavigate2EventHandler BeforeNavigate2;
        public event CommandStateChangeEventHandler CommandStateChange;
        public event DocumentCompleteEventHandler DocumentComplete;
        public event ProgressChangeEventHandler ProgressChange;
        public event ScriptErrorEventHandler ScriptError;
        public event SetSecureLockIconEventHandler SetSecureLockIcon;
        public event StatusTextChangeEventHandler StatusTextChange;
        public event TitleChangeEventHandler TitleChange;
        public event AuthenticateEventHandler WBAuthenticate;
        public event AsynchDownloadRequestEventHandler DownloadRequestAsynch;
        public event NavigateComplete2EventHandler NavigateComplete2;
        public event CancelEventHandler WBTopLevelOnUnload;
#pragma warning restore CS0067

        public bool CanGoBack => position > 0;

        public bool CanGoForward => position < history.Count - 1;

        public string DocumentTitle { get; private set; } = string.Empty;

        public object ObjectForScripting { get; set; }

        public bool UseInternalDownloadManager { get; set; }
        public bool DownloadActiveX { get; set; }
        public bool DownloadFrames { get; set; }
        public bool DownloadImages { get; set; }
        public bool DownloadJava { get; set; }
        public bool DownloadScripts { get; set; }
        public bool DownloadSounds { get; set; }
        public bool DownloadVideo { get; set; }
        public bool OffLine { get; set; }
        public bool RegisterAsBrowser { get; set; }
        public bool RegisterAsDropTarget { get; set; }
        public bool RegisterForInternalDragDrop { get; set; }
        public bool ScrollBarsEnabled { get; set; }
        public bool SendSourceOnDocumentCompleteWBEx { get; set; }
        public bool Silent { get; set; }
        public int WBDOCDOWNLOADCTLFLAG { get; set; }
        public int WBDOCHOSTUIDBLCLK { get; set; }
        public int WBDOCHOSTUIFLAG { get; set; }

        public void Navigate(string url)
        {
            Navigate2(url);
        }

        /// <summary>Navigates to the address url stands for, dropping the forward history.</summary>
        public void Navigate2(string url)
        {
            url = Address(url);
            if (Open(url))
            {
                history.RemoveRange(position + 1, history.Count - position - 1);
                history.Add(url);
                position = history.Count - 1;
                RaiseCommandStateChange();
            }
        }

        public void GoBack()
        {
            if (CanGoBack && Open(history[position - 1]))
            {
                position--;
                RaiseCommandStateChange();
            }
        }

        public void GoForward()
        {
            if (CanGoForward && Open(history[position + 1]))
            {
                position++;
                RaiseCommandStateChange();
            }
        }

        /// <summary>The stand-in has no home page setting: home is the empty page.</summary>
        public void GoHome()
        {
            Navigate2("about:blank");
        }

        /// <summary>Shows html as the page at url, replacing what is shown.</summary>
        public void LoadHtmlIntoBrowser(string html, string url)
        {
            Show(url + Environment.NewLine + Environment.NewLine + html);
        }

        public void SetOpticalZoomValue(int value)
        {
            zoom = value;
            ApplyZoom(zoom);
        }

        public IHTMLWindow2 GetActiveWindow2()
        {
            throw new NotSupportedException("The browser stand-in has no document window.");
        }

        public object execScript(bool topLevel, string script, string language)
        {
            throw new NotSupportedException("The browser stand-in runs no script.");
        }

        // The address the control loads for a typed one: the blank page for none, the web for one
        // without a scheme.
        private static string Address(string text)
        {
            text = (text ?? string.Empty).Trim();
            Uri uri;
            if (text.Length == 0)
            {
                return "about:blank";
            }
            if (Uri.TryCreate(text, UriKind.Absolute, out uri) && (uri.IsFile || uri.Scheme == "about" || text.Contains("://")))
            {
                return uri.AbsoluteUri;
            }
            return Uri.TryCreate("http://" + text, UriKind.Absolute, out uri) ? uri.AbsoluteUri : "about:blank";
        }

        // Raises the events of one navigation; false when a handler cancelled it.
        private bool Open(string url)
        {
            var unload = new CancelEventArgs();
            WBTopLevelOnUnload?.Invoke(this, unload);
            var before = new BeforeNavigate2EventArgs { url = url, istoplevel = true };
            BeforeNavigate2?.Invoke(this, before);
            if (before.Cancel)
            {
                return false;
            }
            ProgressChange?.Invoke(this, new ProgressChangeEventArgs { progress = 0, progressmax = 100 });
            SetSecureLockIcon?.Invoke(this, new SetSecureLockIconEventArgs { securelockicon = url.StartsWith("https:", StringComparison.OrdinalIgnoreCase) ? 1 : 0 });
            Show(url);
            if (!url.StartsWith("about:", StringComparison.OrdinalIgnoreCase))
            {
                // Every address is offered to the host as a download it may take over.
                var request = new AsynchDownloadRequestEventArgs(url, null, false, OnDownloadAnswered);
                DownloadRequestAsynch?.Invoke(this, request);
            }
            DocumentTitle = url;
            NavigateComplete2?.Invoke(this, new NavigateComplete2EventArgs { url = url });
            TitleChange?.Invoke(this, new TitleChangeEventArgs());
            ProgressChange?.Invoke(this, new ProgressChangeEventArgs { progress = 100, progressmax = 100 });
            StatusTextChange?.Invoke(this, new StatusTextChangeEventArgs { text = "Done" });
            return true;
        }

        private void RaiseCommandStateChange()
        {
            CommandStateChange?.Invoke(this, new CommandStateChangeEventArgs());
        }

        private void OnDownloadAnswered(AsynchDownloadRequestEventArgs request)
        {
            if (request.CancelCode != 0)
            {
                Show(string.Format("{0}{1}download cancelled: 0x{2:X8}", request.Url, Environment.NewLine, request.CancelCode));
            }
            else if (request.FilePath != null)
            {
                Show(request.Url + Environment.NewLine + "downloaded to " + request.FilePath);
            }
            else
            {
                Show(string.Format("{0}{1}downloaded {2} bytes as {3}", request.Url, Environment.NewLine, request.Data?.Length ?? 0, request.FileName));
            }
        }

        // Drawn by the control part; nothing to draw where the control part is absent.
        partial void Show(string text);

        partial void ApplyZoom(int percent);
    }
}
