/*
 * Carries one chunk of bytes together with the total size of the file it came from.
 */
using System.Runtime.Serialization;

namespace FirstFloor.XamlSpy {

    [DataContract(Name = "fb")]
    public class FilePage {

        public FilePage() {
        }

        [DataMember(Name = "s")]
        public long TotalFileSize { get; set; }

        [DataMember(Name = "d")]
        public byte[] Data { get; set; }
    }
}
