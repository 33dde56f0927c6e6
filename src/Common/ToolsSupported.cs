namespace Torlalor.LicenseConfigurationTool.Common
{
    /// <summary>
    /// Tools supported by the license configuration tool
    /// </summary>
    public enum ToolsSupported
    {
    }
}
