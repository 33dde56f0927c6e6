using System.Windows;

namespace Torlalor.LicenseConfigurationTool.UserInterface
{
    /// <summary>
    /// Message box of the tool
    /// </summary>
    public static class LctMessageBox
    {
        /// <summary>
        /// Shows a message box.
        /// </summary>
        /// <param name="messageText">Text of the message.</param>
        /// <param name="caption">Title of the message box.</param>
        /// <param name="button">Buttons to show.</param>
        /// <param name="icon">Icon to show.</param>
        /// <returns>The button the user chose.</returns>
        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBox.Show(messageText, caption, button, icon);
        }
    }
}
