namespace FirstFloor.XamlSpy
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a collection of objects with information, retaining the original relationship between objects
    /// and thier children.
    /// </summary>
    [DataContract(Name = "oc")]
    public class ObjectInfoCollection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectInfoCollection" /> class.
        /// </summary>
        public ObjectInfoCollection()
        {
        }

        /// <summary>
        /// Gets or sets the parent id.
        /// </summary>
        [DataMember(Name = "p")]
        public Guid ParentId { get; set; }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        [DataMember(Name = "i")]
        public ObjectInfo[] Items { get; set; }
    }
}
