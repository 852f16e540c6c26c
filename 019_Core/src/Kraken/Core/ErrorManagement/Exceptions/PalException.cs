using System;

namespace Kraken.Core.ErrorManagement.Exceptions
{
    /// <summary>
    /// Exception for those occasions when the PAL failes unrecoverably - eg keyboard initalisation failing
    /// </summary>
    public class PalException : LoggedException
    {
        /// <summary>
        /// Creating this writes an error to the log through LoggedException, thrown or not.
        /// </summary>
        public PalException()
        {
        }

        public PalException(string message)
            : base(message)
        {
        }

        public PalException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
