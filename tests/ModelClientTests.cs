/*
 * Tests the pipe client through the business logic, with the test itself playing the host on the
 * named pipe. The three cases cover a full round trip of the argument count, the strings and the
 * status, a pipe with no host, and a host that closes before answering.
 */
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using Torlalor.LicenseConfigurationTool.Common;
using Torlalor.LicenseConfigurationTool.ModelHost;
using Torlalor.LicenseConfigurationTool.UserInterface;
using Xunit;

namespace Torlalor.LicenseConfigurationTool.Tests
{
    // The test plays the host on the pipe; one class, so the tests never share the pipe at once.
    public class ModelClientTests
    {
        [Fact]
        public async Task ProcessInputHandsTheArgumentsToTheHostAndReturnsItsStatus()
        {
            string[] received = null;
            using (NamedPipeServerStream host = new NamedPipeServerStream(Constants.HOST_PIPE_NAME))
            using (LCTModelClient client = new LCTModelClient())
            {
                // The host runs on another task because ProcessInput blocks this thread while it
                // connects, writes and waits for the answer.
                Task hosting = Task.Run(() =>
                {
                    host.WaitForConnection();
                    BinaryReader reader = new BinaryReader(host);
                    // Reads in the order the client writes: an Int32 count, then each string with
                    // its BinaryWriter length prefix.
                    received = new string[reader.ReadInt32()];
                    for (int i = 0; i < received.Length; i++)
                    {
                        received[i] = reader.ReadString();
                    }
                    // 17 is just a status the client must hand back unchanged.
                    new BinaryWriter(host).Write(17);
                });

                int status = new UserInterfaceBusinessLogic(client).ProcessInput(new[] { "msn", "/apply" });

                await hosting;
                Assert.Equal(17, status);
                Assert.Equal(new[] { "msn", "/apply" }, received);
            }
        }

        [Fact]
        public void NoHostOnThePipeGivesHostNotRunning()
        {
            using (LCTModelClient client = new LCTModelClient())
            {
                // With no server on the pipe, Connect gives up after the client's 3000 ms timeout,
                // which the client turns into this exception.
                Assert.Throws<HostNotRunningException>(() => new UserInterfaceBusinessLogic(client).ProcessInput(new string[0]));
            }
        }

        [Fact]
        public async Task HostClosingWithoutAnswerGivesHostCommunicationFailure()
        {
            using (NamedPipeServerStream host = new NamedPipeServerStream(Constants.HOST_PIPE_NAME))
            using (LCTModelClient client = new LCTModelClient())
            {
                Task hosting = Task.Run(() =>
                {
                    host.WaitForConnection();
                    // Closing right after the connection makes the client's write or read fail
                    // with an IOException, which it wraps as a communication failure.
                    host.Dispose();
                });

                Assert.Throws<HostCommunicationException>(() => new UserInterfaceBusinessLogic(client).ProcessInput(new[] { "msn" }));
                await hosting;
            }
        }
    }
}
