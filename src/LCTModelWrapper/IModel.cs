namespace LCTModelWrapper
{
    /// <summary>
    /// Model that the tool's host serves
    /// </summary>
    public interface IModel
    {
        /// <summary>
        /// Processes the tool's input.
        /// </summary>
        /// <param name="arguments">Tool command line arguments.</param>
        /// <returns>Status of the processing.</returns>
        int ProcessInput(string[] arguments);
    }
}
