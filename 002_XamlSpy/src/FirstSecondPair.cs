/*
 * Immutable pair of a first and a second value. Equals and GetHashCode look at both parts, so the
 * pair works as a dictionary key or set element when both parts do.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class FirstSecondPair<T0, T1>
{
	public FirstSecondPair(T0 first, T1 second)
	{
		this.first = first;
		this.second = second;
	}

	public T0 GetFirst()
	{
		return this.first;
	}

	public T1 GetSecond()
	{
		return this.second;
	}

	public override bool Equals(object obj)
	{
		// The is-check rejects null and any other type, so comparing with a pair of different type
		// arguments gives false.
		return obj is FirstSecondPair<T0, T1> && EqualityComparer<T0>.Default.Equals(this.first, (obj as FirstSecondPair<T0, T1>).first) && EqualityComparer<T1>.Default.Equals(this.second, (obj as FirstSecondPair<T0, T1>).second);
	}

	public override int GetHashCode()
	{
		return (-914767676 + EqualityComparer<T0>.Default.GetHashCode(this.first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.second);
	}

	public override string ToString()
	{
		return string.Format(null, "({0}, {1})", new object[]
		{
			this.first,
			this.second
		});
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0 first;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T1 second;
}
