/*
 * Checks that both public logger methods append their formatted text to the one log file in the
 * temporary folder.
 */
using System;
using System.IO;
using ActivityLogger;
using Xunit;

namespace Torlalor.LicenseConfigurationTool.Tests
{
    public class ActivityLoggerTests
    {
        [Fact]
        public void ActivityAndProductInformationStandInTheLog()
        {
            // A new GUID makes these entries unique, since the log file is only ever appended to
            // and keeps earlier runs' lines.
            string marker = Guid.NewGuid().ToString();
            LctActivityLogger logger = new LctActivityLogger();

            logger.WriteActivityInfo("Error", "entry " + marker);
            logger.WriteProductInfo("1.2.3.4", "host-" + marker);

            string log = File.ReadAllText(Path.Combine(Path.GetTempPath(), "LicenseConfigurationTool.log"));
            Assert.Contains("Error: entry " + marker, log);
            Assert.Contains("1.2.3.4 host-" + marker, log);
        }
    }
}
