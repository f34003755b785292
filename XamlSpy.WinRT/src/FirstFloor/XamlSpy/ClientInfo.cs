/*
 * Data contract describing one client. It holds identifying details such as its id, version, name
 * and platform, plus the same remote end point and remote-device pair that RpcContext holds.
 * Members use short wire names. Renaming a C# property therefore keeps the serialized form, while
 * changing a Name value breaks exchange with peers that expect the old one.
 */
using System;
using System.Runtime.Serialization;

namespace FirstFloor.XamlSpy {

    [DataContract(Name = "a")]
    public class ClientInfo {

        public ClientInfo() {
        }

        [DataMember(Name = "i")]
        public Guid ClientId { get; set; }

        [DataMember(Name = "v")]
        public string XamlSpyVersion { get; set; }

        [DataMember(Name = "n")]
        public string Name { get; set; }

        [DataMember(Name = "t")]
        public ClientType ClientType { get; set; }

        [DataMember(Name = "p")]
        public Platform Platform { get; set; }

        [DataMember(Name = "sp")]
        public string SubPlatform { get; set; }

        [DataMember(Name = "pver")]
        public string PlatformVersion { get; set; }

        [DataMember(Name = "a")]
        public string AutomationId { get; set; }

        [DataMember(Name = "tg")]
        public string Tag { get; set; }

        [DataMember(Name = "h")]
        public int MainWindowHandle { get; set; }

        [DataMember(Name = "rd")]
        public bool IsRemoteDevice { get; set; }

        [DataMember(Name = "re")]
        public string RemoteEndPoint { get; set; }
    }
}
