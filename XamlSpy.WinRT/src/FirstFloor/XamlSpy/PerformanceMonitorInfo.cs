/*
 * Describes one performance monitor for transfer: a name, a PerformanceMonitorType value, and
 * title, display name and description strings, all under short data-member names.
 */
namespace FirstFloor.XamlSpy
{
    using global::System.Runtime.Serialization;

    [DataContract(Name = "pm")]
    public class PerformanceMonitorInfo
    {
        [DataMember(Name = "n")]
        public string Name { get; set; }
        
        [DataMember(Name = "t")]
        public PerformanceMonitorType Type { get; set; }

        [DataMember(Name = "ti")]
        public string Title { get; set; }

        [DataMember(Name = "dn")]
        public string DisplayName { get; set; }
        
        [DataMember(Name = "d")]
        public string Description { get; set; }
    }
}
