/*
 * Checks drives built from the loaded sample definition with no line attached, so every value
 * comes from the definition and the test's own edits. The constructor loads a DriveSupport through
 * DefinitionFileTests.LoadedDriveSupport, and each test creates its drives with
 * CreateDefaultDriveInstance. The tests cover display formatting and ranges, how SetDisplayCurrent
 * treats bad input, hide and option conditions, defaults and user defaults, copying to another
 * drive size, and saving and loading single and project parameter-set files. Files are written
 * into the app folder the support reports.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DriveSupport;
using Xunit;

namespace DriveSupport.Tests
{
    /// <summary>
    /// Drives created from the sample definition with no drive connected: their parameters, editing,
    /// defaults, copying, and the parameter-set files.
    /// </summary>
    public class OfflineDriveTests : IClassFixture<DownloadServiceFixture>
    {
        private readonly DriveSupport support;
        private readonly string appName;

        /// <summary>
        /// xUnit builds a new instance for each test, so each test works on a freshly loaded
        /// support with its own drive list.
        /// </summary>
        public OfflineDriveTests(DownloadServiceFixture service)
        {
            support = DefinitionFileTests.LoadedDriveSupport(service.PublicKey, out appName);
        }

        /// <summary>
        /// Files go under the app folder named when the support was loaded.
        /// </summary>
        private string TempFile(string name)
        {
            return Path.Combine(Host.AppFolder(appName), name);
        }

        [Fact]
        public void DefaultDriveListsGroupsParametersRangesAndOptions()
        {
            // The second argument is 0 here and 0x2403 for the drive below. With 0x2403 and
            // horsepower units, P1-01 shows 60.0 rpm instead of 50.0 Hz.
            Drive drive = support.CreateDefaultDriveInstance("Demo P2", 0, (int)PowerType.kW);
            Assert.Equal(new[] { "Basic Parameters", "Extended Parameters", "Communication Parameters" }, drive.GetGroups().ToArray());
            Assert.Equal(8, drive.GetGroupParameters("Basic Parameters").Length);

            // GetSingleParameter takes the group number and then the parameter number, so (1, 1)
            // is P1-01, as the exported report names it.
            RangeParameter speed = (RangeParameter)drive.GetSingleParameter(1, 1);
            Assert.Equal("Maximum Speed Limit", speed.ShortDescription);
            Assert.Equal("50.0", speed.DisplayValue);
            Assert.Equal("0.0 ... 500.0", speed.GetDisplayRange());
            Assert.Equal("Hz", speed.Units);
            // P1-03 shows two decimals with its unit inside DisplayValue, whereas P1-01 shows one
            // decimal and keeps its unit in Units.
            Assert.Equal("5.00 s", drive.GetSingleParameter(1, 3).DisplayValue);
            Assert.Equal(new[] { "0: Terminal control", "1: Keypad control", "2: Fieldbus control" },
                ((ListParameter)drive.GetSingleParameter(1, 4)).GetOptionList().ToArray());

            Drive hp = support.CreateDefaultDriveInstance("Demo P2", 0x2403, (int)PowerType.HP);
            Assert.Equal("60.0", hp.GetSingleParameter(1, 1).DisplayValue);
            Assert.Equal("rpm", ((RangeParameter)hp.GetSingleParameter(1, 1)).Units);
        }

        [Fact]
        public void EditingSetsValuesRefusesBadOnesAndUpdatesConditions()
        {
            Drive drive = support.CreateDefaultDriveInstance("Demo P2", 0, (int)PowerType.kW);
            RangeParameter speed = (RangeParameter)drive.GetSingleParameter(1, 1);
            // P1-01 is held in tenths, so 45.5 is stored as 455.
            speed.SetDisplayCurrent("45.5");
            Assert.Equal(455, speed.InternalValue);
            // Both the out-of-range 900 and the unparsable "fast" are ignored without an exception
            // and leave 455. An unknown list option, by contrast, throws.
            speed.SetDisplayCurrent("900");
            speed.SetDisplayCurrent("fast");
            Assert.Equal(455, speed.InternalValue);

            ListParameter control = (ListParameter)drive.GetSingleParameter(1, 4);
            Assert.Throws<System.ArgumentException>(() => control.SetDisplayCurrent("7: Unknown"));
            Parameter scaling = drive.GetSingleParameter(2, 1);
            // P2-01 stays hidden until the control mode is set to keypad.
            Assert.True(scaling.IsHidden);
            control.SetDisplayCurrent("1: Keypad control");
            Assert.Equal(1, control.InternalValue);
            Assert.False(scaling.IsHidden);
            // With the maximum speed at 40, the fieldbus option drops out of the control list.
            speed.SetDisplayCurrent("40");
            Assert.DoesNotContain("2: Fieldbus control", control.GetOptionList());

            // a propagation script writes another parameter
            ((ListParameter)drive.GetSingleParameter(2, 2)).SetDisplayCurrent("1: Minimum speed 10 Hz");
            Assert.Equal("10.0", drive.GetSingleParameter(1, 2).DisplayValue);

            // P1-05 is a composite: part 0 is a count and part 1 is the Auto Restart option, and
            // both are kept in one internal value.
            CompositeParameter restart = (CompositeParameter)drive.GetSingleParameter(1, 5);
            Assert.Equal("Auto Restart", restart.SubParams[1].ShortDescription);
            ((RangeParameter)restart.SubParams[0]).SetDisplayCurrent("9");
            ((ListParameter)restart.SubParams[1]).SetDisplayCurrent("0: Disabled");
            // With the option disabled, the internal value equals the count, 9.
            Assert.Equal(9, restart.InternalValue);
            // 0x1C is 28, and it shows as a count of 12 with the option enabled. DisplayValue
            // joins the two parts with CRLF.
            restart.InternalValue = 0x1C;
            Assert.Equal("12\r\n1: Enabled", restart.DisplayValue);
        }

        [Fact]
        public void DefaultsAreRestoredAndDifferencesListed()
        {
            Drive drive = support.CreateDefaultDriveInstance("Demo P2", 0, (int)PowerType.kW);
            ((RangeParameter)drive.GetSingleParameter(1, 3)).SetDisplayCurrent("7.5");
            ((RangeParameter)((CompositeParameter)drive.GetSingleParameter(1, 5)).SubParams[0]).SetDisplayCurrent("4");
            // Only the two edited parameters, numbers 3 and 5, differ from the defaults; ParamNum
            // is the number within the group.
            Assert.Equal(new[] { 3, 5 }, drive.GetGroupDiffParameters("Basic Parameters", false).Select(p => p.ParamNum).ToArray());

            // P1-03 is held in hundredths of a second, so a user default of 900 shows as 9.00 s.
            drive.GetSingleParameter(1, 3).UserDefaultValue = 900;
            drive.RestoreUserDefaults();
            Assert.Equal("9.00 s", drive.GetSingleParameter(1, 3).DisplayValue);
            drive.RestoreDefaults();
            Assert.Empty(drive.GetGroupDiffParameters("Basic Parameters", false));
            // 0x13 is the definition's default for P1-05, which RestoreDefaults puts back.
            Assert.Equal(0x13, drive.GetSingleParameter(1, 5).InternalValue);

            // a composite's defaults live in its parts, as a drive's user defaults are read into it
            Parameter restart = drive.GetSingleParameter(1, 5);
            restart.UserDefaultValue = 0x0A;
            drive.RestoreUserDefaults();
            Assert.Equal(0x0A, restart.InternalValue);
            Assert.Empty(drive.GetGroupDiffParameters("Basic Parameters", true));
            // Setting InternalDefaultValue on the composite changes what RestoreDefaults puts
            // back.
            restart.InternalDefaultValue = 0x1F;
            drive.RestoreDefaults();
            Assert.Equal(0x1F, restart.InternalValue);
        }

        [Fact]
        public void ParametersAreCopiedToAnotherDrive()
        {
            Drive source = support.CreateDefaultDriveInstance("Demo P2", 0, (int)PowerType.kW);
            ((RangeParameter)source.GetSingleParameter(1, 3)).SetDisplayCurrent("12.5");
            ((RangeParameter)source.GetSingleParameter(5, 1)).SetDisplayCurrent("9");
            // The target is created with 0x2403 in place of 0, which the address comment below
            // calls another drive size.
            Drive target = support.CreateDefaultDriveInstance("Demo P2", 0x2403, (int)PowerType.kW);

            Drive copy = support.CopyParameters(target, source, new Progress());
            Assert.Equal("12.50 s", copy.GetSingleParameter(1, 3).DisplayValue);
            // the address does not copy to another drive size
            Assert.Equal(1, copy.GetSingleParameter(5, 1).InternalValue);
        }

        [Fact]
        public void ParameterSetFileLoadsBackWithItsValuesAndBadge()
        {
            Drive drive = support.CreateDefaultDriveInstance("Demo P2", 0, (int)PowerType.kW);
            ((RangeParameter)drive.GetSingleParameter(1, 3)).SetDisplayCurrent("12.5");
            ((ListParameter)drive.GetSingleParameter(1, 4)).SetDisplayCurrent("1: Keypad control");
            // The whole composite value is set directly and must come back unchanged from the
            // file.
            drive.GetSingleParameter(1, 5).InternalValue = 0x07;
            ((RangeParameter)drive.GetSingleParameter(5, 1)).SetDisplayCurrent("5");
            string file = TempFile("set.xml"), error;
            // The assert message carries the error text SaveParamSet reports.
            Assert.True(drive.SaveParamSet(file, out error), error);

            int address;
            // The address is read from the file on its own, without loading a drive; the 5 comes
            // from P5-01.
            Assert.True(support.LoadParameterSetAddressFromFile(file, out error, out address), error);
            Assert.Equal(5, address);
            Assert.True(support.LoadParameterSetFromFile(file, out error, null), error);
            // Loading adds a new drive at the end of the support's list instead of overwriting the
            // drive that was saved.
            Drive loaded = support.GetDriveInstanceList().Last();
            Assert.NotSame(drive, loaded);
            Assert.Equal("12.50 s", loaded.GetSingleParameter(1, 3).DisplayValue);
            Assert.Equal("1: Keypad control", loaded.GetSingleParameter(1, 4).DisplayValue);
            Assert.Equal(0x07, loaded.GetSingleParameter(1, 5).InternalValue);
            Assert.Equal(5, loaded.GetSingleParameter(5, 1).InternalValue);

            // Notification.FormatString is static. This override makes companyNameInSavedFiles
            // give a different name from the one written into the file, so the badge check refuses
            // the file.
            Notification.FormatString = (key, args) => key == "companyNameInSavedFiles" ? "OtherMaker" : Host.FormatString(key, args);
            try
            {
                Assert.False(support.LoadParameterSetFromFile(file, out error, null));
                Assert.Equal("DriveSupportFileBadgeNotMatch", error);
            }
            finally
            {
                // Restored in finally because the static formatter is shared with every other
                // test.
                Notification.FormatString = Host.FormatString;
            }
        }

        [Fact]
        public void ProjectFileLoadsBothDrives()
        {
            Drive p2 = support.CreateDefaultDriveInstance("Demo P2", 0, (int)PowerType.kW);
            ((RangeParameter)p2.GetSingleParameter(1, 1)).SetDisplayCurrent("42");
            ((RangeParameter)p2.GetSingleParameter(5, 1)).SetDisplayCurrent("4");
            // The E3 keeps its address in part 0 of its P1-03 composite, where the P2 uses P5-01.
            // That is why the addresses read back below are 4 and 5.
            Drive e3 = support.CreateDefaultDriveInstance("Demo E3", 0, (int)PowerType.kW);
            ((RangeParameter)e3.GetSingleParameter(1, 1)).SetDisplayCurrent("33");
            ((RangeParameter)((CompositeParameter)e3.GetSingleParameter(1, 3)).SubParams[0]).SetDisplayCurrent("5");
            string file = TempFile("project.xml"), error;
            // A project file is the two drives' ParamProgram objects written as one compressed XML
            // list, in this order.
            new XmlUtils().WriteCompressedXmlToFile(new List<ParamProgram> { p2.SaveParamSetToXml(), e3.SaveParamSetToXml() }, typeof(List<ParamProgram>), file);

            List<int> addresses;
            Assert.True(support.LoadProjectParameterSetAddressFromFile(file, out error, out addresses), error);
            // The addresses come back in file order without loading any drive.
            Assert.Equal(new[] { 4, 5 }, addresses.ToArray());
            // Both drives are removed first, since the asserts below expect the list to hold
            // exactly the two loaded drives.
            support.RemoveDriveInstance(ref p2);
            support.RemoveDriveInstance(ref e3);
            Assert.True(support.LoadProjectParameterSetFromFile(file, out error), error);
            List<Drive> loaded = support.GetDriveInstanceList();
            Assert.Equal(new[] { "Demo P2", "Demo E3" }, loaded.Select(d => d.Definition.driveID).ToArray());
            Assert.Equal(new[] { 4, 5 }, loaded.Select(d => d.Address).ToArray());
            Assert.Equal("42.0", loaded[0].GetSingleParameter(1, 1).DisplayValue);
            Assert.Equal("33.0", loaded[1].GetSingleParameter(1, 1).DisplayValue);
        }

        [Fact]
        public void ExportWritesTheTextReport()
        {
            Drive drive = support.CreateDefaultDriveInstance("Demo P2", 0, (int)PowerType.kW);
            ((RangeParameter)drive.GetSingleParameter(1, 3)).SetDisplayCurrent("12.5");
            string file = TempFile("report.txt"), error;
            Assert.True(drive.ExportParamSet(file, out error), error);
            // The report is read as UTF-16 through Encoding.Unicode. Splitting on '\n' and
            // trimming '\r' leaves one entry per line.
            string[] lines = File.ReadAllText(file, Encoding.Unicode).Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            Assert.Equal("Demo P2 Drive V1.20", lines[0]);
            // A changed parameter's line starts with an asterisk and an unchanged one with two
            // spaces; each ends with its display value and unit.
            Assert.Contains(lines, l => l.StartsWith("* P1-03 Acceleration Time") && l.EndsWith("12.50 s s"));
            Assert.Contains(lines, l => l.StartsWith("  P1-01 Maximum Speed Limit") && l.EndsWith("50.0 Hz"));
        }
    }
}
