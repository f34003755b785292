/*
 * Defines the exception type for RPC failures. The message-and-trace constructor stores a
 * transferred trace, and both StackTrace and ToString change their behavior depending on whether
 * that stored string is null.
 */
namespace FirstFloor.XamlSpy.Networking
{
    using System;

    // allows the caller to construct an exception with the stack trace in a string
    // so that StackTrace and ToString() return the transferred content.
    public class RpcException : Exception
    {
        string stackTrace;

        public RpcException()
        {
        }

        public RpcException(string message, string stackTrace = null)
            : base(message)
        {
            this.stackTrace = stackTrace;
        }

        public RpcException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public override string StackTrace
        {
            get
            {
                // A stored trace, even an empty one, wins over the runtime trace.
                return this.stackTrace ?? base.StackTrace;
            }
        }

        public override string ToString()
        {
            if (this.stackTrace == null)
            {
                return base.ToString();
            }

            // Builds the type name, then ": message" if the message is non-empty, then the inner
            // exception followed by the end-of-inner-trace marker, and finally the trace on its
            // own line.
            string result = base.GetType().Name;
            string message = this.Message;
            if ((message != null) && (message.Length > 0))
            {
                result = result + ": " + message;
            }
            Exception inner = this.InnerException;
            if (inner != null)
            {
                result = result + " ---> " + inner.ToString() + Environment.NewLine + "   " + "--- End of inner exception stack trace ---" + Environment.NewLine;
            }

            // Here StackTrace returns the stored string, which the check above shows is not null.
            string trace = this.StackTrace;
            if (trace != null)
            {
                result = result + Environment.NewLine + trace;
            }

            return result;
        }
    }
}
