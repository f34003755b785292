/*
 * Defines a plain exception type for TCP-level failures, with the three usual constructors and no
 * extra state.
 */
namespace FirstFloor.XamlSpy.Networking
{
    using global::System;

    public class TcpException : Exception
    {
        public TcpException()
        {
        }

        public TcpException(string message)
            : base(message)
        {
        }

        public TcpException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
