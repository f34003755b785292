/*
 * Event data carrying an integer code and a message string, both fixed at construction because
 * their setters are private and only the constructor calls them.
 */
using System;

internal sealed class CodeMessageEventArgs : EventArgs
{
    private int code;

    private string message;

    public CodeMessageEventArgs(int code, string message)
    {
        this.SetCode(code);
        this.SetMessage(message);
    }

    public int GetCode()
    {
        return this.code;
    }

    private void SetCode(int value)
    {
        this.code = value;
    }

    public string GetMessage()
    {
        return this.message;
    }

    private void SetMessage(string value)
    {
        this.message = value;
    }
}
