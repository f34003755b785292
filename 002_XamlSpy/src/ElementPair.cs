/*
 * Immutable pair of two values with value semantics: two pairs are equal when both parts are equal
 * under their default comparers, and equal pairs produce equal hash codes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ElementPair<T0, T1>
{
	public ElementPair(T0 left, T1 right)
	{
		this.left = left;
		this.right = right;
	}

	public T0 GetLeft()
	{
		return this.left;
	}

	public T1 GetRight()
	{
		return this.right;
	}

	public override bool Equals(object obj)
	{
		return obj is ElementPair<T0, T1> && EqualityComparer<T0>.Default.Equals(this.left, (obj as ElementPair<T0, T1>).left) && EqualityComparer<T1>.Default.Equals(this.right, (obj as ElementPair<T0, T1>).right);
	}

	public override int GetHashCode()
	{
		// Mixes the hashes of both parts with fixed multipliers; a null part counts as hash 0
		// under the default comparer.
		return (2134038711 + EqualityComparer<T0>.Default.GetHashCode(this.left)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.right);
	}

	public override string ToString()
	{
		// A null format provider means the current culture formats each part.
		return string.Format(null, "({0}, {1})", new object[]
		{
			this.left,
			this.right
		});
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0 left;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T1 right;
}
