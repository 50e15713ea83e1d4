/*
 * Writes to a P2 drive on a DriveStandIn line brought online with OnlineTests.Online, and checks
 * each result on the line through Get or Command. The tests cover a direct single write, edits
 * sent by the real-time timer, a parameter-set write refused while the drive runs, and factory and
 * user defaults held in the drive. They also cover a power-unit change and real-time reads that
 * end when the line stops answering. WaitFor here returns its last result instead of asserting, so
 * the tests wrap it in Assert.True.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using DriveSupport;
using Xunit;

namespace DriveSupport.Tests
{
    /// <summary>
    /// Writing to drives found on the stand-in, and the real-time updates of a connected drive.
    /// </summary>
    public class OnlineWriteTests : IClassFixture<DownloadServiceFixture>
    {
        private readonly DownloadServiceFixture service;

        public OnlineWriteTests(DownloadServiceFixture service)
        {
            this.service = service;
        }

        /// <summary>
        /// Polls every 10 ms until the condition holds or the given seconds pass, pumping messages
        /// with Application.DoEvents between polls. It returns one last check of the condition.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return condition();
        }

        [Fact]
        public void EditedValueReachesTheDrive()
        {
            using (DriveStandIn line = new DriveStandIn("--drive", "1:p2"))
            {
                DriveSupport support = OnlineTests.Online(service, line, CommsType.WIRED, 1);
                Drive drive = support.ReadFromDrive(1, new Progress(), true);
                // A direct write of raw 750 to P1-03 must land on the line unchanged.
                Assert.True(drive.WriteSingleParameterToDrive(drive.GetSingleParameter(1, 3), 0, 750));
                Assert.Equal(750, line.Get(1, 1, 3));

                // an edit on a connected drive goes out through the real-time timer
                drive.IsConnected = true;
                // The drive is marked connected, with group 1 current, before the timer starts;
                // both edits below are in group 1.
                drive.CurrentGroupIndex = 1;
                support.realTimeTimer.Start();
                RangeParameter speed = (RangeParameter)drive.GetSingleParameter(1, 1);
                speed.ParamEditing = true;
                speed.SetDisplayCurrent("42.5");
                // 42.5 is 425 tenths. The wait needs both that register value and
                // UpdateValueToDrive cleared.
                Assert.True(WaitFor(() => line.Get(1, 1, 1) == 425 && !drive.UpdateValueToDrive, 10));

                // an edited part of a composite sends the composite's packed value
                RangeParameter restarts = (RangeParameter)((CompositeParameter)drive.GetSingleParameter(1, 5)).SubParams[0];
                restarts.ParamEditing = true;
                restarts.SetDisplayCurrent("5");
                // The drive was read with P1-05 at a count of 3 and the option enabled. With the
                // count set to 5, the value on the line becomes 0x15.
                Assert.True(WaitFor(() => line.Get(1, 1, 5) == 0x15, 10));
                support.StopRealTimeMode();
            }
        }

        [Fact]
        public void ParameterSetIsWrittenOnlyToAStoppedDrive()
        {
            using (DriveStandIn line = new DriveStandIn("--drive", "1:p2"))
            {
                DriveSupport support = OnlineTests.Online(service, line, CommsType.WIRED, 1);
                // Messages shown during the read become the assert text if ReadFromDrive returns
                // null.
                List<string> early = Messages.Capture();
                Drive drive = support.ReadFromDrive(1, new Progress(), true);
                Assert.True(drive != null, string.Join(",", early));
                ((RangeParameter)drive.GetSingleParameter(1, 2)).SetDisplayCurrent("12.5");
                drive.GetSingleParameter(1, 5).InternalValue = 0x1A;
                // A second capture is taken after the edits, so this list holds only what the
                // writes show.
                List<string> shown = Messages.Capture();

                line.Command("status 1 running");
                // With the drive running, the set write is refused with one message and P1-02 on
                // the line stays 0.
                Assert.False(drive.WriteParameterSetToDrive(new Progress(), 1));
                Assert.Equal(new[] { "DriveNotStoppeOrTrippedMsgBox" }, shown.ToArray());
                Assert.Equal(0, line.Get(1, 1, 2));

                line.Command("status 1 stopped");
                // Once the drive is stopped the whole set goes out: 12.5 as 125 in P1-02 and 0x1A
                // in P1-05.
                Assert.True(drive.WriteParameterSetToDrive(new Progress(), 1));
                Assert.Equal(125, line.Get(1, 1, 2));
                Assert.Equal(0x1A, line.Get(1, 1, 5));
                support.StopRealTimeMode();
            }
        }

        [Fact]
        public void DefaultsAndUserDefaultsAreSetInTheDriveAndReadBack()
        {
            using (DriveStandIn line = new DriveStandIn("--drive", "1:p2"))
            {
                DriveSupport support = OnlineTests.Online(service, line, CommsType.WIRED, 1);
                Drive drive = support.ReadFromDrive(1, new Progress(), true);
                string error;
                Assert.True(drive.ReadUserDefaultParameterListFromDrive(1, new Progress()));
                // A drive with no stored user defaults still reads successfully but leaves
                // ReadUserParam false.
                Assert.False(drive.ReadUserParam);

                line.Set(1, 1, 3, 800);
                // The call with 0 stores the drive's current values as its user defaults, P1-03 at
                // 800. The register is then set to 100, so the later read can only find 800 in the
                // stored copy.
                Assert.True(drive.UpdateUserDefaultCtrl(1, 0, out error), error);
                line.Set(1, 1, 3, 100);
                Assert.True(drive.ReadUserDefaultParameterListFromDrive(1, new Progress()));
                Assert.True(drive.ReadUserParam);
                Assert.Equal(800, drive.GetSingleParameter(1, 3).UserDefaultValue);

                // Command 2 restores the user default, 800, and command 1 restores the factory
                // default, 500, which shows offline as 5.00 s.
                Assert.True(drive.SetDefaultCmdToDrive(1, 2));
                Assert.Equal(800, line.Get(1, 1, 3));
                Assert.True(drive.SetDefaultCmdToDrive(1, 1));
                Assert.Equal(500, line.Get(1, 1, 3));

                // After the call with 1, restoring user defaults with command 2 is refused.
                Assert.True(drive.UpdateUserDefaultCtrl(1, 1, out error), error);
                Assert.False(drive.SetDefaultCmdToDrive(1, 2));
                support.StopRealTimeMode();
            }
        }

        [Fact]
        public void DriveUnitIsChangedAndReadBack()
        {
            using (DriveStandIn line = new DriveStandIn("--drive", "1:p2"))
            {
                DriveSupport support = OnlineTests.Online(service, line, CommsType.WIRED, 1);
                List<string> shown = Messages.Capture();
                // Unit 1 on the line reads back as PowerType.HP.
                support.ChangeDriveUnit(1, 1);
                Assert.Equal("unit 1 1", line.Command("unit 1"));
                Assert.Equal(PowerType.HP, support.ReadFromDrive(1, new Progress(), true).DrivePowerUnits);
                Assert.DoesNotContain("serviceChangeUnitFail", shown);
                support.StopRealTimeMode();
            }
        }

        [Fact]
        public void RealTimeUpdatesFollowTheDriveUntilItStopsAnswering()
        {
            DriveStandIn line = new DriveStandIn("--drive", "1:p2");
            using (line)
            {
                DriveSupport support = OnlineTests.Online(service, line, CommsType.WIRED, 1);
                Drive drive = support.ReadFromDrive(1, new Progress(), true);
                List<bool> commsStates = new List<bool>();
                // Every comms state change is recorded so that the loss can be waited on.
                drive.DriveCommsLossChanged += state => commsStates.Add(state);
                drive.IsConnected = true;
                drive.CurrentGroupIndex = 1;
                support.realTimeTimer.Start();

                // A change made on the line must reach the model through the timer's reads alone.
                line.Set(1, 1, 2, 77);
                Assert.True(WaitFor(() => drive.GetSingleParameter(1, 2).InternalValue == 77, 10));
                Assert.True(drive.IsRealtimeCommsOngoing);
                // once group 2's own frames are read (group 1's first frame is not), a keypad change reaches it
                drive.CurrentGroupIndex = 2;
                Assert.True(WaitFor(() => drive.ParamListFromDrive != null && drive.ParamListFromDrive[0] == null, 10));
                line.Set(1, 2, 1, 321);
                Assert.True(WaitFor(() => drive.GetSingleParameter(2, 1).InternalValue == 321, 10));

                // After quit the line no longer answers; the wait here is 15 seconds, against 10
                // elsewhere.
                line.Command("quit");
                Assert.True(WaitFor(() => commsStates.Contains(false), 15));
                // Once comms are lost, real-time comms are no longer reported as ongoing.
                Assert.False(drive.IsRealtimeCommsOngoing);
                support.StopRealTimeMode();
            }
        }
    }
}
