/*
 * Connection settings given to the app on its command line by the tool that started it, in the
 * form ClientRecord writes, as the phone client reads it too: address|port|password|Yes.
 */
using System;

internal sealed class AppHost
{
    private readonly ClientRecord record;

    private AppHost(ClientRecord record)
    {
        this.record = record;
    }

    /// <summary>
    /// The first command-line argument that reads as an enabled record, or null.
    /// </summary>
    public static AppHost TryGetFromCommandLine()
    {
        foreach (var argument in Environment.GetCommandLineArgs()) {
            ClientRecord record;
            if (ClientRecord.TryParse(argument, out record) && record.IsEnabled()) {
                return new AppHost(record);
            }
        }
        return null;
    }

    public string GetAddress()
    {
        return record.GetAddress();
    }

    public int GetPort()
    {
        return record.GetPort();
    }

    public string GetPassword()
    {
        return record.GetPassword();
    }
}
