/*
 * Immutable pair that ConverterResolver uses to keep each interface type next to its TypeInfo
 * while querying; equality and hashing compare both parts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class TypeInfoPair<T0, T1>
{
	public TypeInfoPair(T0 first, T1 typeInfo)
	{
		this.first = first;
		this.typeInfo = typeInfo;
	}

	public T0 GetFirst()
	{
		return this.first;
	}

	public T1 GetTypeInfo()
	{
		return this.typeInfo;
	}

	public override bool Equals(object obj)
	{
		return obj is TypeInfoPair<T0, T1> && EqualityComparer<T0>.Default.Equals(this.first, (obj as TypeInfoPair<T0, T1>).first) && EqualityComparer<T1>.Default.Equals(this.typeInfo, (obj as TypeInfoPair<T0, T1>).typeInfo);
	}

	public override int GetHashCode()
	{
		// Combines the two hashes as (seed + hash of first) × multiplier + hash of second, so
		// swapping the parts usually changes the result.
		return (-829713072 + EqualityComparer<T0>.Default.GetHashCode(this.first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.typeInfo);
	}

	public override string ToString()
	{
		// Prints "(first, typeInfo)" using the current culture.
		return string.Format(null, "({0}, {1})", new object[]
		{
			this.first,
			this.typeInfo
		});
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0 first;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T1 typeInfo;
}
