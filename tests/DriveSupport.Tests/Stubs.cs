/*
 * Supplies what a host gives the library: the repository root, a FormatString and notification
 * hooks on the static Notification class, and a DriveSupport with its own application folder. It
 * also supplies payload signing and the processes for the download service and the drive script.
 * The hooks and the download service address are process-wide, so the assembly attribute turns off
 * parallel test runs. DownloadServiceFixture runs the service on a fixed port and hands its keys
 * to the facts. DriveStandIn runs a python3 drive script and talks to it one line at a time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using DriveSupport;
using DriveSupport.Downloads;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DriveSupport.Tests
{
    /// <summary>
    /// The host's part around the library: paths of the repository, the stand-ins it starts, the
    /// Notification hooks and a progress sink.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Climbs from the base directory one level at a time until it finds a folder holding
        /// stubs. TrimEnd('/') makes GetDirectoryName drop a whole level when the path ends in a
        /// slash.
        /// </summary>
        public static string Repository
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
                return dir;
            }
        }

        /// <summary>
        /// Answers a few keys with fixed text and formats DriveDescriptionCode as four hex digits,
        /// so 0x1234 gives "0x1234". Any other key comes back as itself, followed by its arguments
        /// separated by spaces, so ("A", {1, 2}) gives "A 1 2".
        /// </summary>
        public static string FormatString(string key, object[] args)
        {
            switch (key)
            {
                case "DriveMonitorDigitalParamIndex": return "13";
                case "DriveDescriptionCode": return string.Format("0x{0:X4}", args);
                case "companyNameInSavedFiles": return "DemoCompany";
                case "e3MinimumVersion": return "300";
                case "downloadHVACToP2": return "False";
            }
            return key + (args.Length > 0 ? " " + string.Join(" ", args) : "");
        }

        /// <summary>
        /// A DriveSupport set up as a host sets it up, with its own application folder.
        /// </summary>
        public static DriveSupport NewDriveSupport(out string appName)
        {
            // The hooks are static, so every DriveSupport built here shares them. ShowNotification
            // answers true to each prompt without showing it.
            Notification.FormatString = FormatString;
            Notification.ShowNotification = (message, title, buttons) => true;
            DriveSupport support = new DriveSupport();
            // The GUID suffix gives each DriveSupport its own folder under AppFolder, so one
            // fact's saved files do not meet another's.
            appName = "DriveSupportTests-" + Guid.NewGuid().ToString("N");
            support.AppName = appName;
            support.FirmwareBadge = 0x100;
            support.FirmwareBadgeE2Min = 1;
            support.FirmwareBadgeE2Max = 5;
            support.FirmwareManf = "DEMO";
            return support;
        }

        public static string AppFolder(string appName)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), appName);
        }

        /// <summary>
        /// Signs a payload as the download service does: gzip data, RSA/SHA-1 signature.
        /// </summary>
        public static SignedDataTransfer Sign(string text, RSACryptoServiceProvider privateKey)
        {
            SignedDataTransfer sdt = new SignedDataTransfer();
            sdt.ShallowCopySignedData = CompressionUtils.Compress(Encoding.UTF8.GetBytes(text));
            // The signature covers the compressed bytes, not the text.
            sdt.ShallowCopySignature = privateKey.SignData(sdt.ShallowCopySignedData, new SHA1CryptoServiceProvider());
            return sdt;
        }

        public static Process Start(string exe, string arguments)
        {
            // Runs the executable under mono. Both output streams are read asynchronously and
            // their lines dropped, so the child never blocks writing to a full pipe.
            ProcessStartInfo info = new ProcessStartInfo("mono", exe + " " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            Process p = Process.Start(info);
            p.OutputDataReceived += (s, e) => { };
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            return p;
        }

        public static void WaitForPort(int port)
        {
            // Tries to connect up to 100 times, 100 ms apart, for roughly ten seconds. It returns
            // at the first accepted connection and throws TimeoutException after the last refusal.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (TcpClient c = new TcpClient("127.0.0.1", port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("nothing listens on port " + port);
        }
    }

    public class Progress : IProgressFeedback
    {
        public int Minimum { set { } }
        public int Maximum { set { } }
        public int Current { get; set; }
        public string Message { set { } }
        public string Title { set { } }
        /// <summary>
        /// Cancel turns true once Current reaches CancelAt. With the default int.MaxValue it stays
        /// false; with CancelAt set to 3, it cancels when the library sets Current to 3.
        /// </summary>
        public bool Cancel { get { return Current >= CancelAt; } }
        public int CancelAt = int.MaxValue;
        public bool IsEnabled { get; set; }
        public bool HideProgressBar { set { } }
    }

    /// <summary>
    /// The download service stand-in on a port of this machine.
    /// </summary>
    public class DownloadServiceFixture : IDisposable
    {
        public const int PORT = 18731;
        private readonly Process service;
        public readonly string PublicKey;
        public readonly string PrivateKey;

        public DownloadServiceFixture()
        {
            // A random key path under temp. The private key is read from this path and the public
            // key from the same path plus .pub, both only after the port answers.
            string key = Path.Combine(Path.GetTempPath(), "download-service-key-" + Guid.NewGuid().ToString("N") + ".xml");
            service = Host.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DownloadService.exe"),
                "--port " + PORT + " --folder " + Path.Combine(Host.Repository, "stubs", "DownloadService", "files") + " --key " + key);
            Host.WaitForPort(PORT);
            // the host's configuration names the service's address
            global::DriveSupport.Properties.Settings.Default["DriveSupport_serviceDownloads_DownloadService"] = "http://127.0.0.1:" + PORT + "/DownloadService.asmx";
            PublicKey = File.ReadAllText(key + ".pub");
            PrivateKey = File.ReadAllText(key);
        }

        public void Dispose()
        {
            // Kills the service and waits, so the process has ended before disposal returns.
            service.Kill();
            service.WaitForExit();
        }
    }

    /// <summary>
    /// The drive stand-in on a pseudo-terminal (stubs/drive/drive.py).
    /// </summary>
    public class DriveStandIn : IDisposable
    {
        private readonly Process process;
        public readonly string Port;

        public DriveStandIn(params string[] arguments)
            : this(Path.Combine(Path.GetTempPath(), "drive-" + Guid.NewGuid().ToString("N")), (object)arguments)
        {
        }

        /// <summary>
        /// A stand-in reached at the given path; each has a path of its own, so nothing left from
        /// an earlier test reaches it.
        /// </summary>
        public static DriveStandIn At(string link, params string[] arguments)
        {
            return new DriveStandIn(link, (object)arguments);
        }

        private DriveStandIn(string link, object argumentList)
        {
            string[] arguments = (string[])argumentList;
            // The script gets --link with the path, then the caller's arguments. Its first output
            // line names the port to open. A null line means it ended before printing one, so the
            // constructor throws with whatever the script wrote to standard error.
            ProcessStartInfo info = new ProcessStartInfo("python3", Path.Combine(Host.Repository, "stubs", "drive", "drive.py") + " --link " + link + " " + string.Join(" ", arguments));
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            process = Process.Start(info);
            Port = process.StandardOutput.ReadLine();
            if (Port == null) throw new InvalidOperationException("drive stand-in: " + process.StandardError.ReadToEnd());
        }

        /// <summary>
        /// Changes a parameter in the drive, as its keypad would.
        /// </summary>
        public void Set(int address, int group, int param, int value)
        {
            Command("set {0} {1} {2} {3}", address, group, param, value);
        }

        public int Get(int address, int group, int param)
        {
            // Takes the last space-separated word of the answer as the value; an answer that does
            // not end in an integer makes int.Parse throw FormatException.
            string[] answer = Command("get {0} {1} {2}", address, group, param).Split(' ');
            return int.Parse(answer[answer.Length - 1]);
        }

        /// <summary>
        /// A line to the stand-in's keypad; its answer line.
        /// </summary>
        public string Command(string format, params object[] args)
        {
            // The text is a composite format string, so literal braces must be doubled even when
            // no args are passed. Flush sends the line before ReadLine waits for the single answer
            // line, and a command that gets no answer blocks here.
            process.StandardInput.WriteLine(format, args);
            process.StandardInput.Flush();
            return process.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            try
            {
                // Asks the script to quit through its input, waits up to five seconds for it to
                // exit, and kills it otherwise.
                process.StandardInput.WriteLine("quit");
                process.StandardInput.Flush();
            }
            catch (IOException)
            {
                // it has stopped already
            }
            if (!process.WaitForExit(5000)) process.Kill();
        }
    }

    public class Messages
    {
        /// <summary>
        /// The notifications the library shows, in order.
        /// </summary>
        public static System.Collections.Generic.List<string> Capture()
        {
            System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
            // Each call replaces the hook, so only the list from the latest Capture receives
            // notifications until NewDriveSupport installs its non-recording hook. The returned
            // list keeps filling as the library shows messages, and each prompt is answered true.
            Notification.ShowNotification = (message, title, buttons) => { shown.Add(message); return true; };
            return shown;
        }
    }
}
