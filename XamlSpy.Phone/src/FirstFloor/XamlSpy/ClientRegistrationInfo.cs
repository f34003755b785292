namespace FirstFloor.XamlSpy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Information passed by XamlSpy.dll when a client wants to register the current
    /// app for inspection.
    /// </summary>
    [DataContract(Name = "clientri")]
    public class ClientRegistrationInfo
    {
        /// <summary>
        /// Gets or sets the selection settings to use within registered app.
        /// </summary>
        [DataMember(Name = "s")]
        public SelectionSettings SelectionSettings { get; set; }
    }
}
