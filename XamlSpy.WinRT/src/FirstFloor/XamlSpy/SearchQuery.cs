/*
 * Carries a search request: the search term, whether it must match exactly, and a maximum result
 * count, under one-letter data-member names.
 */
namespace FirstFloor.XamlSpy
{
    using global::System.Runtime.Serialization;

    [DataContract(Name = "sq")]
    public class SearchQuery
    {
        [DataMember(Name = "t")]
        public string SearchTerm { get; set; }

        [DataMember(Name = "e")]
        public bool SearchExact { get; set; }

        [DataMember(Name = "m")]
        public int MaxResults { get; set; }
    }
}
