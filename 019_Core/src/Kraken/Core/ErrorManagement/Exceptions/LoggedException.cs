using System;

namespace Kraken.Core.ErrorManagement.Exceptions
{
    /// <summary>
    /// A simple exception that is self logging, wrap the try catch around whatever operation could have failed and then throw this exception from the catch
    /// </summary>
    public class LoggedException : Exception
    {
        public LoggedException()
        {
            // The log is written at construction, before any throw, so no stack trace is recorded
            // yet.
            Logger.Log(Logger.LogType.ERROR, this);
        }

        public LoggedException(string message)
            : base(message)
        {
            // Instances that are created but never thrown are still logged.
            Logger.Log(Logger.LogType.ERROR, this);
        }

        public LoggedException(string message, Exception inner)
            : base(message, inner)
        {
            Logger.Log(Logger.LogType.ERROR, this);
        }
    }
}
