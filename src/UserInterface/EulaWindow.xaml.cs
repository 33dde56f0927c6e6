using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using Torlalor.LicenseConfigurationTool.UserInterface.Resources;

namespace Torlalor.LicenseConfigurationTool.UserInterface
{
    /// <summary>
    /// Window that asks the user to accept the agreement (EULA)
    /// </summary>
    public partial class EulaWindow : Window
    {
        /// <summary>
        /// Agreement folder below the tool's folder
        /// </summary>
        public const string EulaFolder = "\\Eula";

        /// <summary>
        /// Shows the agreement of the current culture.
        /// </summary>
        /// <param name="acceptanceRequired">Whether the Accept and Decline buttons are shown.</param>
        public EulaWindow(bool acceptanceRequired)
        {
            InitializeComponent();
            Title = LicenseConfigurationToolResources.LicenseConfigurationTool;
            eulaText.Text = File.ReadAllText(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + EulaFolder, FindFileNameForCurrentCulture()));
            buttonPanel.Visibility = acceptanceRequired ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// File name of the agreement for the current culture.
        /// </summary>
        /// <returns>File name, such as Eula.en-US.txt.</returns>
        public static string FindFileNameForCurrentCulture()
        {
            return "Eula." + CultureInfo.CurrentUICulture.Name + ".txt";
        }

        /// <summary>
        /// The user accepts the agreement.
        /// </summary>
        private void Accept_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// The user declines the agreement.
        /// </summary>
        private void Decline_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
