namespace FirstFloor.XamlSpy.Networking
{
    using System;

    /// <summary>
    /// If an exposed service method throws an exception,
    /// it will be wrapped in an exception to make it serializable.
    /// </summary>
    public class RpcException : Exception
    {
        #region Private Fields
        private string originalStackTrace;

        #endregion // Private Fields

        #region Public Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="RpcException"/> class.
        /// </summary>
        public RpcException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RpcException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="stackTrace">The original stack trace.</param>
        public RpcException(string message, string stackTrace = null)
            : base(message)
        {
            this.originalStackTrace = stackTrace;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RpcException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">Inner exception.</param>
        public RpcException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// When overridden in a derived class, gets a string representation of the frames on the call stack at the time the current exception was thrown.
        /// </summary>
        public override string StackTrace
        {
            get
            {
                return this.originalStackTrace ?? base.StackTrace;
            }
        }

        /// <summary>
        /// Returns a string representation of current exception.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString()
        {
            if (this.originalStackTrace == null)
            {
                return base.ToString();
            }

            string result = this.GetType().Name;

            string message = this.Message;

            if (message != null && message.Length > 0)
            {
                result += ": " + message;
            }

            Exception inner = this.InnerException;
            if (inner != null)
            {
                result += " ---> " + inner.ToString() + Environment.NewLine + "   --- End of inner exception stack trace ---" + Environment.NewLine;
            }

            string stackTrace = this.StackTrace;
            if (stackTrace != null)
            {
                result += Environment.NewLine + stackTrace;
            }

            return result;
        }

        #endregion // Public Properties
    }
}
