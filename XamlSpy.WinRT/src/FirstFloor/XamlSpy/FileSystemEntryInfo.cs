/*
 * Base data contract holding a path and whether it names a file; FileSystemEntry adds detail
 * fields.
 */
using System.Runtime.Serialization;

namespace FirstFloor.XamlSpy {

    [DataContract(Name = "fsei")]
    public class FileSystemEntryInfo {

        public FileSystemEntryInfo() {
        }

        [DataMember(Name = "p")]
        public string Path { get; set; }

        [DataMember(Name = "f")]
        public bool IsFile { get; set; }
    }
}
