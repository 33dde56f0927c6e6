namespace Torlalor.LicenseConfigurationTool.UserInterface
{
    /// <summary>
    /// Rule based user interface operations
    /// </summary>
    public class RuleBasedOpations
    {
    }
}
