/*
 * Holds a fixed pair of values that compares and hashes by both members, so two pairs built from
 * equal values act as the same key in a dictionary or hash set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class Couple<T0, T1>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0 left;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T1 right;

	[DebuggerHidden]
	public Couple(T0 left, T1 right)
	{
		this.left = left;
		this.right = right;
	}

	public T0 Left()
	{
		return this.left;
	}

	public T1 Right()
	{
		return this.right;
	}

	[DebuggerHidden]
	public override bool Equals(object obj)
	{
		// Null or an object of any other type fails the cast and compares unequal; each member
		// uses its type's default comparer, so two null members count as equal.
		var couple = obj as Couple<T0, T1>;
		return couple != null && EqualityComparer<T0>.Default.Equals(this.left, couple.left) && EqualityComparer<T1>.Default.Equals(this.right, couple.right);
	}

	[DebuggerHidden]
	public override int GetHashCode()
	{
		// Combines both hashes so swapped values give different hashes.
		return (-914767676 + EqualityComparer<T0>.Default.GetHashCode(this.left)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.right);
	}

	[DebuggerHidden]
	public override string ToString()
	{
		// Null members format as empty text instead of throwing.
		return string.Format(StringTable.Get(1248515309), this.left?.ToString(), this.right?.ToString());
	}
}
