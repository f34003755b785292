/*
 * Holds a remote end point string and a remote-device flag, both set once by the internal
 * constructor through private setters. Only code in the same assembly can create one, and callers
 * can read both values but never change them.
 */
namespace FirstFloor.XamlSpy.Networking {

    public class RpcContext {
        private string remoteEndPoint;
        private bool isRemoteDevice;

        internal RpcContext(string remoteEndPoint, bool isRemoteDevice) {
            this.SetRemoteEndPoint(remoteEndPoint);
            this.SetIsRemoteDevice(isRemoteDevice);
        }

        public string RemoteEndPoint {
            get {
                return this.remoteEndPoint;
            }
        }

        private void SetRemoteEndPoint(string value) {
            this.remoteEndPoint = value;
        }

        public bool IsRemoteDevice {
            get {
                return this.isRemoteDevice;
            }
        }

        private void SetIsRemoteDevice(bool value) {
            this.isRemoteDevice = value;
        }
    }
}
