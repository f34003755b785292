/*
 * Describes one virtual file system that the agent sends to the inspection tool: its identity,
 * kind, sizes, flags and paths. It is a plain data contract with no logic of its own. Every value
 * is set by whoever fills the object and read back by the serializer under the short member names
 * given in the attributes.
 */
namespace FirstFloor.XamlSpy {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Contains information about a remote application's virtual file system.
    /// </summary>
    [DataContract(Name = "fs")]
    public class VirtualFileSystemInfo {
        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualFileSystemInfo"/> class.
        /// </summary>
        public VirtualFileSystemInfo() {
        }

        /// <summary>
        /// Gets unique file system identifier used for compression purposes.
        /// </summary>
        [DataMember(Name = "i")]
        public Int32? Identifier {
            // Nullable, so an instance can carry no identifier at all. The attribute names such as
            // i, n and t form the serialized format, so changing one breaks any reader that
            // expects the old name.
            get;

            set;
        }

        /// <summary>
        /// Gets the file system name.
        /// </summary>
        [DataMember(Name = "n")]
        public String Name {
            get;

            set;
        }

        /// <summary>
        /// Gets the file system type.
        /// </summary>
        [DataMember(Name = "t")]
        public VirtualFileSystemType Type {
            get;

            set;
        }

        /// <summary>
        /// Gets the logical file system type, if any.
        /// </summary>
        [DataMember(Name = "lt")]
        public LogicalFileSystemType LogicalType {
            // Holds None when there is no logical kind, since None is the enum's zero value and
            // therefore also the default.
            get;

            set;
        }

        /// <summary>
        /// Gets the file system size, if applicable.
        /// </summary>
        [DataMember(Name = "s")]
        public Int64 Size {
            // Size and FreeSpace are plain longs that default to 0, so a file system where they do
            // not apply reports 0 rather than a missing value.
            get;

            set;
        }

        /// <summary>
        /// Gets the file system free space, if applicable.
        /// </summary>
        [DataMember(Name = "u")]
        public Int64 FreeSpace {
            get;

            set;
        }

        /// <summary>
        /// Gets a value indicating whether this file system is read-only.
        /// </summary>
        [DataMember(Name = "r")]
        public Boolean IsReadOnly {
            get;

            set;
        }

        /// <summary>
        /// Gets a value indicating whether this file system is compressed.
        /// </summary>
        [DataMember(Name = "c")]
        public Boolean IsCompressed {
            get;

            set;
        }

        /// <summary>
        /// Gets the simple path to this file system (without any protocol specification).
        /// </summary>
        [DataMember(Name = "p")]
        public String Path {
            get;

            set;
        }

        /// <summary>
        /// Gets the file system's local path or null if this file system is not local.
        /// </summary>
        [DataMember(Name = "lp")]
        public string LocalPath {
            get;

            set;
        }
    }
}
