/*
 * Describes a property definition for transfer: its name, category and description, numeric ids
 * for the property type and owner type, a read-only flag, and the default value already converted
 * to a string.
 */
namespace FirstFloor.XamlSpy
{
    using global::System.Runtime.Serialization;

    [DataContract(Name = "p")]
    public class PropertyDefinitionInfo
    {
        [DataMember(Name = "n")]
        public string PropertyName { get; set; }

        [DataMember(Name = "c")]
        public string PropertyCategory { get; set; }

        [DataMember(Name = "de")]
        public string PropertyDescription { get; set; }

        [DataMember(Name = "t")]
        public int PropertyTypeId { get; set; }

        [DataMember(Name = "o")]
        public int OwnerTypeId { get; set; }

        [DataMember(Name = "r")]
        public bool IsReadOnly { get; set; }

        [DataMember(Name = "d")]
        public string DefaultValueString { get; set; }
    }
}
