using System;
using System.IO;
using System.IO.Pipes;
using LCTModelWrapper;
using Torlalor.LicenseConfigurationTool.Common;
using Torlalor.LicenseConfigurationTool.UserInterface.Resources;

namespace Torlalor.LicenseConfigurationTool.ModelHost
{
    /// <summary>
    /// Connects to the host's pipe and makes calls to the host
    /// </summary>
    public class LCTModelClient : IModel, IDisposable
    {
        /// <summary>
        /// Time in milliseconds to wait for the host to answer the connection
        /// </summary>
        private const int CONNECT_TIMEOUT = 3000;

        /// <summary>
        /// Pipe to the host, null until the first call
        /// </summary>
        private NamedPipeClientStream pipe;

        /// <summary>
        /// Has the host process the tool's input.
        /// </summary>
        /// <param name="arguments">Tool command line arguments.</param>
        /// <returns>Status that the host answers.</returns>
        public int ProcessInput(string[] arguments)
        {
            if (null == pipe)
            {
                NamedPipeClientStream client = new NamedPipeClientStream(".", Constants.HOST_PIPE_NAME, PipeDirection.InOut);
                try
                {
                    client.Connect(CONNECT_TIMEOUT);
                }
                catch (Exception exception) when (exception is TimeoutException || exception is IOException)
                {
                    client.Dispose();
                    throw new HostNotRunningException(LicenseConfigurationToolResources.HostNotRunningExceptionMessage, exception);
                }
                pipe = client;
            }

            try
            {
                BinaryWriter writer = new BinaryWriter(pipe);
                writer.Write(arguments.Length);
                foreach (string argument in arguments)
                {
                    writer.Write(argument);
                }
                writer.Flush();
                return new BinaryReader(pipe).ReadInt32();
            }
            catch (IOException exception)
            {
                // EndOfStreamException is an IOException: the host closed without answering
                throw new HostCommunicationException(LicenseConfigurationToolResources.HostCommunicationExceptionMessage, exception);
            }
        }

        /// <summary>
        /// Closes the pipe.
        /// </summary>
        public void Dispose()
        {
            if (null != pipe)
            {
                pipe.Dispose();
            }
        }
    }
}
