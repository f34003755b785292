/*
 * Stand-in for the csExWB browser control (see cEXWB.cs): its event handlers and event arguments,
 * with the field names the desktop app reads and writes.
 */
using System;

namespace csExWB
{
    public delegate void BeforeNavigate2EventHandler(object sender, BeforeNavigate2EventArgs e);
    public delegate void CommandStateChangeEventHandler(object sender, CommandStateChangeEventArgs e);
    public delegate void DocumentCompleteEventHandler(object sender, DocumentCompleteEventArgs e);
    public delegate void ProgressChangeEventHandler(object sender, ProgressChangeEventArgs e);
    public delegate void ScriptErrorEventHandler(object sender, ScriptErrorEventArgs e);
    public delegate void SetSecureLockIconEventHandler(object sender, SetSecureLockIconEventArgs e);
    public delegate void StatusTextChangeEventHandler(object sender, StatusTextChangeEventArgs e);
    public delegate void TitleChangeEventHandler(object sender, TitleChangeEventArgs e);
    public delegate void AuthenticateEventHandler(object sender, AuthenticateEventArgs e);
    public delegate void NavigateComplete2EventHandler(object sender, NavigateComplete2EventArgs e);
    public delegate void AsynchDownloadRequestEventHandler(object sender, AsynchDownloadRequestEventArgs e);

    public class BeforeNavigate2EventArgs : EventArgs
    {
        public string url;
        public bool istoplevel;
        public bool Cancel;
    }

    public class CommandStateChangeEventArgs : EventArgs
    {
    }

    public class DocumentCompleteEventArgs : EventArgs
    {
        public object browser;
        public string url;
        public bool istoplevel;
    }

    public class ProgressChangeEventArgs : EventArgs
    {
        public int progress;
        public int progressmax;
    }

    public class ScriptErrorEventArgs : EventArgs
    {
        public int lineNumber;
        public int characterNumber;
        public string errorMessage;
        public int errorCode;
    }

    public class SetSecureLockIconEventArgs : EventArgs
    {
        public int securelockicon;
    }

    public class StatusTextChangeEventArgs : EventArgs
    {
        public string text;
    }

    public class TitleChangeEventArgs : EventArgs
    {
    }

    public class AuthenticateEventArgs : EventArgs
    {
        public string username;
        public string password;
        public bool handled;
    }

    public class NavigateComplete2EventArgs : EventArgs
    {
        public string url;
    }

    /// <summary>
    /// A download the browser asks its host about. A host that sets ClientHandled answers later
    /// with one of the three calls; the stand-in hands that answer to the control that asked.
    /// </summary>
    public class AsynchDownloadRequestEventArgs : EventArgs
    {
        private readonly Action<AsynchDownloadRequestEventArgs> answered;

        public AsynchDownloadRequestEventArgs(string url, byte[] post, bool needFileName, Action<AsynchDownloadRequestEventArgs> answered)
        {
            Url = url;
            Post = post;
            NeedFileName = needFileName;
            this.answered = answered;
        }

        public string Url { get; }

        public byte[] Post { get; }

        public bool NeedFileName { get; }

        public bool ClientHandled { get; set; }

        /// <summary>The HRESULT the download was cancelled with, or 0.</summary>
        public int CancelCode { get; private set; }

        public byte[] Data { get; private set; }

        public string FileName { get; private set; }

        /// <summary>The local file holding the data, when the browser asked for a file name.</summary>
        public string FilePath { get; private set; }

        public void CancelDownloadRequest(int hresult)
        {
            CancelCode = hresult;
            answered?.Invoke(this);
        }

        public void DownloadCompleted(byte[] data, string url, string fileName)
        {
            Data = data;
            FileName = fileName;
            answered?.Invoke(this);
        }

        public void DownloadCompletedNeedFileName(string url, string fileName, string path)
        {
            FileName = fileName;
            FilePath = path;
            answered?.Invoke(this);
        }
    }
}
