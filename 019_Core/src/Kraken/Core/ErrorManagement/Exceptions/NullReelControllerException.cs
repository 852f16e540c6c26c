/*
 * Another LoggedException subtype. Each of its three constructors simply forwards to the base
 * constructor, which writes the new exception to the log as an ERROR.
 */
using System;

namespace Kraken.Core.ErrorManagement.Exceptions
{
    public class NullReelControllerException : LoggedException
    {
        public NullReelControllerException()
        {
        }

        public NullReelControllerException(string message)
            : base(message)
        {
        }

        public NullReelControllerException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
