/*
 * Filters a sequence lazily so that only the first item seen for each key is kept.
 */
using System;
using System.Collections.Generic;

internal abstract partial class DistinctHelper : IDisposable
{
	public static IEnumerable<T> DistinctBy<T, TKey>(IEnumerable<T> source, Func<T, TKey> keySelector)
	{
		var seen = new Dictionary<TKey, object>();
		foreach (var item in source)
		{
			var key = keySelector(item);
			// For items with keys 1, 2, 1, the third item is skipped.
			if (seen.ContainsKey(key))
			{
				continue;
			}
			seen.Add(key, null);
			yield return item;
		}
	}

	public void Dispose()
	{
		GC.SuppressFinalize(this);
	}
}
