using System;

namespace Kraken.Core.ErrorManagement.Exceptions
{
    /// <summary>
    /// When graphics carry out invalid or doomed operations, or those that it cant recover from
    /// </summary>
    public class GraphicsException : LoggedException
    {
        /// <summary>
        /// Every constructor runs LoggedException's constructor, so each instance is logged as an
        /// error when created.
        /// </summary>
        public GraphicsException()
        {
        }

        public GraphicsException(string message)
            : base(message)
        {
        }

        public GraphicsException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
