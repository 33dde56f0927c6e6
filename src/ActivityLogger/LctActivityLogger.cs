using System;
using System.IO;

namespace ActivityLogger
{
    /// <summary>
    /// Appends lines to the tool's activity log in the temporary folder
    /// </summary>
    public class LctActivityLogger
    {
        /// <summary>
        /// Full path of the activity log
        /// </summary>
        private static readonly string logFilePath = Path.Combine(Path.GetTempPath(), "LicenseConfigurationTool.log");

        /// <summary>
        /// Writes an activity entry.
        /// </summary>
        /// <param name="category">Category of the entry, null for none.</param>
        /// <param name="message">Text of the entry.</param>
        public void WriteActivityInfo(string category, string message)
        {
            WriteLine(null == category ? message : category + ": " + message);
        }

        /// <summary>
        /// Writes the product information.
        /// </summary>
        /// <param name="version">Version of the tool.</param>
        /// <param name="machineName">Name of this machine.</param>
        public void WriteProductInfo(string version, string machineName)
        {
            WriteLine(version + " " + machineName);
        }

        /// <summary>
        /// Appends a time stamped line to the log.
        /// </summary>
        /// <param name="text">Text of the line.</param>
        private static void WriteLine(string text)
        {
            try
            {
                File.AppendAllText(logFilePath, DateTime.Now.ToString("s") + " " + text + Environment.NewLine);
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
                throw new LoggingException(exception);
            }
        }
    }
}
