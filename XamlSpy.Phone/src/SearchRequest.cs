/*
 * What UIService's instance search looks for: element names (null for any) and at most how many.
 */
using System.Collections.Generic;

internal sealed class SearchRequest {
    public ICollection<string> Names { get; set; }

    public int MaxResults { get; set; }
}
