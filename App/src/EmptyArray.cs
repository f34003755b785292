/*
 * It holds one shared, zero-length array per element type, for reuse instead of allocating.
 */
using System.CodeDom;

internal static class EmptyArray<T>
{
	public static readonly T[] Empty = new T[0];
}
