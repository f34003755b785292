/*
 * The client's hidden strings. Their text is not in these sources, so each lookup gives "_" and the
 * id, e.g. "_342502705".
 */
using System.Globalization;

internal static class StringTable {
    public static string Get(int id) {
        return "_" + id.ToString(CultureInfo.InvariantCulture);
    }
}
