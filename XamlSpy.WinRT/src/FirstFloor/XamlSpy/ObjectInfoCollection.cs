/*
 * Groups an array of ObjectInfo items under the Guid of their parent, so they travel as one data
 * contract.
 */
namespace FirstFloor.XamlSpy
{
    using global::System;
    using global::System.Runtime.Serialization;

    [DataContract(Name = "oc")]
    public class ObjectInfoCollection
    {
        [DataMember(Name = "p")]
        public Guid ParentId { get; set; }

        [DataMember(Name = "i")]
        public ObjectInfo[] Items { get; set; }
    }
}
