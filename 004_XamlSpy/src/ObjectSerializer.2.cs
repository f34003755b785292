/*
 * Builds the set of array types the serializer must know. For each exported type of its own
 * assembly that sits in a System namespace, it returns that type and its one-dimensional array
 * type. A fixed list of arrays of primitive and common types follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ObjectSerializer
{
	private static IEnumerable<Type> InitializeMgArrayTypes()
	{
		foreach (var type in typeof(ObjectSerializer).Assembly.GetExportedTypes().Where(type => null != type.Namespace && type.Namespace.StartsWith("System")))
		{
			// A type that is already an array gets no extra array type, so nesting stops at one
			// level.
			if (!type.IsArray)
			{
				yield return type.MakeArrayType();
			}
			yield return type;
		}
		yield return (typeof(bool[]));
		yield return (typeof(byte[]));
		yield return (typeof(char[]));
		yield return (typeof(DateTime[]));
		yield return (typeof(decimal[]));
		yield return (typeof(double[]));
		yield return (typeof(Guid[]));
		yield return (typeof(Int16[]));
		yield return (typeof(Int32[]));
		yield return (typeof(Int64[]));
		yield return (typeof(SByte[]));
		yield return (typeof(Single[]));
		yield return (typeof(string[]));
		yield return (typeof(TimeSpan[]));
		yield return (typeof(UInt16[]));
		yield return (typeof(UInt32[]));
		yield return (typeof(UInt64[]));
		yield return (typeof(object[]));
	}
}
