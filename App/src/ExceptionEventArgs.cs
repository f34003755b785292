/*
 * Event arguments carrying one exception, fixed at construction and read back only through
 * GetException.
 */
using System;

public sealed class ExceptionEventArgs : EventArgs
{
    public ExceptionEventArgs(Exception exception)
    {
        this.SetException(exception);
    }

    public Exception GetException()
    {
        return this.exception;
    }

    private void SetException(Exception exception)
    {
        this.exception = exception;
    }

    private Exception exception;
}
