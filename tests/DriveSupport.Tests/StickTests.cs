/*
 * Runs a DriveStandIn with a parameter stick beside the drive at address 1. A parameter set edited
 * on the read drive goes to the stick and comes back as a separate drive instance whose source is
 * the stick. A locked PLC program built by PlcTests.Build is written to the stick and then erased.
 * The DriveStandIn plc command reports the stick's program under address 255, apart from the
 * drive's own at address 1.
 */
using System.Collections.Generic;
using System.Linq;
using DriveSupport;
using Xunit;

namespace DriveSupport.Tests
{
    /// <summary>
    /// The parameter stick on the drive stand-in's line: its version, and parameter sets written to
    /// it and read back as a drive.
    /// </summary>
    public class StickTests : IClassFixture<DownloadServiceFixture>
    {
        private readonly DownloadServiceFixture service;

        public StickTests(DownloadServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void ParameterSetGoesToTheStickAndComesBackAsADrive()
        {
            using (DriveStandIn line = new DriveStandIn("--stick", "--drive", "1:p2"))
            {
                DriveSupport support = OnlineTests.Online(service, line, CommsType.WIRED, 1);
                // Reading the stick's info must return 150 before any data moves.
                Assert.Equal(150, support.ReadOptiStickInfo(new Progress()));

                // Edits go through the display setters: 22.5 for parameter 1,3 comes back
                // formatted as 22.50 s, and the list entry is set by its full display text.
                Drive drive = support.ReadFromDrive(1, new Progress(), true);
                ((RangeParameter)drive.GetSingleParameter(1, 3)).SetDisplayCurrent("22.5");
                ((ListParameter)drive.GetSingleParameter(1, 4)).SetDisplayCurrent("1: Keypad control");
                Assert.True(drive.WriteParameterSetToOptiStick(new Progress(), drive, false));

                Assert.True(support.ReadFromOptiStick(new Progress()));
                // Reading the stick adds an instance marked by its data source, so Single picks
                // the stick's copy out of a list that still holds the drive.
                Drive stick = support.GetDriveInstanceList().Single(d => d.DriveDataSource == DriveDataSource.OptiStick);
                Assert.Equal("Demo P2", stick.DriveType);
                Assert.Equal(0x2203, stick.DriveCode);
                Assert.Equal("22.50 s", stick.GetSingleParameter(1, 3).DisplayValue);
                Assert.Equal("1: Keypad control", stick.GetSingleParameter(1, 4).DisplayValue);
                Assert.Equal(PowerType.kW, stick.DrivePowerUnits);
                support.StopRealTimeMode();
            }
        }

        [Fact]
        public void PlcProgramIsWrittenToTheStickAndErased()
        {
            using (DriveStandIn line = new DriveStandIn("--stick", "--drive", "1:p2"))
            {
                DriveSupport support = OnlineTests.Online(service, line, CommsType.WIRED, 1);
                Drive drive = support.GetDriveInstanceList().Single();
                PlcTests.Build(drive.plcContainer, true);
                // 0x0042 is 66 in decimal, the id in the stick's plc answer.
                drive.plcContainer.SetProgramID(0x0042);
                List<string> shown = Messages.Capture();

                // Writing with true gives lock 1 on the stick, while the drive's own program slot
                // at address 1 stays empty.
                Assert.True(drive.WritePlcToOptistick(new Progress(), true), string.Join(", ", shown));
                Assert.Equal("plc 255 2048 bytes, lock 1, id 66", line.Command("plc 255"));
                Assert.Equal("plc 1 none", line.Command("plc 1"));

                Assert.True(drive.ErasePlcInOptistick(new Progress()));
                Assert.Equal("plc 255 none", line.Command("plc 255"));
                support.StopRealTimeMode();
            }
        }
    }
}
