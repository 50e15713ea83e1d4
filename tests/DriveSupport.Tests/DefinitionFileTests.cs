/*
 * Runs the library against the test download service that DownloadServiceFixture provides, whose
 * key signs everything it serves. Each test first builds a DriveSupport through
 * LoadedDriveSupport, which downloads the definition files and only then sets the service's public
 * key. The tests then check what the loaded definitions answer, how signed files are checked and
 * copied from an installer folder, and how firmware is downloaded and cleaned.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DriveSupport;
using Xunit;

namespace DriveSupport.Tests
{
    /// <summary>
    /// Definition and firmware files downloaded from the download service stand-in, checked with its
    /// public key and loaded, as a host application does it.
    /// </summary>
    public class DefinitionFileTests : IClassFixture<DownloadServiceFixture>
    {
        private readonly DownloadServiceFixture service;

        public DefinitionFileTests(DownloadServiceFixture service)
        {
            this.service = service;
        }

        /// <summary>
        /// Downloads the definitions, then sets the key, which loads them.
        /// </summary>
        public static DriveSupport LoadedDriveSupport(string publicKey, out string appName)
        {
            DriveSupport support = Host.NewDriveSupport(out appName);
            string errors;
            bool hasNew, hasNewVersion;
            // The empty list means no definitions are known yet, so the download must report new
            // files; if it fails, the errors text becomes the assertion message.
            Assert.True(new DefinitionFileUpdateChecker(support).DownLoadNewDefinitionFiles("DemoCompany", new List<DriveDefinition>(),
                new Progress(), out errors, out hasNew, out hasNewVersion), errors);
            Assert.True(hasNew);
            support.Key = publicKey;
            return support;
        }

        [Fact]
        public void DownloadedDefinitionsLoadWithTheServiceKeyOnly()
        {
            string appName;
            DriveSupport support = LoadedDriveSupport(service.PublicKey, out appName);
            // Both served definitions verify with the service's public key, so both drive IDs are
            // listed.
            Assert.Equal(new[] { "Demo E3", "Demo P2" }, support.GetSupportedDriveList().Select(d => d.driveID).OrderBy(n => n).ToArray());

            // A freshly generated 1024-bit key matches no signature, and the list becomes empty
            // rather than keeping the definitions loaded with the earlier key.
            support.Key = new System.Security.Cryptography.RSACryptoServiceProvider(1024).ToXmlString(false);
            Assert.Empty(support.GetSupportedDriveList());
        }

        [Fact]
        public void DefinitionLookupsAnswerFromTheLoadedList()
        {
            string appName;
            DriveSupport support = LoadedDriveSupport(service.PublicKey, out appName);
            bool hasSubCode;
            int errorCode;

            // The codes and expected answers here are tied to the definition files the service
            // serves; a changed file there changes these results.
            Assert.Equal("Demo P2", support.GetDriveTypeBaseOnCode(0x1153, out hasSubCode, out errorCode));
            Assert.Null(support.GetDriveTypeBaseOnCode(0x1160, out hasSubCode, out errorCode));
            Assert.Equal(1, errorCode);
            Assert.Null(support.GetDriveTypeBaseOnCode(0x2100, out hasSubCode, out errorCode));
            Assert.Equal(1, errorCode);
            Assert.Null(support.GetDriveTypeBaseOnCode(0x2101, out hasSubCode, out errorCode));
            Assert.Equal(2, errorCode);
            Assert.Equal("P2", support.GetCommsTypeBaseOnCode(0x1150));
            Assert.Equal("E3", support.GetCommsTypeBaseOnCode(0x0003));
            Assert.Equal(0x0003, support.GetDriveCodeBasedOnName("Demo E3"));

            DriveDefinition p2 = support.GetSupportedDriveList().First(d => d.driveID == "Demo P2");
            Assert.Equal("Demo P2 driveSizeName 2 230V 0.75newDrivePowerUnitKw ", support.DriveDescription(0x2203, PowerType.kW, p2));
            // An unknown code gives the text ERROR rather than null.
            Assert.Equal("ERROR", support.DriveDescription(0x9999, PowerType.kW, p2));
            Assert.True(support.SupportToChangeDriveUnit(0x1150, 120));
            Assert.False(support.SupportToChangeDriveUnit(0x1150, 110));
            Assert.NotNull(support.GetServiceParamDefinition(0x0003, 310));
            Assert.Null(support.GetServiceParamDefinition(0x1150, 120));

            bool io, dsp;
            int serialIndex;
            string ioExt, dspExt;
            support.IsSupportIOUpgradeBaseOnCode(0x1150, 120, out io, out dsp, out serialIndex, out ioExt, out dspExt);
            Assert.True(io);
            Assert.Equal("upghs", ioExt);
            Assert.Equal(0, support.GetMaxAllowedVersionByPowerStage(0x1150, 120));
        }

        [Fact]
        public void SignedFilesAreValidUntilChangedAndCopiedFromTheInstallerOnce()
        {
            string appName;
            DriveSupport support = LoadedDriveSupport(service.PublicKey, out appName);
            string ddfs = Path.Combine(Host.AppFolder(appName), "ddfs");
            string downloaded = Directory.GetFiles(ddfs).First(f => f.EndsWith("DemoP2_01_S1150.ddfs"));
            Assert.True(support.CheckFileValidation(downloaded));

            string changed = Path.Combine(Path.GetTempPath(), "changed.ddfs");
            string text = File.ReadAllText(downloaded);
            // The opening tag is 23 characters long, so adding 30 points 7 characters into the
            // Base64 signed data; that character is switched from A to B, and any other character
            // to A, which changes the decoded bytes so the signature no longer matches.
            int at = text.IndexOf("<ShallowCopySignedData>") + 30;
            File.WriteAllText(changed, text.Substring(0, at) + (text[at] == 'A' ? 'B' : 'A') + text.Substring(at + 1));
            Assert.False(support.CheckFileValidation(changed));

            // an installer folder DDFs\ beside the program holds signed files
            string program = Path.Combine(Path.GetTempPath(), appName);
            Directory.CreateDirectory(Path.Combine(program, "DDFs"));
            File.Copy(downloaded, Path.Combine(program, "DDFs", "DemoP2_01_S1150.ddfs"));
            string target = Path.Combine(Host.AppFolder(appName), "installed") + "/";
            Directory.CreateDirectory(target);
            // The working directory is process-wide, so it is saved here and restored in finally
            // even when an assertion fails.
            string current = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(program);
            try
            {
                bool hasNew;
                // The shared user setting is forced on for this copy and stays true for the rest
                // of the process.
                global::DriveSupport.Properties.Settings.Default.CopyDDFsFromFolder = true;
                DefinitionFileUpdateChecker checker = new DefinitionFileUpdateChecker(support);
                Assert.True(checker.CopyDDFsFromInstaller(target, out hasNew));
                Assert.True(support.CheckFileValidation(Path.Combine(target, "DemoP2_01_S1150.ddfs")));
                // A second copy into the same target reports false, the copied-once behaviour the
                // test name states.
                Assert.False(checker.CopyDDFsFromInstaller(target, out hasNew));
            }
            finally
            {
                Directory.SetCurrentDirectory(current);
            }
        }

        [Fact]
        public void FirmwareFilesDownloadAndAreCleanedOnceAfterPrepare()
        {
            string appName;
            DriveSupport support = LoadedDriveSupport(service.PublicKey, out appName);
            FileUpDateChecker checker = new FileUpDateChecker(support);
            string errors;
            bool hasNew;
            Assert.True(checker.DownLoadNewFirmwareFiles("DemoCompany", new Progress(), out errors, out hasNew));
            string firmware = Path.Combine(Host.AppFolder(appName), "firmware");
            // The download leaves exactly one file in the firmware folder, under the name the
            // service lists.
            Assert.Equal(new[] { "IO_DemoP2_0120_63A3_.upghs" }, Directory.GetFiles(firmware).Select(Path.GetFileName).ToArray());
            Assert.True(support.CheckFileValidation(Path.Combine(firmware, "IO_DemoP2_0120_63A3_.upghs")));

            checker.PrepareDeleteFirmware();
            // Cleaning after PrepareDeleteFirmware removes every firmware file.
            checker.CleanFirmwareFiles();
            Assert.Empty(Directory.GetFiles(firmware));

            Assert.True(checker.DownLoadNewFirmwareFiles("DemoCompany", new Progress(), out errors, out hasNew));
            // Without a fresh PrepareDeleteFirmware the second clean leaves the downloaded file,
            // so one prepare allows one clean.
            checker.CleanFirmwareFiles();
            Assert.Single(Directory.GetFiles(firmware));

            // a new version that cannot be saved leaves the older one in place
            string older = Path.Combine(firmware, "IO_DemoP2_0110_1234_.upghs");
            File.Move(Path.Combine(firmware, "IO_DemoP2_0120_63A3_.upghs"), older);
            // A directory at the new file's path makes saving the new version fail, so the renamed
            // older file is the one that must remain.
            Directory.CreateDirectory(Path.Combine(firmware, "IO_DemoP2_0120_63A3_.upghs"));
            // The result is not asserted; only the state of the folder afterwards matters.
            checker.DownLoadNewFirmwareFiles("DemoCompany", new Progress(), out errors, out hasNew);
            Assert.True(File.Exists(older));
        }
    }
}
