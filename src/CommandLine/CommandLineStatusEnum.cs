namespace Torlalor.LicenseConfigurationTool.CommandLine
{
    /// <summary>
    /// Status codes of the command line
    /// </summary>
    public enum CommandLineStatusEnum
    {
        /// <summary>
        /// Success
        /// </summary>
        LCM_CMD_LINE_SUCCESS = 0,

        /// <summary>
        /// The Windows service the tool needs is not running
        /// </summary>
        LCM_CMD_LINE_SERVICE_NOT_RUNNING = -2
    }
}
