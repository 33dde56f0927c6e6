using System;
using System.Runtime.InteropServices;

namespace Torlalor.LicenseConfigurationTool.Common
{
    /// <summary>
    /// Platform invoke declarations
    /// </summary>
    public static class DllImports
    {
        /// <summary>
        /// Loads a library into the process.
        /// </summary>
        /// <param name="fileName">Full path of the library.</param>
        /// <returns>Handle of the library, IntPtr.Zero on failure.</returns>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr LoadLibrary(string fileName);

        /// <summary>
        /// Has the licensing wrapper start a program of the tool.
        /// </summary>
        /// <param name="fileName">Full path of the program.</param>
        [DllImport(Program.LCT_PCL_WRAPPER_FILENAME)]
        public static extern void Start(string fileName);
    }
}
