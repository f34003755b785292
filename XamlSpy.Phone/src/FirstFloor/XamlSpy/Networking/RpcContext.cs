namespace FirstFloor.XamlSpy.Networking
{
    /// <summary>
    /// Normally, calls to services specified within Xamlspy are made directly
    /// without the need to specify any connection info. However, in some cases
    /// it may be needed to be able to distinguish between callers - and the
    /// RpcContext can be specified as the last parameter on a service method.
    /// </summary>
    public class RpcContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RpcContext"/> class.
        /// </summary>
        /// <param name="remoteEndPoint">The remote end point.</param>
        /// <param name="isRemoteDevice">If set to <c>true</c> represents a remote device connections. If <c>false</c>
        /// the connect comes from a connection on the same machine.</param>
        internal RpcContext(string remoteEndPoint, bool isRemoteDevice)
        {
            this.RemoteEndPoint = remoteEndPoint;
            this.IsRemoteDevice = isRemoteDevice;
        }

        /// <summary>
        /// Gets the remote end point.
        /// </summary>
        public string RemoteEndPoint { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this request comes from a remote device.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance represents a remote device; otherwise, <c>false</c>.
        /// </value>
        public bool IsRemoteDevice { get; private set; }
    }
}
