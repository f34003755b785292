using System.Threading;

/// <summary>
/// Helper methods that overwrite variables through volatile reads and writes, and clear arrays.
/// </summary>
internal static class VolatileCopier
{
    private static int readSource;
    private static int writeTarget;

    static VolatileCopier()
    {
    }

    /// <summary>
    /// Overwrites a byte.
    /// </summary>
    /// <param name="source">The variable to overwrite.</param>
    public static void TransferByte(ref byte source)
    {
        source = (byte) Volatile.Read(ref readSource);
        Volatile.Write(ref writeTarget, source);
    }

    /// <summary>
    /// Overwrites an integer.
    /// </summary>
    /// <param name="source">The variable to overwrite.</param>
    public static void TransferInt(ref int source)
    {
        source = Volatile.Read(ref readSource);
        Volatile.Write(ref writeTarget, source);
    }

    /// <summary>
    /// Overwrites a long integer.
    /// </summary>
    /// <param name="source">The variable to overwrite.</param>
    public static void TransferLong(ref long source)
    {
        source = Volatile.Read(ref readSource);
        Volatile.Write(ref writeTarget, (int) source);
    }

    /// <summary>
    /// Overwrites a character.
    /// </summary>
    /// <param name="source">The variable to overwrite.</param>
    public static void TransferChar(ref char source)
    {
        source = (char) Volatile.Read(ref readSource);
        Volatile.Write(ref writeTarget, source);
    }

    /// <summary>
    /// Sets a range of elements in the array to their default value.
    /// </summary>
    /// <param name="source">The array.</param>
    /// <param name="index">The first element to clear.</param>
    /// <param name="length">The number of elements to clear.</param>
    public static void ClearRange(System.Array source, int index, int length)
    {
        System.Array.Clear(source, index, length);
    }

    /// <summary>
    /// Sets the elements of the first dimension of the array to their default value.
    /// </summary>
    /// <param name="source">The array.</param>
    public static void ClearArray(System.Array source)
    {
        ClearRange(source, 0, source.GetLength(0));
    }
}
