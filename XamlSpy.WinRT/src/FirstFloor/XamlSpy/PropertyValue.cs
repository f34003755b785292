/*
 * Pairs a property name with its current value as an untyped object, plus the kind of source that
 * supplied the value and a text description of that source.
 */
namespace FirstFloor.XamlSpy
{
    using global::System.Runtime.Serialization;

    [DataContract(Name = "v")]
    public class PropertyValue
    {
        [DataMember(Name = "n")]
        public string PropertyName { get; set; }

        [DataMember(Name = "v")]
        public object Value { get; set; }

        [DataMember(Name = "t")]
        public PropertyValueSource Source { get; set; }

        [DataMember(Name = "d")]
        public string SourceDescription { get; set; }
    }
}
