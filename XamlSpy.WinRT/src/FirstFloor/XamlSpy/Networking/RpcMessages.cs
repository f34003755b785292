/*
 * Defines the request and response envelopes of the RPC protocol, serialized with one-letter
 * data-contract names; both carry a RequestId member.
 */
namespace FirstFloor.XamlSpy.Networking
{
    using global::System;
    using global::System.Runtime.Serialization;

    [DataContract(Name = "rq")]
    public class RpcRequest
    {
        [DataMember(Name = "i")]
        public long RequestId
        {
            get;
            set;
        }
        [DataMember(Name = "s")]
        public string ServiceName
        {
            get;
            set;
        }
        [DataMember(Name = "m")]
        public string MethodName
        {
            get;
            set;
        }
        /// <summary>
        /// Arguments are typed as object, so the serializer on each side has to know the concrete
        /// argument types to read and write them.
        /// </summary>
        [DataMember(Name = "a")]
        public object[] Args
        {
            get;
            set;
        }
    }

    [DataContract(Name = "rp")]
    public class RpcResponse
    {
        [DataMember(Name = "i")]
        public long RequestId
        {
            get;
            set;
        }
        [DataMember(Name = "e")]
        public bool IsError
        {
            get;
            set;
        }
        [DataMember(Name = "r")]
        public object Result
        {
            get;
            set;
        }
    }
}
