namespace FirstFloor.XamlSpy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents information about a property.
    /// </summary>
    [DataContract(Name = "p")]
    public class PropertyDefinitionInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyDefinitionInfo"/> class.
        /// </summary>
        public PropertyDefinitionInfo()
        {
        }

        /// <summary>
        /// Gets or sets the name of this property.
        /// </summary>
        [DataMember(Name = "n")]
        public string PropertyName { get; set; }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        [DataMember(Name = "c")]
        public string PropertyCategory { get; set; }

        /// <summary>
        /// Gets or sets the property description.
        /// </summary>
        /// <value>
        /// The property description.
        /// </value>
        [DataMember(Name = "de")]
        public string PropertyDescription { get; set; }

        /// <summary>
        /// Gets or sets the identifier for this type.
        /// </summary>
        [DataMember(Name = "t")]
        public int PropertyTypeId { get; set; }

        /// <summary>
        /// Gets or sets the identifier for the type that declared this property (and therefore the dependency object this property belongs to).
        /// </summary>
        [DataMember(Name = "o")]
        public int OwnerTypeId { get; set; }

        /// <summary>
        /// Gets or sets an indication whether this property is read-only.
        /// </summary>
        [DataMember(Name = "r")]
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Gest or sets a value containing the default value of the property.
        /// </summary>
        [DataMember(Name = "d")]
        public string DefaultValueString { get; set; }
    }
}
