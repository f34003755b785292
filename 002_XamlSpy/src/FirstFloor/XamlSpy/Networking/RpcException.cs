/*
 * Exception for remote procedure call failures that can carry a stack trace text from the other
 * side. When such a text is given, StackTrace reports it in place of the local trace. In that case
 * ToString builds its own text from the type name, the message, the inner exception and that
 * trace; otherwise ToString is the base one.
 */
using System;

namespace FirstFloor.XamlSpy.Networking {

    public class RpcException : Exception {
        /// <summary>
        /// Only the (message, stackTrace) constructor sets this, and it may still set it to null.
        /// </summary>
        private string remoteStackTrace;

        public RpcException() {
        }

        public RpcException(string message, string stackTrace = null)
            : base(message) {
            this.remoteStackTrace = stackTrace;
        }

        public RpcException(string message, Exception innerException)
            : base(message, innerException) {
        }

        public override string StackTrace {
            get {
                return this.remoteStackTrace ?? base.StackTrace;
            }
        }

        public override string ToString() {
            if (this.remoteStackTrace == null) {
                return base.ToString();
            }

            string text = this.GetType().Name;
            string message = this.Message;
            // The message part is added only when the message is non-empty; a null or empty
            // message adds nothing after the type name.
            if (message != null && message.Length > 0) {
                text = text + StringDecoder.Decode(-1650828053) + message;
            }

            Exception inner = this.InnerException;
            if (inner != null) {
                // The inner exception text is followed by a new line, a fixed decoded marker and
                // another new line, and only then is the stack trace appended.
                text = text + StringDecoder.Decode(-1650828062) + inner.ToString() + Environment.NewLine + StringDecoder.Decode(-1650828079) + Environment.NewLine;
            }

            string stackTrace = this.StackTrace;
            if (stackTrace != null) {
                text = text + Environment.NewLine + stackTrace;
            }

            return text;
        }
    }
}
