using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class Pair2<T0, T1>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0 v0;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T1 v1;

	[DebuggerHidden]
	public Pair2(T0 v0, T1 v1)
	{
		this.v0 = v0;
		this.v1 = v1;
	}

	public T0 First()
	{
		return this.v0;
	}

	public T1 Second()
	{
		return this.v1;
	}

	[DebuggerHidden]
	public override bool Equals(object obj)
	{
		var pair = obj as Pair2<T0, T1>;
		return pair != null && EqualityComparer<T0>.Default.Equals(this.v0, pair.v0) && EqualityComparer<T1>.Default.Equals(this.v1, pair.v1);
	}

	[DebuggerHidden]
	public override int GetHashCode()
	{
		// Combines both hashes so swapped values give different hashes.
		return (-829713072 + EqualityComparer<T0>.Default.GetHashCode(this.v0)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.v1);
	}

	[DebuggerHidden]
	public override string ToString()
	{
		// Null members format as empty text instead of throwing.
		return string.Format(StringTable.Get(1248515201), this.v0?.ToString(), this.v1?.ToString());
	}
}
