/*
 * Data contract wrapping a single SelectionSettings value under the short member name s.
 */
using System.Runtime.Serialization;

namespace FirstFloor.XamlSpy {

    [DataContract(Name = "clientri")]
    public class ClientRegistrationInfo {

        public ClientRegistrationInfo() {
        }

        [DataMember(Name = "s")]
        public SelectionSettings SelectionSettings { get; set; }
    }
}
