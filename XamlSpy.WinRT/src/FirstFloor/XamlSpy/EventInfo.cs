/*
 * Pairs a full event name with an enabled flag. It is a different type from
 * System.Reflection.EventInfo.
 */
using System.Runtime.Serialization;

namespace FirstFloor.XamlSpy {

    [DataContract(Name = "ei")]
    public class EventInfo {

        public EventInfo() {
        }

        [DataMember(Name = "n")]
        public string FullEventName { get; set; }

        [DataMember(Name = "e")]
        public bool Enabled { get; set; }
    }
}
