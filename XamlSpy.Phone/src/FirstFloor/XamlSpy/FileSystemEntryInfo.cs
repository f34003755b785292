namespace FirstFloor.XamlSpy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents information about a file system entry.
    /// </summary>
    [DataContract(Name = "fsei")]
    public class FileSystemEntryInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemEntryInfo" /> class.
        /// </summary>
        public FileSystemEntryInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemEntryInfo" /> class for a path.
        /// </summary>
        public FileSystemEntryInfo(string path, bool isFile)
        {
            this.Path = path;
            this.IsFile = isFile;
        }

        /// <summary>
        /// Gets or sets the full path.
        /// </summary>
        [DataMember(Name = "p")]
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is a file.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is file; otherwise, <c>false</c> if it is a folder.
        /// </value>
        [DataMember(Name = "f")]
        public bool IsFile { get; set; }
    }
}
