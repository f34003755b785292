/*
 * Holds the remote end point string and a remote-device flag for an RPC call; the internal
 * constructor sets both once, and the private setters keep them read-only to other code
 * afterwards.
 */
namespace FirstFloor.XamlSpy.Networking
{
    using global::System;

    public class RpcContext
    {
        string remoteEndPoint;
        bool isRemoteDevice;

        internal RpcContext(string remoteEndPoint, bool isRemoteDevice)
        {
            this.RemoteEndPoint = remoteEndPoint;
            this.IsRemoteDevice = isRemoteDevice;
        }

        public string RemoteEndPoint
        {
            get { return remoteEndPoint; }
            private set { remoteEndPoint = value; }
        }

        public bool IsRemoteDevice
        {
            get { return isRemoteDevice; }
            private set { isRemoteDevice = value; }
        }
    }
}
