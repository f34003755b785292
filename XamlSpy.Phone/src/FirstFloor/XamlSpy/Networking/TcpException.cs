namespace FirstFloor.XamlSpy.Networking
{
    using System;

    /// <summary>
    /// An exception that occured within Tcp communication.
    /// </summary>
    public class TcpException : Exception
    {
        #region Public Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="TcpException"/> class.
        /// </summary>
        public TcpException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TcpException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public TcpException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TcpException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">Inner exception.</param>
        public TcpException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion // Public Properties
    }
}
