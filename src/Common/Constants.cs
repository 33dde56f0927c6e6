namespace Torlalor.LicenseConfigurationTool.Common
{
    /// <summary>
    /// File names, service and pipe names the tool uses
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Name of the host tool, without extension
        /// </summary>
        public const string TAG_LCT_HOST = "LctModelHost";

        /// <summary>
        /// File name of the licensing wrapper library
        /// </summary>
        public const string WRAPPER_DLL = Program.LCT_PCL_WRAPPER_FILENAME;

        /// <summary>
        /// File name of the statistics monitor
        /// </summary>
        public const string STAT_MONITOR_EXE = "LctStatMonitor.exe";

        /// <summary>
        /// Ending appended to the tool's process name to give its RPC end point program
        /// </summary>
        public const string OBJ_RPC_ENDPOINT = "Rpc.exe";

        /// <summary>
        /// File name of the host program that serves the model
        /// </summary>
        public const string HOST_EXE = TAG_LCT_HOST + ".exe";

        /// <summary>
        /// File name of the statistics start program
        /// </summary>
        public const string STARTSTAT_EXE = "LctStartStat.exe";

        /// <summary>
        /// File name of the untagged host program
        /// </summary>
        public const string NO_TAG_LCT_HOST = "LctHostNoTag.exe";

        /// <summary>
        /// File name of the service program
        /// </summary>
        public const string TAG_LCT_SERVICE = "LctService.exe";

        /// <summary>
        /// Name of the Windows service the tool needs
        /// </summary>
        public const string SERVICE_NAME = "LctLicenseService";

        /// <summary>
        /// Name of the pipe the host program serves
        /// </summary>
        public const string HOST_PIPE_NAME = "LctModelHost";

        /// <summary>
        /// Program that queries the service
        /// </summary>
        public const string CHECK_PROCESS_FILENAME = "sc.exe";

        /// <summary>
        /// Arguments of the service query
        /// </summary>
        public const string CHECK_PROCESS_ARGUMENTS = "query " + SERVICE_NAME;

        /// <summary>
        /// Pattern that removes the blank lines of the service query output
        /// </summary>
        public const string OUTPUT_FILTER_PATTERN = @"(?m)^\s*\r?\n";

        /// <summary>
        /// Name of the system account
        /// </summary>
        public const string SYSTEM_USER_NAME = "SYSTEM";
    }
}
