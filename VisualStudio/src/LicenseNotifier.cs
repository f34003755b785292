using System;

/// <summary>
/// Tells the extension's parts that the options page saved a new licence.
/// </summary>
internal static class LicenseNotifier
{
    public static event EventHandler LicenseChanged;

    public static void OnLicenseChanged()
    {
        LicenseChanged?.Invoke(null, EventArgs.Empty);
    }
}
