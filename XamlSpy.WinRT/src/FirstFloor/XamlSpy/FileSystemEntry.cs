/*
 * Adds a content type, a size, an optional compressed size and optional timestamps to a path and
 * file flag. The nullable members let an entry leave out values it lacks. Size has no null form
 * and defaults to zero.
 */
using System;
using System.Runtime.Serialization;

namespace FirstFloor.XamlSpy {

    [DataContract(Name = "fse")]
    public class FileSystemEntry : FileSystemEntryInfo {

        public FileSystemEntry() {
        }

        [DataMember(Name = "t")]
        public string ContentType { get; set; }

        [DataMember(Name = "s")]
        public long Size { get; set; }

        [DataMember(Name = "cs")]
        public long? CompressedSize { get; set; }

        [DataMember(Name = "c")]
        public DateTime? CreationTime { get; set; }

        [DataMember(Name = "a")]
        public DateTime? LastAccessTime { get; set; }

        [DataMember(Name = "w")]
        public DateTime? LastWriteTime { get; set; }
    }
}
