/*
 * Covers scope mode: a scope drive's channel and trip-code lists and their change event, live
 * polling and triggered capture against a DriveStandIn drive, and scope files saved and loaded
 * back. Triggered capture runs in a fixed order. SetDriveEvent arms the trigger, TriggerHappened
 * and TriggerDataReady poll, and RetrieveTriggerSetting and RetrieveTriggerDataForAllChannels read
 * the result. ResetDriveEvent then clears the captured data. Scope data and setting files are
 * saved by one drive and loaded back through its DriveSupport.
 */
using System.IO;
using System.Linq;
using DriveSupport;
using Xunit;

namespace DriveSupport.Tests
{
    /// <summary>
    /// Scope mode: the channel list of the definition, live logging and triggered capture on the
    /// drive stand-in, and the scope files.
    /// </summary>
    public class ScopeTests : IClassFixture<DownloadServiceFixture>
    {
        private readonly DownloadServiceFixture service;

        public ScopeTests(DownloadServiceFixture service)
        {
            this.service = service;
        }

        /// <summary>
        /// Progress sink for the trigger-data download. Setters that only inform a display drop
        /// their values, while Current and IsEnabled keep what the library writes.
        /// </summary>
        class ScopeProgress : IScopeProgressControl
        {
            public int Minimum { set { } }
            public int Maximum { set { } }
            public int Current { get; set; }
            public string Message { set { } }
            public bool IsEnabled { get; set; }
        }

        /// <summary>
        /// Copies ScopeItemList, cast item by item in the foreach, into an array so the facts can
        /// index it and use LINQ on it.
        /// </summary>
        private static LoggableItemDefinition[] Channels(Drive drive)
        {
            System.Collections.Generic.List<LoggableItemDefinition> list = new System.Collections.Generic.List<LoggableItemDefinition>();
            foreach (LoggableItemDefinition item in drive.ScopeItemList) list.Add(item);
            return list.ToArray();
        }

        [Fact]
        public void ScopeDriveListsItsChannelsAndTripCodes()
        {
            string appName;
            DriveSupport support = DefinitionFileTests.LoadedDriveSupport(service.PublicKey, out appName);
            int listChanges = 0;
            // The counter proves that creating the scope drive raises ScopeDriveListChanged
            // exactly once; IsScopeMode is set before the drive is created.
            support.ScopeDriveListChanged += () => listChanges++;
            support.IsScopeMode = true;
            Drive drive = support.CreateDefaultScopeDriveInstance("Demo P2", 0, 0);
            Assert.Equal(1, listChanges);
            Assert.Same(drive, support.GetDriveInstanceList().Single());

            LoggableItemDefinition[] channels = Channels(drive);
            Assert.Equal(new[] { "Output Frequency", "Output Power" }, channels.Select(c => c.Name).ToArray());
            Assert.Equal(500, channels[0].MaxValue);
            Assert.Equal(7.5, channels[1].MaxValue);
            Assert.Equal("kW", channels[1].Units);
            System.Collections.Generic.List<string> trips = new System.Collections.Generic.List<string>();
            foreach (LoggingTripCodeDefinition trip in drive.ScopeTripCodeList) trips.Add(trip.Name);
            Assert.Equal(new[] { "Over current", "Over voltage" }, trips.ToArray());

            // A second instance of the same definition, made with PowerType.HP, reports the power
            // channel in HP with a maximum of 13 instead of 7.5 kW.
            Drive hp = support.CreateScopeDriveInstance(drive.Definition, 0x2203, true, PowerType.HP, DriveDataSource.NonNetwork, 0);
            Assert.Equal("HP", Channels(hp)[1].Units);
            Assert.Equal(13, Channels(hp)[1].MaxValue);
        }

