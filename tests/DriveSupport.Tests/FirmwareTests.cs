/*
 * Downloads the signed firmware from the DownloadServiceFixture and runs a firmware update over a
 * wired line to a DriveStandIn drive at address 1, which starts on version 110. DownloadFirmware
 * loads a DriveSupport with the fixture's public key, runs the download and hands back the
 * firmware folder. Each test then points the support at the line's port, inhibits the drive and
 * calls DriveFirmwareUpdater. One test checks that the downloaded file lands on the drive and
 * reads back as version 1.20. The other re-signs an altered copy with the fixture's private key
 * and sees it refused for a drive-type mismatch, then serves the good file by hand to a drive held
 * in its bootloader.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using DriveSupport;
using DriveSupport.Downloads;
using Xunit;

namespace DriveSupport.Tests
{
    /// <summary>
    /// Firmware updates through the drive stand-in's bootloader, from the signed firmware file the
    /// download service hands out.
    /// </summary>
    public class FirmwareTests : IClassFixture<DownloadServiceFixture>
    {
        private readonly DownloadServiceFixture service;

        public FirmwareTests(DownloadServiceFixture service)
        {
            this.service = service;
        }

        /// <summary>
        /// Fails the calling test, with the downloader's error text as the message, if the download
        /// reports failure. The folder handed back is the "firmware" subfolder of the app folder
        /// whose name the loaded support reported.
        /// </summary>
        private DriveSupport DownloadFirmware(out string folder)
        {
            string appName, errors;
            bool hasNew;
            DriveSupport support = DefinitionFileTests.LoadedDriveSupport(service.PublicKey, out appName);
            Assert.True(new FileUpDateChecker(support).DownLoadNewFirmwareFiles("DemoCompany", new Progress(), out errors, out hasNew), errors);
            folder = Path.Combine(Host.AppFolder(appName), "firmware");
            return support;
        }

        [Fact]
        public void DriveIsUpdatedFromTheDownloadedFile()
        {
            string folder;
            DriveSupport support = DownloadFirmware(out folder);
            using (DriveStandIn line = DriveStandIn.At("/dev/ttyUSB62", "--io-version", "110", "--drive", "1:p2"))
            {
                support.CommunicationType = CommsType.WIRED;
                support.SetCommPort(line.Port);
                support.GetSerialPortList();
                List<string> shown = Messages.Capture();
                // the drive is disabled at its terminals for the update
                line.Command("status 1 inhibited");

                Assert.True(new DriveFirmwareUpdater(support, 1).PerformDriveTestsAndUpgradeIfPermitted(new Progress(), false, 0, false, true), string.Join(", ", shown));
                // The update is judged at the line: the drive must now report version 120 and
                // checksum 63A3 in place of its starting 110.
                Assert.Equal("firmware 1 version 120 checksum 63A3", line.Command("firmware 1"));
                Assert.Contains("UpdateSuccess", shown);

                // Reading the drive back turns the reported 120 into the decimal firmware version
                // 1.20.
                Drive drive = support.ReadFromDrive(1, new Progress(), true);
                Assert.Equal(1.20m, drive.Definition.firmwareVersion);
            }
        }

        [Fact]
        public void FileForAnotherDriveTypeIsRefusedAndTheBootloaderIsServedByHand()
        {
            string folder;
            DriveSupport support = DownloadFirmware(out folder);
            // Single fails the test unless the download left exactly one file in the folder.
            string downloaded = Directory.GetFiles(folder).Single();

            // the same firmware, signed by the service for a drive type 0x60
            SignedDataTransfer original = SignedDataTransfer.Deserialize(downloaded);
            string[] lines = original.Data.Split('\n');
            // its target line ends in the drive code "50"; the line is shifted by the key its last character gives
            string line0 = lines[lines.Length - 2].TrimEnd('\r');
            // Drops the first character and moves the last three to the front. For a line of n
            // characters the result is 3 + (n - 4) = n - 1 characters long.
            string moved = line0.Substring(line0.Length - 3) + line0.Substring(1, line0.Length - 4);
            int key = moved[moved.Length - 1] + 5 - '0';
            char[] other = moved.ToCharArray();
            other[other.Length - 3] = (char)('6' - key);
            lines[lines.Length - 2] = "I" + new string(other).Substring(3) + new string(other).Substring(0, 3) + "\r";
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(service.PrivateKey);
            // Signing with the fixture's private key keeps the signature valid, so the refusal
            // asserted below comes from the drive-type check.
            SignedDataTransfer otherFile = Host.Sign(string.Join("\n", lines), rsa);
            string otherPath = Path.Combine(Path.GetTempPath(), "IO_Other_0120_63A3_.upghs");
            otherFile.Serialize(otherPath);

            using (DriveStandIn line = DriveStandIn.At("/dev/ttyUSB63", "--io-version", "110", "--drive", "1:p2"))
            {
                support.CommunicationType = CommsType.WIRED;
                support.SetCommPort(line.Port);
                support.GetSerialPortList();
                List<string> shown = Messages.Capture();
                string chosen = otherPath;
                line.Command("status 1 inhibited");
                // The hook returns whatever chosen holds when the updater asks for a file, so
                // reassigning chosen later swaps the file without a new hook.
                Notification.ShowOpenFileNotification = (extension, filter) => chosen;

                Assert.False(new DriveFirmwareUpdater(support, 1).PerformDriveTestsAndUpgradeIfPermitted(new Progress(), true, 0, false, true));
                // The last message shown starts with the failure key and also carries the
                // drive-type reason.
                Assert.Equal("UpdateFailed", shown.Last().Split(' ')[0]);
                Assert.Contains("UpdateDriveTypeMatchFailed", shown.Last());
                // The refused file never reached the drive: it still reports version 110 with
                // checksum 1A2B.
                Assert.Equal("firmware 1 version 110 checksum 1A2B", line.Command("firmware 1"));

                // the drive left in its bootloader: the file the user picks goes straight to it
                line.Command("bootloader 1");
                chosen = downloaded;
                // Cleared so the refused attempt's messages do not appear in the next assert's
                // message.
                shown.Clear();
                Assert.True(new DriveFirmwareUpdater(support, 1).PerformDriveTestsAndUpgradeIfPermitted(new Progress(), true, 0, false, true), string.Join(", ", shown));
                Assert.Equal("firmware 1 version 120 checksum 63A3", line.Command("firmware 1"));
            }
        }
    }
}
