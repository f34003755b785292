/*
 * The desktop tool's end point as the app's command line gives it when the tool starts the app:
 * a settings argument "address|port|password|Yes" (the form of XamlMetadata.SpyServiceSettings),
 * optionally followed by the local path of the app's package source on the desktop.
 */
using System;

internal sealed class AppHost {
    private static AppHost current;
    private static bool commandLineRead;
    private readonly string address;
    private readonly int port;
    private readonly string password;
    private readonly string localFilePath;

    public AppHost(string address, int port, string password, string localFilePath) {
        this.address = address;
        this.port = port;
        this.password = password;
        this.localFilePath = localFilePath;
    }

    public static AppHost GetCurrent() {
        return TryGetFromCommandLine();
    }

    public static AppHost TryGetFromCommandLine() {
        if (!commandLineRead) {
            current = Parse(Environment.GetCommandLineArgs());
            commandLineRead = true;
        }
        return current;
    }

    /// <summary>
    /// Finds the settings argument; the program path in front is skipped.
    /// </summary>
    internal static AppHost Parse(string[] args) {
        for (int i = 1; i < args.Length; i++) {
            ClientRecord record;
            if (ClientRecord.TryParse(args[i], out record)) {
                return new AppHost(record.GetAddress(), record.GetPort(), record.GetPassword(), i + 1 < args.Length ? args[i + 1] : null);
            }
        }
        return null;
    }

    public string GetAddress() {
        return address;
    }

    public int GetPort() {
        return port;
    }

    public string GetPassword() {
        return password;
    }

    /// <summary>
    /// The local path of the package source on the desktop, or null.
    /// </summary>
    public string GetLocalFilePath() {
        return localFilePath;
    }
}
