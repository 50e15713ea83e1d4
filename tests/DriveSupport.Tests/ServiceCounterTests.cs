/*
 * Reads the service counters of the drive at address 3 through DriveServiceParamControl over a
 * port from GetSerialPortList, and checks their names, values and display text. It then resets
 * them with the drive stopped, reads them again, and confirms that the drive at address 1, of
 * another type, is refused.
 */
using System.Collections.Generic;
using System.Linq;
using DriveSupport;
using Xunit;

namespace DriveSupport.Tests
{
    /// <summary>
    /// The service counters of an E3 drive, read and reset on the drive stand-in.
    /// </summary>
    public class ServiceCounterTests : IClassFixture<DownloadServiceFixture>
    {
        private readonly DownloadServiceFixture service;

        public ServiceCounterTests(DownloadServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void CountersAreReadFormattedAndReset()
        {
            // the port the user picks from the port list
            using (DriveStandIn line = DriveStandIn.At("/dev/ttyUSB61", "--drive", "1:p2", "--drive", "3:e3"))
            {
                string appName, error;
                DriveSupport support = DefinitionFileTests.LoadedDriveSupport(service.PublicKey, out appName);
                support.CommunicationType = CommsType.WIRED;
                support.SetCommPort(line.Port);
                Assert.Contains(line.Port, support.GetSerialPortList());
                // The drive is tripped before the first read, which the Trips counter shows as 1.
                line.Command("status 3 tripped");

                DriveServiceParamControl counters = new DriveServiceParamControl(support, 3);
                Assert.True(counters.ReadServiceParametersFromDrive(3, new Progress(), out error), error);
                Assert.Equal(new[] { "Run time", "Energy", "Trips" }, counters.ItemDefinitions.Select(i => i.Name).ToArray());
                // Energy's stored value of 3456 displays as 345.6.
                Assert.Equal(new[] { "1200 h", "345.6", "1" }, counters.ItemDefinitions.Select(i => i.GetDisplayString()).ToArray());
                Assert.Equal("Demo E3 driveSizeName 3 230V 2.2newDrivePowerUnitKw ", counters.DriveDescription);

                List<string> shown = Messages.Capture();
                line.Command("status 3 stopped");
                // ResetControl on a fresh control shows exactly one notification. The read after
                // it finds Trips at 0, while run time and energy keep their values.
                new DriveServiceParamControl(support, 3).ResetControl(3);
                Assert.Equal(new[] { "ServiceParamCtrlFinished" }, shown.ToArray());
                DriveServiceParamControl again = new DriveServiceParamControl(support, 3);
                Assert.True(again.ReadServiceParametersFromDrive(3, new Progress(), out error), error);
                Assert.Equal(new[] { 1200, 3456, 0 }, again.ItemDefinitions.Select(i => i.Value).ToArray());

                // a drive type with no service counters
                Assert.False(new DriveServiceParamControl(support, 1).ReadServiceParametersFromDrive(1, new Progress(), out error));
                // The error text has the shape of Host.FormatString's fallback: the key, then its
                // arguments, separated by spaces.
                Assert.Equal("DriveSupportErrors ServiceParamReadNotSupport 1", error);
            }
        }
    }
}
