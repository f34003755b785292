namespace FirstFloor.XamlSpy
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a file system entry.
    /// </summary>
    [DataContract(Name = "fse")]
    public class FileSystemEntry : FileSystemEntryInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemEntry" /> class.
        /// </summary>
        public FileSystemEntry()
        {
        }

        /// <summary>
        /// Gets or sets the content type.
        /// </summary>
        [DataMember(Name = "t")]
        public string ContentType { get; set; }

        /// <summary>
        /// Gets or sets the length in bytes for files; otherwise, 0.
        /// </summary>
        [DataMember(Name = "s")]
        public long Size { get; set; }

        /// <summary>
        /// Gets or sets the compressed file size.
        /// </summary>
        [DataMember(Name = "cs")]
        public long? CompressedSize { get; set; }

        /// <summary>
        /// Gets or sets the creation time.
        /// </summary>
        [DataMember(Name = "c")]
        public DateTime? CreationTime { get; set; }

        /// <summary>
        /// Gets or sets the last access time.
        /// </summary>
        [DataMember(Name = "a")]
        public DateTime? LastAccessTime { get; set; }

        /// <summary>
        /// Gets or sets the last write time.
        /// </summary>
        [DataMember(Name = "w")]
        public DateTime? LastWriteTime { get; set; }
    }
}
