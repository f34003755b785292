/*
 * Identifies an object by a Guid plus a property path string, serialized as the compact data
 * contract "i".
 */
namespace FirstFloor.XamlSpy
{
    using global::System;
    using global::System.Runtime.Serialization;

    [DataContract(Name = "i")]
    public class ObjectIdentifier
    {
        [DataMember(Name = "i")]
        public Guid DependencyId { get; set; }

        [DataMember(Name = "p")]
        public string PropertyPath { get; set; }
    }
}
