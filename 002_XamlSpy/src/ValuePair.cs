/*
 * Immutable pair of two values compared by value: equal parts give equal pairs and equal hash
 * codes, and ToString prints "(first, second)".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ValuePair<T0, T1>
{
	public ValuePair(T0 first, T1 second)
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
		// The as-casts cannot yield null here because the is-check has already passed.
		return obj is ValuePair<T0, T1> && EqualityComparer<T0>.Default.Equals(this.first, (obj as ValuePair<T0, T1>).first) && EqualityComparer<T1>.Default.Equals(this.second, (obj as ValuePair<T0, T1>).second);
	}

	public override int GetHashCode()
	{
		// A null part hashes as 0 through the default comparer, so null parts need no special
		// case.
		return (81965104 + EqualityComparer<T0>.Default.GetHashCode(this.first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.second);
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
