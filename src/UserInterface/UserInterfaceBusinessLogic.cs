using LCTModelWrapper;

namespace Torlalor.LicenseConfigurationTool.UserInterface
{
    /// <summary>
    /// Hands the tool's input to the model
    /// </summary>
    public class UserInterfaceBusinessLogic
    {
        /// <summary>
        /// Model that processes the input
        /// </summary>
        private readonly IModel model;

        /// <summary>
        /// Keeps the model.
        /// </summary>
        /// <param name="model">Model that processes the input.</param>
        public UserInterfaceBusinessLogic(IModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Processes the tool's input.
        /// </summary>
        /// <param name="arguments">Tool command line arguments.</param>
        /// <returns>Status that the model answers.</returns>
        public int ProcessInput(string[] arguments)
        {
            return model.ProcessInput(arguments);
        }
    }
}
