using System;

namespace Torlalor.LicenseConfigurationTool.ModelHost
{
    /// <summary>
    /// Failure in the exchange with the host
    /// </summary>
    public class HostCommunicationException : Exception
    {
        /// <summary>
        /// Creates the exception.
        /// </summary>
        /// <param name="message">Text of the exception.</param>
        /// <param name="innerException">The failure.</param>
        public HostCommunicationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
