/*
 * Exercises monitor mode against a DriveStandIn line brought online through OnlineTests.Online.
 * Each test sets the monitor flags on the support, on the drives and on the wanted
 * MonitorVariables before StartMonitor is set. It then changes the drive through the control
 * object or by text commands on the line, and waits with WaitFor for the displayed values to
 * follow. The first test takes a P2 drive through speed reference, start, stop, a trip, a refused
 * start, trip reset and keypad mode. The second checks an E3 drive that shares the line with a P2.
 * In both tests StartMonitor is cleared in a finally block before real-time mode is stopped.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DriveSupport;
using Xunit;

namespace DriveSupport.Tests
{
    /// <summary>
    /// Monitor mode on the drive stand-in: variables updated from its registers, and the drive
    /// controlled from the monitor.
    /// </summary>
    public class MonitorTests : IClassFixture<DownloadServiceFixture>
    {
        private readonly DownloadServiceFixture service;

        public MonitorTests(DownloadServiceFixture service)
        {
            this.service = service;
        }

        /// <summary>
        /// Polls the condition every 20 ms for up to 10 seconds, calling Application.DoEvents so
        /// that work posted to this thread's message queue can run between polls. The condition is
        /// checked once more after the loop, and the test fails with the given text if it is still
        /// false.
        /// </summary>
        private static void WaitFor(Func<bool> condition, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condition(), what);
        }

        [Fact]
        public void MonitorShowsTheDriveAndControlsIt()
        {
            using (DriveStandIn line = new DriveStandIn("--drive", "2:p2"))
            {
                DriveSupport support = OnlineTests.Online(service, line, CommsType.WIRED, 2);
                Drive drive = support.GetDriveInstanceList().Single();
                support.IsMonitorMode = true;
                drive.IsMonitorEnable = true;
                // Going by the values asserted below, index 0 shows the frequency, 1 the current
                // and 2 the drive status.
                MonitorVariable frequency = drive.MonitorVariables[0], current = drive.MonitorVariables[1], status = drive.MonitorVariables[2];
                frequency.IsEnabled = current.IsEnabled = status.IsEnabled = true;
                int changes = 0;
                drive.MonitorDataChanged += (sender, e) => changes++;
                System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();
                drive.ErrorMsgChanged += message => errors.Add(message);
                support.StartMonitor = true;
                try
                {
                    MonitorDriveControl control = drive.MonitorDriveControl;
                    Notification.FormatString = Host.FormatString;
                    WaitFor(() => status.DisplayValue == "Stopped", "stopped drive shown");

                    // The line reports the reference as 60 times the hertz setting: 30.0 gives
                    // speed 1800 here, as 25.0 gives 1500 in the E3 test.
                    control.SpeedSettingValue = 30.0;
                    WaitFor(() => line.Command("show 2").EndsWith("speed 1800 mode 0"), "speed reference set");
                    // Going by the state that follows each one, command 1 starts the drive, 2
                    // stops it and 3 resets a trip.
                    control.DriveControlCommand = 1;
                    WaitFor(() => status.DisplayValue == "Running" && frequency.DisplayValue == "30.0 Hz" && current.DisplayValue == "1.5 A", "running drive shown");
                    Assert.True(control.DriveStartRequest);

                    control.DriveControlCommand = 2;
                    WaitFor(() => status.DisplayValue == "Stopped" && frequency.DisplayValue == "0.0 Hz", "stopped again");

                    // Tripping the drive on the line with code 3 must show as "Over current" in
                    // the status variable.
                    line.Command("status 2 tripped 3");
                    WaitFor(() => status.DisplayValue == "Over current", "trip shown");
                    control.DriveControlCommand = 1;
                    // A start sent while the drive is tripped must come back through
                    // ErrorMsgChanged. The wait fails the test if that key never arrives within 10
                    // seconds.
                    WaitFor(() => errors.Contains("DriveNotReadyForRemoteControl"), "start refused while tripped");
                    control.DriveControlCommand = 3;
                    WaitFor(() => status.DisplayValue == "Stopped", "trip reset");

                    // Manual mode puts the drive in mode 2 on the line, and the control keeps mode
                    // 0 as the previous mode so it can be put back.
                    control.DriveInManualMode = true;
                    WaitFor(() => line.Command("show 2").EndsWith("mode 2") && control.DriveControlMode == 2, "keypad control mode");
                    Assert.Equal(0, control.DrivePreviousControlMode);
                    // RestoreControlMode has written mode 0 back by the time it returns, since the
                    // line is checked with no wait.
                    drive.RestoreControlMode();
                    Assert.EndsWith("mode 0", line.Command("show 2"));
                    // At least one MonitorDataChanged event must have fired during all of the
                    // above.
                    Assert.True(changes > 0);
                }
                finally
                {
                    // Cleared in finally so the monitor stops even when a wait fails the test.
                    support.StartMonitor = false;
                }
                support.StopRealTimeMode();
            }
        }

        [Fact]
        public void MonitorRunsWithAnE3DriveOnTheLine()
        {
            using (DriveStandIn line = new DriveStandIn("--drive", "1:p2", "--drive", "3:e3"))
            {
                DriveSupport support = OnlineTests.Online(service, line, CommsType.WIRED, 3);
                support.IsMonitorMode = true;
                // Monitoring is enabled on both drives, so the poll covers the whole line while
                // only the E3's variables are checked.
                foreach (Drive d in support.GetDriveInstanceList()) d.IsMonitorEnable = true;
                Drive e3 = support.GetDriveInstanceList().Single(d => d.Address == 3);
                MonitorVariable frequency = e3.MonitorVariables[0], status = e3.MonitorVariables[2];
                frequency.IsEnabled = status.IsEnabled = true;
                support.StartMonitor = true;
                try
                {
                    WaitFor(() => status.DisplayValue == "Stopped", "stopped E3 shown");
                    e3.MonitorDriveControl.SpeedSettingValue = 25.0;
                    WaitFor(() => line.Command("show 3").EndsWith("speed 1500 mode 0"), "E3 speed reference set");
                    e3.MonitorDriveControl.DriveControlCommand = 1;
                    WaitFor(() => status.DisplayValue == "Running" && frequency.DisplayValue == "25.0 Hz", "running E3 shown");
                    // Trip code 6 on the E3 must show as "Over voltage", a different text from the
                    // P2's code 3.
                    line.Command("status 3 tripped 6");
                    WaitFor(() => status.DisplayValue == "Over voltage", "E3 trip shown");
                }
                finally
                {
                    support.StartMonitor = false;
                }
                support.StopRealTimeMode();
            }
        }
    }
}
