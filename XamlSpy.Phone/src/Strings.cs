/*
 * The status texts that the service shows in the app.
 */
internal static class Strings {
    public const string Service_NoRemoteHost = "No remote host is set for the XAML Spy service.";

    public const string Service_FailedToStart = "The XAML Spy service failed to start: {0}";
}
