/*
 * Lazily walks the subtree under root and keeps elements that match the query through the matcher.
 * It converts up to query.MaxResults of them to ObjectInfo in walk order.
 */
namespace FirstFloor.XamlSpy.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Windows.UI.Xaml;

    #region UIService
    public partial class UIService : RpcService
    {
        private IEnumerable<ObjectInfo> SearchElements(SearchQuery query, Func<string, string, bool> matcher, DependencyObject root)
        {
            // Take ends the walk once MaxResults matches are found, and nothing runs until the
            // caller enumerates.
            var result = TreeEnumerables.EnumerateSubtree(root)
                .Where(item => MatchesSearch(item, query, matcher))
                .Take(query.MaxResults);

            foreach (var item in result)
            {
                yield return XamlSpyInfoExtensions.ToObjectInfo(item);
            }
        }
    }
    #endregion
}
