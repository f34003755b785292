/*
 * The client's hidden string lookups. The strings stay hidden: each id resolves to "_" and its
 * number, so the same id always gives the same text, whichever lookup asks.
 */
using System.Globalization;

internal static class StringTable
{
    public static string Get(int id)
    {
        return "_" + id.ToString(CultureInfo.InvariantCulture);
    }
}

internal static class StringDecoder
{
    public static string Decode(int id)
    {
        return StringTable.Get(id);
    }
}
