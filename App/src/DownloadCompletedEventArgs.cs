using System;
using System.ComponentModel;

/// <summary>
/// Carries a download's result text, bytes and validity flag; Token is readable even when the
/// download failed.
/// </summary>
public sealed class DownloadCompletedEventArgs : AsyncCompletedEventArgs
{
    private string result;
    private byte[] data;
    private bool isValid;
    private string token;
    public DownloadCompletedEventArgs(string token, string result, byte[] data, bool isValid, Exception error, bool cancelled, object userState)
        : base(error, cancelled, userState)
    {
        this.SetToken(token);
        this.result = result;
        this.data = data;
        this.isValid = isValid;
    }

    public string Token()
    {
        return this.token;
    }

    private void SetToken(string value)
    {
        this.token = value;
    }

    /// <summary>
    /// Throws the stored error, or an exception if cancelled, before the result can be read.
    /// </summary>
    public string Result()
    {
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
