/// <summary>
/// The kinds of licence that LicenseInfo tells apart.
/// </summary>
internal enum LicenseKind
{
    Trial,
    Offline
}
