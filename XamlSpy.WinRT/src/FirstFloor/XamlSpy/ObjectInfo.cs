/*
 * Describes one object of an inspected tree for transfer. It holds the object's identifier, name,
 * type name, numeric type id, descendant count and source text, plus two flags about its data
 * context and about windows with their own dispatcher, all under short data-member names.
 */
namespace FirstFloor.XamlSpy
{
    using global::System;
    using global::System.Runtime.Serialization;

    [DataContract(Name = "o")]
    public class ObjectInfo
    {
        [DataMember(Name = "i")]
        public ObjectIdentifier Id { get; set; }
        
        [DataMember(Name = "n")]
        public string Name { get; set; }

        [DataMember(Name = "tn")]
        public string TypeName { get; set; }

        [DataMember(Name = "t")]
        public int TypeId { get; set; }

        [DataMember(Name = "c")]
        public int DescendantCount { get; set; }

        [DataMember(Name = "s")]
        public string SourceInfo { get; set; }

        [DataMember(Name = "d")]
        public bool HasNewDataContext { get; set; }

        [DataMember(Name = "wd")]
        public bool IsWindowWithOwnDispatcher { get; set; }
    }
}
