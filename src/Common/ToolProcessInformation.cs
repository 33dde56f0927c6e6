using System.IO;
using System.Reflection;

namespace Torlalor.LicenseConfigurationTool.Common
{
    /// <summary>
    /// Locates the executables of the tool's programs
    /// </summary>
    public static class ToolProcessInformation
    {
        /// <summary>
        /// Full path of a tool's executable.
        /// </summary>
        /// <param name="toolTag">Name of the tool, without extension.</param>
        /// <param name="toolFolder">Folder of the tool; null means the folder of the running assembly.</param>
        /// <param name="extension">Extension of the executable; null means ".exe".</param>
        /// <returns>Full path of the executable.</returns>
        public static string GetToolExecutablePath(string toolTag, string toolFolder, string extension)
        {
            return Path.Combine(toolFolder ?? Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), toolTag + (extension ?? ".exe"));
        }
    }
}
