namespace FirstFloor.XamlSpy
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents information about a base type.
    /// </summary>
    [DataContract(Name = "bt")]
    public partial class BaseTypeDefinitionInfo
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseTypeDefinitionInfo"/> class.
        /// </summary>
        public BaseTypeDefinitionInfo()
        {
        }
        #endregion // Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the identifier for this type.
        /// </summary>
        [DataMember(Name = "i")]
        public int TypeId { get; set; }

        /// <summary>
        /// Gets or sets the base type identifiers.
        /// </summary>
        [DataMember(Name = "b")]
        public int[] BaseTypeIds { get; set; }
        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// Returns all base and self identifiers.
        /// </summary>
        /// <returns>
        /// An enumertion of base and self identifiers.
        /// </returns>
        public IEnumerable<int> BaseAndSelf()
        {
            yield return this.TypeId;

            if (this.BaseTypeIds != null)
            {
                foreach (int id in this.BaseTypeIds)
                {
                    yield return id;
                }
            }
        }

        /// <summary>
        /// Returns the type's own ID first, then its base type IDs in their stored order.
        /// </summary>
        public IEnumerable<int> GetTypeIds()
        {
            yield return this.TypeId;
            foreach (var id in this.BaseTypeIds)
                yield return id;
        }
        #endregion // Public Methods
    }
}
