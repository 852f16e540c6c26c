/*
 * A LoggedException subtype with pass-through constructors. Creating one logs it as an ERROR
 * through the base class.
 */
using System;

namespace Kraken.Core.ErrorManagement.Exceptions
{
    public class UniqueNameException : LoggedException
    {
        public UniqueNameException()
        {
        }

        public UniqueNameException(string message)
            : base(message)
        {
        }

        public UniqueNameException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
