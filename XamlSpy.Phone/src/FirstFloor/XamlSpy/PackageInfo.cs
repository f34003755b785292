namespace FirstFloor.XamlSpy
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Information about a package.
    /// </summary>
    [DataContract(Name = "pi")]
    public class PackageInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageInfo" /> class.
        /// </summary>
        public PackageInfo()
        {
        }
        #region Public Properties
        /// <summary>
        /// Gets or sets the source uri of the package.
        /// </summary>
        [DataMember(Name = "s")]
        public Uri Source { get; set; }

        /// <summary>
        /// Gets or sets the local file source path.
        /// </summary>
        [DataMember(Name = "lfs")]
        public string LocalFileSource { get; set; }
        #endregion // Public Properties
    }
}
