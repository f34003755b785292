namespace FirstFloor.XamlSpy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a property value.
    /// </summary>
    [DataContract(Name = "v")]
    public class PropertyValue
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyValue"/> class.
        /// </summary>
        public PropertyValue()
        {
        }
        #endregion // Constructors

        #region Public Properties
        /// <summary>
        /// Gets or sets the name of this property.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [DataMember(Name = "n")]
        public string PropertyName { get; set; }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        [DataMember(Name = "v")]
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the source of this property value.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        [DataMember(Name = "t")]
        public PropertyValueSource Source { get; set; }

        /// <summary>
        /// Gets or sets the source description.
        /// </summary>
        /// <value>
        /// The source description.
        /// </value>
        [DataMember(Name = "d")]
        public string SourceDescription { get; set; }
        #endregion // Public Properties
    }
}
