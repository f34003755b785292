using System;
using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media;

abstract partial class DistinctExtensions : IDisposable
{
    protected static IEnumerable<T> DistinctByKey<T, T2>(IEnumerable<T> source, Func<T, T2> keySelector)
    {
        var hs = new HashSet<T2>();
        foreach(var e in source)
        {
            // HashSet.Add returns false for a key already seen, so only the first item per key is
            // yielded and source order is kept.
            if (hs.Add(keySelector(e)))
                yield return e;
        }
    }
}
