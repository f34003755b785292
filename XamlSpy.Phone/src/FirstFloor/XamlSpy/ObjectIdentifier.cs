namespace FirstFloor.XamlSpy
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents an identifier for a dependency object or an attached
    /// property on a dependency object.
    /// </summary>
    [DataContract(Name = "i")]
    public class ObjectIdentifier
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectIdentifier"/> class.
        /// </summary>
        public ObjectIdentifier()
        {
        }
        #endregion // Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the dependency id.
        /// </summary>
        /// <value>
        /// The dependency id.
        /// </value>
        [DataMember(Name = "i")]
        public Guid DependencyId { get; set; }

        /// <summary>
        /// Gets or sets the full path of the attached property, or null if this identifier
        /// refers to a visual tree element.
        /// </summary>
        /// <value>
        /// The full path of the attached property, or null if this
        /// identifier refers to a visual tree element.
        /// </value>
        [DataMember(Name = "p")]
        public string PropertyPath { get; set; }

        #endregion // Public Properties
    }
}
