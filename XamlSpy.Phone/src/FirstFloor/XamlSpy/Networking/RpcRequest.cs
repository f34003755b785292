namespace FirstFloor.XamlSpy.Networking
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a request message.
    /// </summary>
    [DataContract(Name = "rq")]
    public class RpcRequest
    {
        /// <summary>
        /// Gets or sets the identifier of the call.
        /// </summary>
        /// <value>
        /// The request id.
        /// </value>
        [DataMember(Name = "i")]
        public long RequestId { get; set; }

        /// <summary>
        /// Gets or sets the name of the service.
        /// </summary>
        /// <value>
        /// The name of the service.
        /// </value>
        [DataMember(Name = "s")]
        public string ServiceName { get; set; }

        /// <summary>
        /// Gets or sets the name of the method.
        /// </summary>
        /// <value>
        /// The name of the method.
        /// </value>
        [DataMember(Name = "m")]
        public string MethodName { get; set; }

        /// <summary>
        /// Gets or sets the arguments.
        /// </summary>
        /// <value>
        /// The arguments.
        /// </value>
        [DataMember(Name = "a")]
        public object[] Args { get; set; }
    }
}
