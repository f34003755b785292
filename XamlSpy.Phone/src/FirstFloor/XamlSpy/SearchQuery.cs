namespace FirstFloor.XamlSpy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a search query.
    /// </summary>
    [DataContract(Name = "sq")]
    public class SearchQuery
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchQuery" /> class.
        /// </summary>
        public SearchQuery()
        {
        }

        /// <summary>
        /// Gets or sets the search term.
        /// </summary>
        [DataMember(Name = "t")]
        public string SearchTerm { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is an
        /// exact match search.
        /// </summary>
        [DataMember(Name = "e")]
        public bool SearchExact { get; set; }

        /// <summary>
        /// Gets or sets the maximum results.
        /// </summary>
        [DataMember(Name = "m")]
        public int MaxResults { get; set; }
    }
}
