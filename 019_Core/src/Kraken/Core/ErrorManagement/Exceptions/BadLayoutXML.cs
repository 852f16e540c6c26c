/*
 * A distinct LoggedException type. Its three constructors only forward to the base, which logs
 * each new instance as an ERROR.
 */
using System;

namespace Kraken.Core.ErrorManagement.Exceptions
{
    public class BadLayoutXML : LoggedException
    {
        public BadLayoutXML()
        {
        }

        public BadLayoutXML(string message)
            : base(message)
        {
        }

        public BadLayoutXML(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
