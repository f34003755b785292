/*
 * Base for RPC services that stores the non-null name each service passes to the constructor and
 * exposes it read-only through ServiceName.
 */
using System;

namespace FirstFloor.XamlSpy.Services
{
    public abstract class RpcService
    {
        string _serviceName;

        protected RpcService(String serviceName)
        {
            if (serviceName == null)
                throw new ArgumentNullException("Cannot base RpcService with null service name.");

            _SetServiceName(serviceName);
        }

        public String ServiceName
        {
            get { return _serviceName; }
        }

        void _SetServiceName(string value)
        {
            _serviceName = value;
        }
    }
}
