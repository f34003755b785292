/*
 * Data contract describing one virtual file system entry for serialization, with every member
 * renamed to a short wire key.
 */
namespace FirstFloor.XamlSpy
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The contract and member names are the serialized form, so changing "fs" or any key breaks
    /// reading data written with the old keys, while renaming the C# properties does not.
    /// </summary>
    [DataContract(Name = "fs")]
    public class VirtualFileSystemInfo
    {
        public VirtualFileSystemInfo()
        {
        }

        [DataMember(Name = "i")]
        public int? Identifier { get; set; }

        [DataMember(Name = "n")]
        public string Name { get; set; }

        [DataMember(Name = "t")]
        public VirtualFileSystemType Type { get; set; }

        [DataMember(Name = "lt")]
        public LogicalFileSystemType LogicalType { get; set; }

        [DataMember(Name = "s")]
        public long Size { get; set; }

        [DataMember(Name = "u")]
        public long FreeSpace { get; set; }

        [DataMember(Name = "r")]
        public bool IsReadOnly { get; set; }

        [DataMember(Name = "c")]
        public bool IsCompressed { get; set; }

        [DataMember(Name = "p")]
        public string Path { get; set; }

        [DataMember(Name = "lp")]
        public string LocalPath { get; set; }
    }
}
