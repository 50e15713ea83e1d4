using System.Collections.Generic;
using System.Linq;
using DriveSupport;
using Xunit;

namespace DriveSupport.Tests
{
    /// <summary>
    /// Going online against the drive stand-in: the scan finds the drives at their addresses and
    /// the read returns the stand-in's values.
    /// </summary>
    public class OnlineTests : IClassFixture<DownloadServiceFixture>
    {
        private readonly DownloadServiceFixture service;

        public OnlineTests(DownloadServiceFixture service)
        {
            this.service = service;
        }

        public static DriveSupport Online(DownloadServiceFixture service, DriveStandIn line, CommsType framing, int maxAddress)
        {
            string appName;
            DriveSupport support = DefinitionFileTests.LoadedDriveSupport(service.PublicKey, out appName);
            support.CommunicationType = framing;
            List<string> shown = Messages.Capture();
            support.SetCommPort(line.Port);
            Assert.True(support.StartRealTimeMode(new Progress(), maxAddress), string.Join(", ", shown));
            return support;
        }

        [Fact]
        public void ScanFindsTheDrivesAndReadReturnsTheirValues()
        {
            using (DriveStandIn line = new DriveStandIn("--drive", "1:p2", "--drive", "3:e3"))
            {
                DriveSupport support = Online(service, line, CommsType.WIRED, 4);
                Assert.Equal(new[] { 1, 3 }, support.GetDriveInstanceList().Select(d => d.Address).OrderBy(a => a).ToArray());
                Assert.Equal(new[] { "Demo E3", "Demo P2" }, support.GetDriveInstanceList().Select(d => d.Definition.driveID).OrderBy(n => n).ToArray());

                line.Set(1, 1, 1, 600);
                Drive p2 = support.ReadFromDrive(1, new Progress(), true);
                Assert.Equal("60.0", p2.GetSingleParameter(1, 1).DisplayValue);
                Assert.Equal("3\r\n1: Enabled", p2.GetSingleParameter(1, 5).DisplayValue);
                Drive e3 = support.ReadFromDrive(3, new Progress(), true);
                Assert.Equal(3, ((CompositeParameter)e3.GetSingleParameter(1, 3)).SubParams[0].InternalValue);
                support.StopRealTimeMode();

                // a scan cancelled at address 2 ends there
                Assert.False(support.StartRealTimeMode(new Progress { CancelAt = 2 }, 4));

                // a port that cannot open is reported as such, and no scan runs
                List<string> shown = Messages.Capture();
                support.SetCommPort("/dev/ttyNoSuchPort");
                Assert.False(support.StartRealTimeMode(new Progress(), 4));
                Assert.Equal(new[] { "CannotOpenSerialPort /dev/ttyNoSuchPort" }, shown);
            }
        }

        [Fact]
        public void BluetoothFramingFindsAndReadsTheDrives()
        {
            using (DriveStandIn line = new DriveStandIn("--bluetooth", "--stick", "--drive", "2:p2", "--drive", "3:e3"))
            {
                DriveSupport support = Online(service, line, CommsType.BLUETOOTH, 3);
                Assert.Equal(new[] { 2, 3 }, support.GetDriveInstanceList().Select(d => d.Address).OrderBy(a => a).ToArray());
                line.Set(2, 1, 3, 1234);
                Drive p2 = support.ReadFromDrive(2, new Progress(), true);
                Assert.Equal("12.34 s", p2.GetSingleParameter(1, 3).DisplayValue);
                // the stick's reads send their own sync, which Bluetooth leaves out; a prompt reply is still read
                Assert.Equal(150, support.ReadOptiStickInfo(new Progress()));
                Assert.True(p2.WriteParameterSetToOptiStick(new Progress(), p2, false));
                Assert.True(support.ReadFromOptiStick(new Progress()));
                support.StopRealTimeMode();
            }
        }
    }
}
