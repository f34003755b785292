namespace FirstFloor.XamlSpy.Networking
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a response message.
    /// </summary>
    [DataContract(Name = "rp")]
    public class RpcResponse
    {
        /// <summary>
        /// Gets or sets the request id.
        /// </summary>
        /// <value>
        /// The request id.
        /// </value>
        [DataMember(Name = "i")]
        public long RequestId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this is an error response.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is an error response; otherwise, <c>false</c>.
        /// </value>
        [DataMember(Name = "e")]
        public bool IsError { get; set; }

        /// <summary>
        /// Gets or sets the returned value.
        /// </summary>
        /// <value>
        /// The actual result value.
        /// </value>
        [DataMember(Name = "r")]
        public object Result { get; set; }
    }
}
