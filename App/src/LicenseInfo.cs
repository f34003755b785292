using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using FirstFloor.XamlSpy.IO;

/// <summary>
/// Holds the license of the product.
/// </summary>
internal sealed partial class LicenseInfo
{
    private LicenseKind licenseType;
    private string licenseKey;
    private bool isExpired;
    private DateTime issuedOn;
    private DateTime expiresOn;
    private string signature;
    private string token;

    private LicenseInfo()
    {
    }

    private static readonly DateTime xmlNote = new DateTime(2016, 1, 18);

    internal static readonly string LicensePath = Path.Combine(IOUtility.GetAppDataFolder(null), ResourceStringReader.DecodeString(1753702414));
    private static readonly int[] messageFormat = new int[] { 12, 93, 3, 123, 211, 44, 201, 92 };
    private static readonly DateTime termsRevisionDate = GetCreationDate();
    private static List<string> eval = new List<string>(new string[] { ResourceStringReader.DecodeString(1753702456), ResourceStringReader.DecodeString(1753703243), ResourceStringReader.DecodeString(1753703302), ResourceStringReader.DecodeString(1753703121), ResourceStringReader.DecodeString(1753705836), ResourceStringReader.DecodeString(1753705919), ResourceStringReader.DecodeString(1753705674), ResourceStringReader.DecodeString(1753706245) });
    private static LicenseInfo current = LoadLicense();

    /// <summary>
    /// Gets the license type.
    /// </summary>
    public LicenseKind LicenseType()
    {
        return licenseType;
    }

    /// <summary>
    /// Sets the license type.
    /// </summary>
    private void SetLicenseType(LicenseKind value)
    {
        licenseType = value;
    }

    /// <summary>
    /// Gets the license key.
    /// </summary>
    public string LicenseKey()
    {
        return licenseKey;
    }

    /// <summary>
    /// Sets the license key.
    /// </summary>
    private void SetLicenseKey(string value)
    {
        licenseKey = value;
    }

    /// <summary>
    /// Gets a value indicating if the license has expired.
    /// </summary>
    public bool IsExpired()
    {
        return isExpired;
    }

    /// <summary>
    /// Sets a value indicating if the license has expired.
    /// </summary>
    private void SetExpired(bool value)
    {
        isExpired = value;
    }

    /// <summary>
    /// Gets the date the license was issued on.
    /// </summary>
    public DateTime IssuedOn()
    {
        return issuedOn;
    }

    /// <summary>
    /// Sets the date the license was issued on.
    /// </summary>
    private void SetIssuedOn(DateTime value)
    {
        issuedOn = value;
    }

    /// <summary>
    /// Gets the expire date of the license.
    /// </summary>
    public DateTime ExpiresOn()
    {
        return expiresOn;
    }

    /// <summary>
    /// Sets the expire date of the license.
    /// </summary>
    private void SetExpiresOn(DateTime value)
    {
        expiresOn = value;
    }

    /// <summary>
    /// Gets the signature of the license.
    /// </summary>
    public string Signature()
    {
        return signature;
    }

    /// <summary>
    /// Sets the signature of the license.
    /// </summary>
    private void SetSignature(string value)
    {
        signature = value;
    }

    /// <summary>
    /// Gets the token of the license.
    /// </summary>
    public string Token()
    {
        return token;
    }

    /// <summary>
    /// Sets the token of the license.
    /// </summary>
    private void SetToken(string value)
    {
        token = value;
    }

    /// <summary>
    /// Gets a value indicating whether this is a full license that has not expired.
    /// </summary>
    public bool IsFullLicense()
    {
        return (LicenseType() == LicenseKind.Trial || LicenseType() == LicenseKind.Offline) && !IsExpired();
    }

    /// <summary>
    /// Gets the days remaining, or <c>0</c> if the license has expired.
    /// </summary>
    public int DaysRemaining()
    {
        if (IsExpired() || ExpiresOn() < DateTime.Now)
        {
            return 0;
        }
        return (int)(ExpiresOn() - DateTime.Now).TotalDays + 1;
    }

    /// <summary>
    /// Gets the current active license for the product.
    /// </summary>
    public static LicenseInfo Current()
    {
        return current;
    }

    /// <summary>
    /// Sets the current active license for the product.
    /// </summary>
    internal static void SetCurrent(LicenseInfo value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(ResourceStringReader.DecodeString(1753706064));
        }
        current = value;
    }

    /// <summary>
    /// Creates a license from a specified license key.
    /// </summary>
    /// <param name="licenseKey">The license key.</param>
    /// <returns>The license.</returns>
    public static LicenseInfo Create(string licenseKey)
    {
        object[] arguments = new object[1];
        arguments[0] = licenseKey;
        return (LicenseInfo)ResourceProvider.CreateHandle().InvokeMethod(ResourceProvider.OpenResourceStream(), "", arguments);
    }

    /// <summary>
    /// Gets a value indicating whether the license has expired.
    /// </summary>
    public bool IsExpiredNow()
    {
        return IsExpired();
    }

    private static void FromXElement(XElement element, string[] eval)
    {
        object[] arguments = new object[2];
        arguments[0] = element;
        arguments[1] = eval;
        ResourceProvider.CreateHandle().CallMethod(ResourceProvider.OpenResourceStream(), "", arguments);
    }

    private static LicenseInfo LoadLicense()
    {
        return (LicenseInfo)ResourceProvider.CreateHandle().InvokeMethod(ResourceProvider.OpenResourceStream(), "rQ*\"!^qmn*", null);
    }

    internal static LicenseInfo LoadDefault()
    {
        return (LicenseInfo)ResourceProvider.CreateHandle().InvokeMethod(ResourceProvider.OpenResourceStream(), "^XpKG^qmn*", null);
    }

    internal void Save()
    {
        object[] arguments = new object[1];
        arguments[0] = this;
        ResourceProvider.CreateHandle().CallMethod(ResourceProvider.OpenResourceStream(), "", arguments);
    }

    private static LicenseInfo Decrypt()
    {
        return (LicenseInfo)ResourceProvider.CreateHandle().InvokeMethod(ResourceProvider.OpenResourceStream(), "J)A8d^qmn*", null);
    }

    private static DateTime GetCreationDate()
    {
        return (DateTime)ResourceProvider.CreateHandle().InvokeMethod(ResourceProvider.OpenResourceStream(), "5g%*e^qmn*", null);
    }

    private static DateTime? GetExpireDate()
    {
        return (DateTime?)ResourceProvider.CreateHandle().InvokeMethod(ResourceProvider.OpenResourceStream(), "/^hYZ^qmn*", null);
    }

    private static void SetCreationDate(DateTime value)
    {
        object[] arguments = new object[1];
        arguments[0] = value;
        ResourceProvider.CreateHandle().CallMethod(ResourceProvider.OpenResourceStream(), "", arguments);
    }

    private static DateTime? GetLastOnlineDate()
    {
        return (DateTime?)ResourceProvider.CreateHandle().InvokeMethod(ResourceProvider.OpenResourceStream(), "5M3ur^qmn*", null);
    }
}
