/*
 * Builds the "address:port" id of an end point, the form P2PConnection.ConnectAsync takes.
 */
using System;
using System.Globalization;

internal static class IdBuilder {
    public static string Build(string address, int port) {
        if (string.IsNullOrEmpty(address)) {
            throw new ArgumentNullException("address");
        }
        if (port < 1 || port > 65535) {
            throw new ArgumentOutOfRangeException("port");
        }
        return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", address, port);
    }
}
