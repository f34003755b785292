/*
 * Holds two values set once at construction and treats two pairs as equal when both members match
 * under each type's default equality comparer, with a hash built from the same members.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class FirstSecondPair<T0, T1>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0 first;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T1 second;

	[DebuggerHidden]
	public FirstSecondPair(T0 first, T1 second)
	{
		this.first = first;
		this.second = second;
	}

	public T0 First()
	{
		return this.first;
	}

	public T1 Second()
	{
		return this.second;
	}

	[DebuggerHidden]
	public override bool Equals(object obj)
	{
		var pair = obj as FirstSecondPair<T0, T1>;
		// The cast yields null for a null argument or a pair with other type arguments, so those
		// compare unequal, while members that are both null count as matching.
		return pair != null && EqualityComparer<T0>.Default.Equals(this.first, pair.first) && EqualityComparer<T1>.Default.Equals(this.second, pair.second);
	}

	[DebuggerHidden]
	public override int GetHashCode()
	{
		// Combines both hashes so swapped values give different hashes.
		return (-829713072 + EqualityComparer<T0>.Default.GetHashCode(this.first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.second);
	}

	[DebuggerHidden]
	public override string ToString()
	{
		// Null members format as empty text instead of throwing.
		return string.Format(StringTable.Get(1248515201), this.first?.ToString(), this.second?.ToString());
	}
}
