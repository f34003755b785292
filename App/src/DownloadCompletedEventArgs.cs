/*
 * Result, Data and IsValid call RaiseExceptionIfNecessary first, so reading them after an error or
 * a cancellation throws.
 */
using System;
using System.ComponentModel;

/// <summary>
/// Carries a download's result text, bytes and validity flag; Url is readable even when the
/// download failed.
/// </summary>
public sealed class DownloadCompletedEventArgs : AsyncCompletedEventArgs
{
    private string result;
    private byte[] data;
    private bool isValid;
    private string url;
    public DownloadCompletedEventArgs(string url, string result, byte[] data, bool isValid, Exception error, bool cancelled, object userState)
        : base(error, cancelled, userState)
    {
        // The URL is stored through the private SetUrl; the other values are assigned directly.
        this.SetUrl(url);
        this.result = result;
        this.data = data;
        this.isValid = isValid;
    }

    public string Url()
    {
        return this.url;
    }

    private void SetUrl(string value)
    {
        this.url = value;
    }

    public string Result()
    {
        // AsyncCompletedEventArgs throws a TargetInvocationException wrapping Error when the
        // download failed, or InvalidOperationException when it was cancelled.
        base.RaiseExceptionIfNecessary();
        return this.result;
    }

    public byte[] Data()
    {
        base.RaiseExceptionIfNecessary();
        return this.data;
    }

    public bool IsValid()
    {
        base.RaiseExceptionIfNecessary();
        return this.isValid;
    }
}
