using System.Collections.Generic;
using System.IO;
using System.Linq;
using DriveSupport;
using Xunit;

namespace DriveSupport.Tests
{
    /// <summary>
    /// A PLC program built in a drive's PlcContainer as an editor builds it: compiled, saved,
    /// simulated, and written to, read from and erased in the drive stand-in.
    /// </summary>
    public class PlcTests : IClassFixture<DownloadServiceFixture>
    {
        private readonly DownloadServiceFixture service;

        public PlcTests(DownloadServiceFixture service)
        {
            this.service = service;
        }

        internal class Program
        {
            public object Input, Constant, Add, Output;
            public PlcEntryWrapper AddWrapper;
        }

        private static PlcEntryWrapper Wrap(PlcContainer plc, plcEntry entry, PlcRegisterEntryWrapper register)
        {
            PlcEntryWrapper wrapper = new PlcEntryWrapper(entry, false);
            wrapper.setPins();
            wrapper.RegisterWrapper = register;
            return wrapper;
        }

        /// <summary>
        /// Analog input 1 plus the constant 5, to the analog output.
        /// </summary>
        internal static Program Build(PlcContainer plc, bool linkConstant)
        {
            PlcDefinition def = plc.currentPlcDef;
            Program p = new Program();
            PlcEntryWrapper input = Wrap(plc, def.group[0].entry[0], plc.RegisterArray[1]);
            PlcEntryWrapper constant = Wrap(plc, def.group[0].entry[1], new PlcRegisterEntryWrapper(5, 0));
            PlcEntryWrapper output = Wrap(plc, def.group[0].entry[2], plc.RegisterArray[2]);
            p.AddWrapper = Wrap(plc, def.group[1].entry[0], null);
            p.AddWrapper.Sequence_ID = 1;
            p.Input = plc.AddBlock(input);
            p.Constant = plc.AddBlock(constant);
            p.Add = plc.AddBlock(p.AddWrapper);
            p.Output = plc.AddBlock(output);
            plc.AddLink(p.Input, input.ValidOutputPins[0], p.Add, p.AddWrapper.ValidInputPins[0]);
            if (linkConstant)
                plc.AddLink(p.Constant, constant.ValidOutputPins[0], p.Add, p.AddWrapper.ValidInputPins[1]);
            plc.AddLink(p.Add, p.AddWrapper.ValidOutputPins[0], p.Output, output.ValidInputPins[0]);
            return p;
        }

        [Fact]
        public void ProgramCompilesToTheDrivesImage()
        {
            string appName;
            DriveSupport support = DefinitionFileTests.LoadedDriveSupport(service.PublicKey, out appName);
            Drive drive = support.CreateDefaultDriveInstance("Demo P2", 0, 0);
            PlcContainer plc = drive.plcContainer;

            Build(plc, false);
            Assert.False(plc.isValid());
            plc.ClearPLC();

            Build(plc, true);
            Assert.True(plc.isValid());
            plc.CompileProgram();
            byte[] image = plc.CompiledCode;
            Assert.Equal(2048, image.Length);
            int sum = 0;
            for (int i = 0; i < 1023; i++) sum += (image[2 * i] << 8) + image[2 * i + 1];
            Assert.Equal((~sum) & 0xFFFF, (image[0x7FE] << 8) + image[0x7FF]);
            int flashAvailable, flashUsed, ramAvailable, ramUsed;
            plc.MemoryUsage(out flashAvailable, out flashUsed, out ramAvailable, out ramUsed);
            Assert.True(flashUsed > 0 && flashUsed < flashAvailable);
            Assert.Equal(144, ramAvailable);

            // deleting one of two wires from an output pin keeps the other; deleting the last
            // leaves the pin open
            plc.ClearPLC();
            Program p = Build(plc, false);
            PlcEntryWrapper input = ((PlcContainerFunctionBlock)p.Input).Wrapper;
            PlcEntryWrapper constant = ((PlcContainerFunctionBlock)p.Constant).Wrapper;
            PlcEntryWrapper output = ((PlcContainerFunctionBlock)p.Output).Wrapper;
            plc.AddLink(p.Input, input.ValidOutputPins[0], p.Output, output.ValidInputPins[0]);
            plc.RemoveLink(p.Input, input.ValidOutputPins[0], p.Output, output.ValidInputPins[0]);
            plc.AddLink(p.Add, p.AddWrapper.ValidOutputPins[0], p.Output, output.ValidInputPins[0]);
            plc.AddLink(p.Constant, constant.ValidOutputPins[0], p.Add, p.AddWrapper.ValidInputPins[1]);
            Assert.True(plc.isValid());
            plc.RemoveLink(p.Input, input.ValidOutputPins[0], p.Add, p.AddWrapper.ValidInputPins[0]);
            plc.AddLink(p.Constant, constant.ValidOutputPins[0], p.Add, p.AddWrapper.ValidInputPins[0]);
            Assert.False(plc.isValid());
        }

