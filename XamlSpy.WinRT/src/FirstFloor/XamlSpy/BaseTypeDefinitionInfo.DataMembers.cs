/*
 * Pairs a type id with the ids of its base types, serialized under one-letter member names.
 */
using System.Runtime.Serialization;

namespace FirstFloor.XamlSpy {

    public partial class BaseTypeDefinitionInfo {

        public BaseTypeDefinitionInfo() {
        }

        [DataMember(Name = "i")]
        public int TypeId { get; set; }

        [DataMember(Name = "b")]
        public int[] BaseTypeIds { get; set; }
    }
}
