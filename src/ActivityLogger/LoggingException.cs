using System;

namespace ActivityLogger
{
    /// <summary>
    /// Failure to write the activity log
    /// </summary>
    public class LoggingException : Exception
    {
        /// <summary>
        /// Wraps the failure.
        /// </summary>
        /// <param name="innerException">The failure.</param>
        public LoggingException(Exception innerException) : base(innerException.Message, innerException)
        {
        }
    }
}
