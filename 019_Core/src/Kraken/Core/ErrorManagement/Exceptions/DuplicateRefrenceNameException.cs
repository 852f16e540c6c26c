using System;

namespace Kraken.Core.ErrorManagement.Exceptions
{
    /// <summary>
    /// Exception class that's thrown when we've got multiple refrences of the same name, in the wrong place
    /// eg getting our sprite reffernces from xml
    /// </summary>
    public class DuplicateRefrenceNameException : Exception
    {
        /// <summary>
        /// This derives from Exception, not LoggedException, so creating one writes nothing to the
        /// log on its own.
        /// </summary>
        public DuplicateRefrenceNameException()
        {
        }

        public DuplicateRefrenceNameException(string message)
            : base(message)
        {
        }

        public DuplicateRefrenceNameException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
