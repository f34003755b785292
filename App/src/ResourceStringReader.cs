using System.Globalization;

/// <summary>
/// The obfuscator's string lookup. The strings it hid are not part of this build, so every lookup
/// gives "_" and the id.
/// </summary>
internal static class ResourceStringReader
{
    public static string DecodeString(int id)
    {
        return "_" + id.ToString(CultureInfo.InvariantCulture);
    }
}
