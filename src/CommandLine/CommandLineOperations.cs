namespace Torlalor.LicenseConfigurationTool.CommandLine
{
    /// <summary>
    /// Unattended (command line) operations
    /// </summary>
    public class CommandLineOperations
    {
    }
}
