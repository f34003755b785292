/// <summary>
/// Keeps only the top 8 bits of an ARGB integer, unshifted.
/// </summary>
internal static class ArgbHelper
{
    public static int GetAlphaByte(int value)
    {
        return (value & -16777216);
    }
}
