using System;

namespace Torlalor.LicenseConfigurationTool.ModelHost
{
    /// <summary>
    /// The host does not answer on its pipe
    /// </summary>
    public class HostNotRunningException : Exception
    {
        /// <summary>
        /// Creates the exception.
        /// </summary>
        /// <param name="message">Text of the exception.</param>
        /// <param name="innerException">The failure.</param>
        public HostNotRunningException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