        [Fact]
        public void ProgramIsWrittenReadAndErasedInTheDrive()
        {
            using (DriveStandIn line = new DriveStandIn("--drive", "1:p2"))
            {
                DriveSupport support = OnlineTests.Online(service, line, CommsType.WIRED, 1);
                Drive drive = support.GetDriveInstanceList().Single();
                Assert.False(drive.DriveHasPlc);
                PlcContainer plc = drive.plcContainer;
                Build(plc, true);
                Assert.True(plc.isValid());
                plc.SetProgramID(0x1234);
                List<string> shown = Messages.Capture();

                Assert.True(drive.WritePlcToDrive(new Progress(), false, 1, null, false), string.Join(", ", shown));
                Assert.Equal("plc 1 2048 bytes, lock 0, id 4660", line.Command("plc 1"));
                byte[] read;
                Assert.True(drive.ReadPlcFromDrive(new Progress(), 1, out read));
                Assert.Equal(plc.CompiledCode, read);

                support.StopRealTimeMode();
                Assert.True(support.StartRealTimeMode(new Progress(), 1));
                drive = support.GetDriveInstanceList().Single();
                Assert.True(drive.DriveHasPlc);
                Assert.False(drive.DriveHasLockedPlc);
                Assert.Equal(0x1234, drive.DrivePlcID);

                // a locked program cannot be read back
                Assert.True(drive.WritePlcToDrive(new Progress(), true, 1, read, false));
                Assert.False(drive.ReadPlcFromDrive(new Progress(), 1, out read));
                Assert.Equal("PlcLockedInDrive", shown.Last());

                Assert.True(drive.ErasePlcInDrive(new Progress(), 1));
                Assert.Equal("plc 1 none", line.Command("plc 1"));
                support.StopRealTimeMode();
            }
        }

        [Fact]
        public void ProgramRunsInTheSimulator()
        {
            string appName;
            DriveSupport support = DefinitionFileTests.LoadedDriveSupport(service.PublicKey, out appName);
            PlcContainer plc = support.CreateDefaultDriveInstance("Demo P2", 0, 0).plcContainer;
            Build(plc, true);
            Assert.True(plc.isValid());
            plc.RegisterArray[1].setValue(37);

            plc.Simulate(true);
            for (int i = 0; i < 100 && plc.RegisterArray[2].getValue() != 42; i++)
                System.Threading.Thread.Sleep(20);
            plc.PauseSimulation();
            Assert.Equal(42, plc.RegisterArray[2].getValue());

            // a block placed while paused, its output not wired yet, is cleared too
            plc.AddBlock(Wrap(plc, plc.currentPlcDef.group[1].entry[0], null));
            plc.StopSimulation();
            Assert.Equal(0, plc.RegisterArray[1].getValue());
            Assert.Equal(0, plc.RegisterArray[2].getValue());
            plc.ExitSimulation();
        }

        [Fact]
        public void ProgramFilesAreSavedAndLoaded()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            PlcProgramFileManager files = new PlcProgramFileManager();

            PlcProgram program = new PlcProgram();
            program.driveType = "Demo P2";
            program.firmware = 1.20m;
            program.programName = "Sum";
            SaveBlockType block = new SaveBlockType();
            block.id = 10;
            block.squenceID = 1;
            block.plcEntry = "Add";
            program.blocks = new SaveBlockType[] { block };
            files.WriteOutPlcProgram(program, Path.Combine(dir, "sum.plc"));
            PlcProgram loaded = files.ReadInPlcProgram(Path.Combine(dir, "sum.plc"));
            Assert.Equal("Demo P2", loaded.driveType);
            Assert.Equal(1.20m, loaded.firmware);
            Assert.Equal("Add", loaded.blocks.Single().plcEntry);
            Assert.Equal(1, loaded.blocks.Single().squenceID);

            // the secured form carries the image with the drive it is bound to
            byte[] image = new byte[2048];
            for (int i = 0; i < image.Length; i++) image[i] = (byte)(i * 7);
            string serial, driveType, expireDate;
            int firmware, lockFlag, invalidLicense;
            files.WriteSecurityPlcProgram(image, Path.Combine(dir, "sum.splc"), "SN123456789", "Demo P2", 0x0120, 1, "2027-12-31", 0);
            Assert.Equal(image, files.ReadSecurityPlcProgram(Path.Combine(dir, "sum.splc"),
                out serial, out driveType, out firmware, out lockFlag, out expireDate, out invalidLicense));
            Assert.Equal(new object[] { "SN123456789", "Demo P2", 0x0120, 1, "2027-12-31", 0 },
                new object[] { serial, driveType, firmware, lockFlag, expireDate, invalidLicense });

            // without a drive type, only the image, serial, firmware and lock are kept
            files.WriteSecurityPlcProgram(image, Path.Combine(dir, "old.splc"), "SN123456789", null, 0x0110, 0, "2027-12-31", 1);
            Assert.Equal(image, files.ReadSecurityPlcProgram(Path.Combine(dir, "old.splc"),
                out serial, out driveType, out firmware, out lockFlag, out expireDate, out invalidLicense));
            Assert.Equal(new object[] { "SN123456789", null, 0x0110, 0, null, 0 },
                new object[] { serial, driveType, firmware, lockFlag, expireDate, invalidLicense });
            Directory.Delete(dir, true);
        }

        [Fact]
        public void UserPlcParametersAreReadWithTheDrive()
        {
            using (DriveStandIn line = new DriveStandIn("--drive", "1:p2"))
            {
                // the drive's user parameters start at 15; the sample definition numbers its own from 16
                line.Command("plcparam 1 0 100 2 0 Boost");
                line.Command("plcparam 1 1 500 1 2 Pump speed setpoint");
                DriveSupport support = OnlineTests.Online(service, line, CommsType.WIRED, 1);
                Drive drive = support.ReadFromDrive(1, new Progress(), true);
                RangeParameter user = (RangeParameter)drive.GetSingleParameter(1, 16);
                Assert.Equal("Pump speed setpoint", user.ShortDescription);
                Assert.Equal("Hz", user.Units);
                Assert.Equal(new[] { -500, 500, 2 }, new[] { user.InternalMin, user.InternalMax, user.DecimalPlaces });
                Assert.True(user.ShowPLCParam);
                Assert.False(drive.GetSingleParameter(1, 17).ShowPLCParam);
                support.StopRealTimeMode();
            }
        }
    }
}