        [Fact]
        public void LiveAndTriggeredCaptureReturnTheDrivesValues()
        {
            using (DriveStandIn line = new DriveStandIn("--drive", "1:p2"))
            {
                DriveSupport support = OnlineTests.Online(service, line, CommsType.WIRED, 1);
                Drive drive = support.GetDriveInstanceList().Single();
                // Four channel slots, with the first two set to 1 and 2. Each polling call gets a
                // clone, so the array stays as later calls receive it whatever a call does with
                // its copy.
                int[] channels = { 1, 2, 0, 0 };
                int poles, baseSpeed;
                uint timeTag;

                // live logging of the drive running at 30 Hz
                drive.MonitorDriveControl.SpeedSettingValue = 30.0;
                drive.UpdateMonitorUserSetting();
                drive.SetScopeComms();
                line.Command("status 1 running");
                // At the 30 Hz setting, the running drive answers 300 and 45 on the two channels.
                // After the status switches to stopped, every slot reads 0.
                int[] values = drive.PollDriveForData(0.5f, 0, 0, 0, (int[])channels.Clone(), new int[4], out poles, out baseSpeed, out timeTag);
                Assert.Equal(new[] { 300, 45, 0, 0 }, values);
                line.Command("status 1 stopped");
                Assert.Equal(new[] { 0, 0, 0, 0 }, drive.PollDriveForData(0.5f, 0, 0, 0, (int[])channels.Clone(), new int[4], out poles, out baseSpeed, out timeTag));
                drive.StopScopeComms();

                // triggered capture: arm at output frequency >= 20.0 Hz, then run the drive at 30 Hz
                Assert.True(drive.SetDriveEvent(100, 0.5f, 200, 0, 0, 0, 0, channels));
                int triggered;
                // While the drive is stopped, TriggerHappened succeeds but reports triggered 0,
                // and no data is ready. Once the drive runs, it reports 1, the data is ready and
                // baseSpeed reads 500.
                Assert.True(drive.TriggerHappened(0.5f, 200, 100, 0, 0, 0, 0, channels, out poles, out baseSpeed, out triggered));
                Assert.Equal(0, triggered);
                Assert.False(drive.TriggerDataReady(0.5f, 200, 100, 0, 0, 0, 0, channels, out poles, out baseSpeed));

                line.Command("status 1 running");
                Assert.True(drive.TriggerHappened(0.5f, 200, 100, 0, 0, 0, 0, channels, out poles, out baseSpeed, out triggered));
                Assert.Equal(1, triggered);
                Assert.True(drive.TriggerDataReady(0.5f, 200, 100, 0, 0, 0, 0, channels, out poles, out baseSpeed));
                Assert.Equal(500, baseSpeed);

                int[] setting;
                Assert.True(drive.RetrieveTriggerSetting(out setting));
                Assert.True(drive.DriveHasTriggerData);
                // The trigger level 200 armed by SetDriveEvent comes back as a big-endian pair in
                // setting[3] and setting[4]: 200 is 0x00C8, so setting[3] is 0 and setting[4] is
                // 200.
                Assert.Equal(200, (setting[3] << 8) + setting[4]);

                // The mask picks the first two channels. The first gets 511 samples starting 301,
                // 302, and the second starts at 46.
                Assert.Equal(1, drive.RetrieveTriggerDataForAllChannels(new[] { true, true, false, false }, new ScopeProgress()));
                Assert.Equal(511, drive.ScopeProperty.GetTriggerData(0).Count);
                Assert.Equal(new double[] { 301, 302 }, drive.ScopeProperty.GetTriggerData(0).Take(2).ToArray());
                Assert.Equal(46, drive.ScopeProperty.GetTriggerData(1)[0]);

                // After ResetDriveEvent the setting can still be retrieved, but
                // DriveHasTriggerData turns false.
                Assert.True(drive.ResetDriveEvent(channels, out poles, out baseSpeed));
                Assert.True(drive.RetrieveTriggerSetting(out setting));
                Assert.False(drive.DriveHasTriggerData);
                support.StopRealTimeMode();
            }
        }

        [Fact]
        public void ScopeFilesLoadBackWhatWasSaved()
        {
            string appName;
            DriveSupport support = DefinitionFileTests.LoadedDriveSupport(service.PublicKey, out appName);
            support.IsScopeMode = true;
            Drive drive = support.CreateDefaultScopeDriveInstance("Demo P2", 0, 0);
            drive.Address = 7;
            // Both files sit in this DriveSupport's own application folder, which its random
            // appName makes unique.
            string data = Path.Combine(Host.AppFolder(appName), "capture.scope"), setting = Path.Combine(Host.AppFolder(appName), "setting.scope"), error;
            Assert.True(drive.SaveScopeData(data, 0.01, 5.0, true, "Output Frequency;Output Power", "1;2", "trigger", "0,1;0.01,2", out error), error);
            Assert.True(drive.SaveScopeSetting(setting, "Output Frequency", "1", "live", out error), error);

            int address;
            // The address is read from the data file alone and then passed to
            // LoadScopeDataFromFile. That call returns every saved field unchanged and adds a
            // drive instance with address 7 at the end of the list.
            Assert.True(support.LoadScopeAddressFromFile(data, out error, out address), error);
            Assert.Equal(7, address);
            double interval, maxTime;
            bool isTrigger;
            string registers, channelSetting, logging, values;
            Assert.True(support.LoadScopeDataFromFile(data, address, out error, out interval, out maxTime, out isTrigger, out registers, out channelSetting, out logging, out values), error);
            Assert.Equal(new object[] { 0.01, 5.0, true, "Output Frequency;Output Power", "1;2", "trigger", "0,1;0.01,2" },
                new object[] { interval, maxTime, isTrigger, registers, channelSetting, logging, values });
            Assert.Equal(7, support.GetDriveInstanceList().Last().Address);

            int driveCode;
            Assert.True(support.LoadScopeSettingFromFile(setting, out error, out registers, out channelSetting, out logging, out driveCode), error);
            // The setting file yields the channel text, channel setting and logging mode as saved,
            // plus a drive code that no argument to SaveScopeSetting supplied.
            Assert.Equal(new object[] { "Output Frequency", "1", "live", 0x1150 }, new object[] { registers, channelSetting, logging, driveCode });
        }
    }
}
