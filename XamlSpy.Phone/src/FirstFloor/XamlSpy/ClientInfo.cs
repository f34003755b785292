namespace FirstFloor.XamlSpy
{
    using System;
    using System.Runtime.Serialization;
    using FirstFloor.XamlSpy.Networking;
  
    /// <summary>
    /// Connection information passed when a xamlspy.dll client connects to the server.
    /// </summary>
    [DataContract(Name = "a")]
    public class ClientInfo
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the client id.
        /// </summary>
        /// <value>
        /// The client id.
        /// </value>
        [DataMember(Name = "i")]
        public Guid ClientId { get; set; }

        /// <summary>
        /// Gets or sets the XamlSpy version.
        /// </summary>
        /// <value>
        /// The xamlspy.dll version.
        /// </value>
        [DataMember(Name = "v")]
        public string XamlSpyVersion { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [DataMember(Name = "n")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        [DataMember(Name = "t")]
        public ClientType ClientType { get; set; }

        /// <summary>
        /// Gets or sets the platform.
        /// </summary>
        /// <value>
        /// The platform.
        /// </value>
        [DataMember(Name = "p")]
        public Platform Platform { get; set; }

        /// <summary>
        /// Gets or sets the sub platform.
        /// </summary>
        /// <value>
        /// The sub platform.
        /// </value>
        [DataMember(Name = "sp")]
        public string SubPlatform { get; set; }

        /// <summary>
        /// Gets or sets the platform version.
        /// </summary>
        /// <value>
        /// The platform version.
        /// </value>
        [DataMember(Name = "pver")]
        public string PlatformVersion { get; set; }

        /// <summary>
        /// Gets or sets the automation id.
        /// </summary>
        /// <value>
        /// The automation id.
        /// </value>
        [DataMember(Name = "a")]
        public string AutomationId { get; set; }

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value>
        /// The tag.
        /// </value>
        [DataMember(Name = "tg")]
        public string Tag { get; set; }

        /// <summary>
        /// Gets or sets the main window handle.
        /// </summary>
        /// <value>
        /// The main window handle.
        /// </value>
        [DataMember(Name = "h")]
        public int MainWindowHandle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is a remote device.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is a remote device; otherwise, <c>false</c>.
        /// </value>
        [DataMember(Name = "rd")]
        public bool IsRemoteDevice { get; set; }

        /// <summary>
        /// Gets or sets the Remote IP endpoint.
        /// </summary>
        /// <value>
        /// Remote IP endpoint.
        /// </value>
        [DataMember(Name = "re")]
        public string RemoteEndPoint { get; set; }

        #endregion // Public Properties
    }
}
