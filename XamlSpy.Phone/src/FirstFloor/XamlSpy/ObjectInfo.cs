namespace FirstFloor.XamlSpy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents an dependency object wrapped with additional information about it.
    /// </summary>
    [DataContract(Name = "o")]
    public class ObjectInfo
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectInfo"/> class.
        /// </summary>
        public ObjectInfo()
        {
        }
        #endregion // Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the object identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        [DataMember(Name = "i")]
        public ObjectIdentifier Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the object, local to its parent object.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [DataMember(Name = "n")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the full name of this object's type.
        /// </summary>
        /// <value>
        /// The full type name.
        /// </value>
        [DataMember(Name = "tn")]
        public string TypeName { get; set; }

        /// <summary>
        /// Gets or sets the identifier for this type.
        /// </summary>
        /// <value>The identifier.</value>
        [DataMember(Name = "t")]
        public int TypeId { get; set; }

        /// <summary>
        /// Gets or sets the number of descendants within the visual tree.
        /// </summary>
        /// <value>
        /// The descendant count.
        /// </value>
        [DataMember(Name = "c")]
        public int DescendantCount { get; set; }

        /// <summary>
        /// Gets or sets source information.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        [DataMember(Name = "s")]
        public string SourceInfo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has
        /// a new data context.
        /// </summary>
        /// <value>
        /// True if this instance has a new data context; otherwise, false.
        /// </value>
        [DataMember(Name = "d")]
        public bool HasNewDataContext { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance  is a window that has its
        /// dispatcher threads.
        /// </summary>
        /// <value>
        /// True if this instance is a window and dispatcher; otherwise, false.
        /// </value>
        [DataMember(Name = "wd")]
        public bool IsWindowWithOwnDispatcher { get; set; }

        #endregion // Public Properties
    }
}
