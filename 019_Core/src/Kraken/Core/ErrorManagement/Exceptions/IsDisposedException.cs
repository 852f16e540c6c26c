using System;

namespace Kraken.Core.ErrorManagement.Exceptions
{
    /// <summary>
    /// Raised when an illegal operation is performed on a disposed object
    /// </summary>
    public class IsDisposedException : LoggedException
    {
        /// <summary>
        /// Like the other LoggedException types, this logs an error as soon as it is constructed.
        /// </summary>
        public IsDisposedException()
        {
        }

        public IsDisposedException(string message)
            : base(message)
        {
        }

        public IsDisposedException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
