namespace FirstFloor.XamlSpy
{
    using System.Runtime.Serialization;
    using FirstFloor.XamlSpy.Networking;

    /// <summary>
    /// Represents a page of a file that is transferred in parts.
    /// </summary>
    [DataContract(Name = "fb")]
    public class FilePage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FilePage" /> class.
        /// </summary>
        public FilePage()
        {
        }

        #endregion // Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the total size of the file to be downloaded.
        /// </summary>
        [DataMember(Name = "s")]
        public long TotalFileSize { get; set; }

        /// <summary>
        /// Gets or sets the data within the file page.
        /// </summary>
        [DataMember(Name = "d")]
        public byte[] Data { get; set; }

        #endregion
    }
}
