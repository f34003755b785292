/*
 * Error texts of the client's session services.
 */
internal static class ErrorMessages
{
    public static string ClientServiceNotRunning
    {
        get { return "The client service is not running: the app is not registered with the desktop tool."; }
    }

    /// <summary>
    /// A format string whose {0} placeholder is filled with the client, for example by
    /// string.Format, before the text is shown.
    /// </summary>
    public static string ClientIsNotBeingInitiatedErrorMessageFormat
    {
        get { return "No connection to client {0} is being initiated."; }
    }
}

internal static class Strings
{
    /// <summary>
    /// Each getter returns a fixed English text; nothing here is localized.
    /// </summary>
    public static string NotSupported_TemplateChange
    {
        get { return "The control's template can't be changed once it is applied."; }
    }
}
