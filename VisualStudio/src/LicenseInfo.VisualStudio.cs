/*
 * What the extension asks of the licence that 005's LicenseInfo (linked in) lacks: the licensee,
 * company, edition and active-licence check. Like every licence body they run in the obfuscator's
 * interpreter that ResourceHandle stands in for (PLAN decision 3), so they are refused as the rest is.
 */
internal sealed partial class LicenseInfo
{
    public string GetUserName()
    {
        return (string)ResourceProvider.CreateHandle().InvokeMethod(ResourceProvider.OpenResourceStream(), "", new object[] { this });
    }

    public string GetCompany()
    {
        return (string)ResourceProvider.CreateHandle().InvokeMethod(ResourceProvider.OpenResourceStream(), "", new object[] { this });
    }

    public LicenseType GetEdition()
    {
        return (LicenseType)ResourceProvider.CreateHandle().InvokeMethod(ResourceProvider.OpenResourceStream(), "", new object[] { this });
    }

    public bool HasActiveLicense()
    {
        return (bool)ResourceProvider.CreateHandle().InvokeMethod(ResourceProvider.OpenResourceStream(), "", new object[] { this });
    }
}
