/*
 * Builds the "address:port" id of an end point, the form P2PConnection.ConnectAsync takes.
 */
using System.Globalization;

internal static class IdBuilder {
    public static string Build(string address, int port) {
        return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", address, port);
    }
}
