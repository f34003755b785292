/*
 * The obfuscator's string table of the extension. Its strings are hidden and stay so: every
 * lookup returns "_" + id, and the files that must agree with a hidden name (the
 * ToolWindowStrings resource and keys, the NLog configuration file) use that same form.
 */
using System.Globalization;

internal static class StringDecoder
{
    public static string GetString(int id)
    {
        return "_" + id.ToString(CultureInfo.InvariantCulture);
    }
}
