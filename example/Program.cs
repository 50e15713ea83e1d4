/*
 * A console host that sends the library's notices to the console, configures a DriveSupport
 * instance and may download definition files. It then opens the serial port, brings drives online,
 * prints every shown parameter of each drive it can read, and goes offline again. Options from the
 * command line become a name-to-value dictionary that the later steps read. --key and --port must
 * be given, since the dictionary indexer throws KeyNotFoundException for a missing name. It
 * returns 1 when no drive comes online and 0 after a full pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DriveSupport;

namespace DriveSupport.Example
{
    /// <summary>
    /// The host application's part, in the order a host does it: notification hooks, application
    /// name and firmware badges, the key, definitions from the download service, the serial port,
    /// then going online, reading each drive found and going offline again.
    ///   mono Example.exe --key service-key.xml.pub --port /dev/pts/3 [--service URL] [--bluetooth] [--max-address 4]
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// A progress sink that drops every report and never asks to cancel, since Cancel always
        /// returns false; only Current and IsEnabled keep what is set.
        /// </summary>
        class Progress : IProgressFeedback
        {
            public int Minimum { set { } }
            public int Maximum { set { } }
            public int Current { get; set; }
            public string Message { set { } }
            public string Title { set { } }
            public bool Cancel { get { return false; } }
            public bool IsEnabled { get; set; }
            public bool HideProgressBar { set { } }
        }

        /// <summary>
        /// Answers the library's text lookups. A few keys return fixed setting values; any other
        /// key comes back with its arguments appended, so key "X" with args {1, 2} gives "X 1 2".
        /// </summary>
        static string FormatString(string key, object[] args)
        {
            switch (key)
            {
                case "DriveMonitorDigitalParamIndex": return "13";
                // Formats the first argument as four hex digits, so 26 becomes "0x001A".
                case "DriveDescriptionCode": return string.Format("0x{0:X4}", args);
                case "companyNameInSavedFiles": return "DemoCompany";
                case "e3MinimumVersion": return "300";
                case "downloadHVACToP2": return "False";
                case "driveSizeName": return "size";
                case "newDrivePowerUnitKw": return "kW";
                case "newDrivePowerUnitHp": return "HP";
            }
            return key + (args != null && args.Length > 0 ? " " + string.Join(" ", args) : "");
        }

        [STAThread]
        public static int Main(string[] args)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            for (int i = 0; i < args.Length; i++)
            {
                // Each argument becomes a key, and the next one is its value unless it is the last
                // or starts with "--". So "--port /dev/pts/3 --bluetooth" gives --port=/dev/pts/3
                // and --bluetooth="". A repeated name keeps its last value.
                options[args[i]] = i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[++i] : "";
            }

            Notification.FormatString = FormatString;
            // Notices and warnings are printed and answered with true; the open-file hook returns
            // null, so no file is chosen.
            Notification.ShowNotification = (message, title, buttons) => { Console.WriteLine("notice: " + message); return true; };
            Notification.ShowWarning = (title, message, checkBox, show) => { Console.WriteLine("warning: " + message); return true; };
            Notification.ShowOpenFileNotification = (extension, filter) => null;

            DriveSupport support = new DriveSupport();
            support.AppName = "DriveSupportExample";
            support.FirmwareBadge = 0x100;
            support.FirmwareBadgeE2Min = 1;
            support.FirmwareBadgeE2Max = 5;
            support.FirmwareBadgeC2 = 2;
            support.FirmwareManf = "DEMO";

            // the key first: the download keeps the local files that it finds valid
            support.Key = File.ReadAllText(options["--key"]);
            if (options.ContainsKey("--service"))
            {
                // the address of the download service is the host's configuration
                global::DriveSupport.Properties.Settings.Default["DriveSupport_serviceDownloads_DownloadService"] = options["--service"];
                string errors;
                bool hasNew, hasNewVersion;
                // Success, an error text and two new-content flags come back through out
                // parameters; the error text is printed only when it is not empty.
                bool ok = new DefinitionFileUpdateChecker(support).DownLoadNewDefinitionFiles("DemoCompany", new List<DriveDefinition>(),
                    new Progress(), out errors, out hasNew, out hasNewVersion);
                Console.WriteLine("definitions downloaded: " + ok + (errors != "" ? " (" + errors + ")" : ""));
                // Reloads the supported list after the download and before the loop below prints
                // it.
                support.UpdateSupportedDriveList();
            }

            foreach (DriveDefinition definition in support.GetSupportedDriveList())
            {
                Console.WriteLine("supported: " + definition.driveID + " " + definition.driveTypeCode + " firmware " + definition.firmwareVersion);
            }

            support.CommunicationType = options.ContainsKey("--bluetooth") ? CommsType.BLUETOOTH : CommsType.WIRED;
            support.SetCommPort(options["--port"]);

            // The highest address passed to StartRealTimeMode defaults to 4; int.Parse throws
            // FormatException when --max-address is not a number.
            int maxAddress = options.ContainsKey("--max-address") ? int.Parse(options["--max-address"]) : 4;
            if (!support.StartRealTimeMode(new Progress(), maxAddress))
            {
                Console.WriteLine("no drives online");
                return 1;
            }
            // The addresses are copied out first, so the read loop below works from this list
            // rather than enumerating GetDriveInstanceList's result.
            List<int> addresses = new List<int>();
            foreach (Drive drive in support.GetDriveInstanceList())
            {
                addresses.Add(drive.Address);
            }
            foreach (int address in addresses)
            {
                Drive drive = support.ReadFromDrive(address, new Progress(), true);
                // A drive that cannot be read yields null; it is reported and the next address is
                // tried.
                if (drive == null)
                {
                    Console.WriteLine("address " + address + ": not read");
                    continue;
                }
                Console.WriteLine("address " + address + ": " + drive.DriveDescription());
                foreach (string group in drive.GetGroups())
                {
                    foreach (Parameter parameter in drive.GetGroupParameters(group))
                    {
                        // A parameter is shown only when it is visible and not hidden. A PLC
                        // parameter is also shown only when ShowPLCParam is set.
                        if (parameter != null && parameter.IsVisible && !parameter.IsHidden && (!parameter.IsPLCParam || parameter.ShowPLCParam))
                        {
                            // Group 1, parameter 5 prints as "P1-05". Display values with several
                            // lines, such as a composite's one line per part, are joined with " |
                            // ".
                            Console.WriteLine(string.Format("  P{0}-{1:D2} {2}: {3}", parameter.OwningGroup.GroupNumber, parameter.ParamNum,
                                parameter.ShortDescription, parameter.DisplayValue.Replace("\r\n", " | ")));
                        }
                    }
                }
            }
            support.StopRealTimeMode();
            return 0;
        }
    }
}
