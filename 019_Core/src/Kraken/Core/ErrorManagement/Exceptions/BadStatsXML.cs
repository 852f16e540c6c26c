/*
 * A separate LoggedException type whose constructors pass their arguments to the base, so creating
 * one logs it as an ERROR.
 */
using System;

namespace Kraken.Core.ErrorManagement.Exceptions
{
    public class BadStatsXML : LoggedException
    {
        public BadStatsXML()
        {
        }

        public BadStatsXML(string message)
            : base(message)
        {
        }

        public BadStatsXML(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
