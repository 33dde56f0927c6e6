namespace Torlalor.LicenseConfigurationTool.UserInterface
{
    /// <summary>
    /// Unattended (command line) notifications
    /// </summary>
    public class UINotifications
    {
    }
}
