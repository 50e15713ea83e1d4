/*
 * Keeps a local folder of drive definition files in step with a download web service for one
 * company name. DownLoadNewDefinitionFiles first makes sure the folder under the user's local
 * application data exists. When a saved setting asks for it, the method copies files from an
 * installation folder and stops there. Otherwise it deletes local files that fail validation, asks
 * the service for its file list, and drops entries already covered by the caller's definitions,
 * already on disk, or resolving outside the folder. It downloads the rest one by one and, after
 * each download, deletes older local files judged by name to be the same definition unless their
 * version field is higher. Progress, cancellation and status text all go through the
 * IProgressFeedback passed in.
 */
using System;
using System.Collections.Generic;
using DriveSupport.Downloads;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using DriveSupport.Properties;
using System.Net;

namespace DriveSupport
{
    public class DefinitionFileUpdateChecker
    {
        /// <summary>
        /// Supplies CheckFileValidation, which decides which files already in the save folder are
        /// kept.
        /// </summary>
        private DriveSupport driveSupport;

        public DefinitionFileUpdateChecker(DriveSupport driveSupport)
        {
            this.driveSupport = driveSupport;
        }

        /// <summary>
        /// Returns false only on a failure or a cancellation, with errors holding the message. A
        /// true result leaves errors empty or, when nothing needed downloading, holding an
        /// informational message. hasNewDDFs becomes true once at least one file is queued for
        /// download. hasNewVersion comes either from the installer copy or from comparing the
        /// number of downloads with the number of replaced files.
        /// </summary>
        public bool DownLoadNewDefinitionFiles(string companyName, List<DriveDefinition> availabledefinitions,IProgressFeedback fb, out string errors, out bool hasNewDDFs, out bool hasNewVersion)
        {
            hasNewDDFs = false;
            hasNewVersion = false;
            // The trailing separator matters because file names are appended straight onto this
            // string later in the method.
            string savePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + DriveSupport.APP_NAME + "\\ddfs\\";

            DirectoryInfo dir = new DirectoryInfo(savePath);
            List<string> existDDFs = new List<string>();

            fb.Message = Notification.GetFormattedString("DownloadDDFFindingFolder"); // Finding DDFs save location...

            if (!dir.Exists )
            {
                try
                {
                    dir.Create();
                }
                catch
                {
                    errors = Notification.GetFormattedString("DownloadDDFNoFolder"); // Unable to access save location for DDFs.
                    return false;
                }
            }

            bool hasNewVersion1;

            // When the installer copy runs and succeeds, the service is never contacted and
            // hasNewDDFs stays false.
            if (CopyDDFsFromInstaller(savePath, out hasNewVersion1))
            {
                hasNewVersion = hasNewVersion1;
                errors = "";
                return true;
            }

            fb.Message = Notification.GetFormattedString("DownloadDDFCheckingDDF"); // Checking existing DDFs...

            // Files that fail validation are deleted, and any delete error is ignored; only names
            // of valid files are remembered as already present.
            foreach (FileInfo file in dir.GetFiles())
            {
                if (driveSupport.CheckFileValidation(file.FullName) == false)
                {
                    try
                    {
                        File.Delete(savePath + file.Name);
                    }
                    catch
                    { }
                }
                else
                {
                    existDDFs.Add(file.Name);
                }
            }

            // Turns off the Expect: 100-continue handshake for HTTP requests; this
            // ServicePointManager setting applies to the whole process, not just this service.
            ServicePointManager.Expect100Continue = false;

            serviceDownloads.DownloadService ws = new serviceDownloads.DownloadService();
            serviceDownloads.DefinitionFileDetails[] allDDFs;
            try
            {
                // A thrown exception and a null list give different messages, and both stop the
                // method before anything is downloaded.
                allDDFs = ws.GetDefinitionFileList(companyName);
                if (allDDFs == null)
                {
                    errors = Notification.GetFormattedString("DownloadDDFDownloadFailed"); // Downloading DDFs Failed.
                    return false;
                }
            }
            catch (Exception e)
            {
                errors = Notification.GetFormattedString("DownloadDDFServerError"); // Sever error. Unable to update DDF information.
                return false;
            }

            List<string> missingDDFs = new List<string>();

            if (allDDFs != null)
            {
                foreach (serviceDownloads.DefinitionFileDetails details in allDDFs)
                {
                    // Keeps entries that no local definition covers and whose name, appended to
                    // the save path, stays inside that folder; a name such as ..\x is dropped.
                    if (ShouldDownloadDDF(details, availabledefinitions) && IsPathInsideFolder(savePath, details.filename))
                        missingDDFs.Add(details.filename);
                }
            }
            else // Unable to download Ddf file infomation, stop downloading. 
            {
                errors = Notification.GetFormattedString("DownloadDDFServerError"); // Sever error. Unable to update DDF information.
                return false;
            }

            List<string> missingExistDDFs = new List<string>();
            // An empty filtered list returns true with the no-DDF message and leaves both flags
            // false.
            if (missingDDFs != null && missingDDFs.Count > 0)
            {
                foreach (string missingDDF in missingDDFs)
                {
                    bool found = false;
                    // The name comparison is exact and case-sensitive, so a server name that
                    // differs from a local file only in case is still downloaded.
                    foreach (string existDDF in existDDFs)
                    {
                        if (missingDDF == existDDF)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        missingExistDDFs.Add(missingDDF);
                }
            }
            else
            {
                errors = Notification.GetFormattedString("DownloadDDFNoDDF"); // There is no DDFs available to download.
                return true;
            }

            List<string> recordDifDDF = new List<string>();

            // If every wanted file is already on disk, the method returns true with the no-files
            // message.
            if (missingExistDDFs.Count > 0)
            {
                hasNewDDFs = true;

                fb.Message = Notification.GetFormattedString("DownloadDDFDownloading"); // Downloading DDFs
                fb.Maximum = missingExistDDFs.Count;
                fb.Current = 0;
                fb.HideProgressBar = false;

                foreach (string serverDDF in missingExistDDFs)
                {
                    // The In cas the user is in the list trying to select OK while system is(retriving the data) . 
                    Application.DoEvents();
                    // A cancel returns false but leaves every file saved so far on disk.
                    if (fb.Cancel == true)
                    {
                        errors = Notification.GetFormattedString("DownloadDDFCancel"); // Downloading Cancelled.
                        return false;
                    }

                    // Progress advances before the request, so Current reaches Maximum when the
                    // last file starts downloading.
                    fb.Current = fb.Current + 1;

                    SignedDataTransfer sDT = new SignedDataTransfer();
                    serviceDownloads.SignedDataTransfer serverResponse;
                    // A service fault or an empty response in this call returns an error string.
                    try
                    {
                        // Any exception is turned into a null response. Both end the whole run
                        // with the download-failed message, and earlier downloads and deletions
                        // are not undone.
                        serverResponse = ws.GetDefinitionFile(companyName, serverDDF);
                    }
                    catch (Exception)
                    {
                        serverResponse = null;
                    }
                    if (serverResponse == null)
                    {
                        errors = Notification.GetFormattedString("DownloadDDFDownloadFailed"); // Downloading DDFs Failed.
                        return false;
                    }
                    // Convert to our internal type.
                    sDT.ShallowCopySignedData = serverResponse.ShallowCopySignedData;
                    sDT.ShallowCopySignature = serverResponse.ShallowCopySignature;

                    // Store the signed data in raw form - we will read it together with the signature from the the Signed*Map later..
                    try
                    {
                        String fileName = savePath + serverDDF;
                        // The new file is written before any older file is deleted, so a failed
                        // save leaves the previous version in place.
                        sDT.Serialize(fileName);
                    }
                    catch (Exception e3)
                    {
                        errors = Notification.GetFormattedString("DownloadDDFSaveFailed"); // Saving downloaded DDFs failed.
                        return false;
                    }
                    if (existDDFs != null)
                    {
                        foreach (string existddf in existDDFs)
                        {
                            // The name just saved cannot equal any existing name, because such
                            // names were excluded earlier, so the delete below never removes the
                            // file just written.
                            if (IsDDFNameMatch(existddf, serverDDF))
                            {
                                try
                                {
                                    // Compares the two digits starting 13 characters from the end
                                    // of each name; in a 20-character name these are characters 7
                                    // and 8. The older file is kept only when its number is
                                    // strictly higher. Equal numbers, or a number that fails to
                                    // parse, fall through to deletion.
                                    if (Convert.ToInt16(existddf.Substring(existddf.Length - 13, 2)) > Convert.ToInt16(serverDDF.Substring(serverDDF.Length - 13, 2)))
                                        continue;
                                }
                                catch (Exception e2)
                                {
                                }

                                recordDifDDF.Add(existddf); // record the deleted ddf, confirm later that there is a new version

                                // delete the existing file of the older ddf version
                                try
                                {
                                    File.Delete(savePath + existddf);
                                }
                                catch (Exception e1)
                                {

                                }                                
                                if (existDDFs == null) break;
                            }
                        }
                    }
                }
                // Example: three downloads that replaced one older file give 3 > 1, so
                // hasNewVersion is true. Three downloads that each replaced exactly one file give
                // 3 > 3, which is false. One download can record several replaced files, so the
                // counts need not pair up.
                if (missingExistDDFs.Count > recordDifDDF.Count) // to confirm  there is a new version
                {
                    hasNewVersion = true;
                }
            }
            else
            {
                errors = Notification.GetFormattedString("DownloadDDFNoFiles"); // The server did not return any DDFs for download.
                return true;
            }
            errors = "";
            return true;
        }


        /// <summary>
        /// Returns true only when the saved setting asks for a copy and the copy succeeds. A null
        /// savePath falls back to the same default folder that DownLoadNewDefinitionFiles uses.
        /// </summary>
        public bool CopyDDFsFromInstaller(string savePath, out bool hasNewDDFs) // for internal test only
        {
            hasNewDDFs = false;
            if (savePath == null) savePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + DriveSupport.APP_NAME + "\\ddfs\\";

            if (Settings.Default.CopyDDFsFromFolder && CopyDefinitionFilesFromInstallation(savePath, out hasNewDDFs)) return true;
            return false;
        }
        /// <summary>
        /// Resolves both paths to absolute form and requires the file path to start with the folder
        /// path plus a separator, compared case-insensitively. The file path must also be strictly
        /// longer, so the folder itself does not count. Empty names, and any exception from path
        /// resolution, give false. Example: folder C:\d\ with name a.bin resolves to C:\d\a.bin and
        /// passes, while ..\a.bin resolves to C:\a.bin and fails.
        /// </summary>
        private static bool IsPathInsideFolder(string folder, string fileName)
        {
            try
            {
                if (string.IsNullOrEmpty(fileName)) return false;
                string basePath = Path.GetFullPath(folder);
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    basePath += Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(folder + fileName);
                return fullPath.Length > basePath.Length && fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Two names count as the same definition when both are longer than 14 characters, the four
        /// characters starting 9 from the end agree, and the parts before the last 14 characters
        /// agree. When only the new name starts with a digit, it need only contain the old name's
        /// prefix. Example: for 20-character names, characters 11 to 14 are compared first, then
        /// the first 6 characters. Any exception gives false.
        /// </summary>
        private bool IsDDFNameMatch(string fileold, string file)
        {
            try
            {
                if (fileold.Length <= 14 || file.Length <= 14) return false;
                if (fileold.Substring(fileold.Length - 9, 4) != file.Substring(file.Length - 9, 4)) return false; // compare DS number
                char[] firstchar1 = file.ToCharArray(0, 1);
                char[] firstchar2 = fileold.ToCharArray(0, 1);
                if (firstchar1[0] <= '9' && firstchar1[0] >= '0')
                {
                    if (firstchar2[0] <= '9' && firstchar2[0] >= '0')
                        return (fileold.Substring(0, fileold.Length - 14) == file.Substring(0, file.Length - 14));
                    else
                        return file.Contains(fileold.Substring(0, fileold.Length - 14));
                }
                else
                {
                    return (fileold.Substring(0, fileold.Length - 14) == file.Substring(0, file.Length - 14));
                }
            }
            catch (Exception e3)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies every file from the DDFs folder, resolved against the current working directory,
        /// into savePath. The first source file triggers deletion of every file already in
        /// savePath, so an empty source folder leaves the save folder untouched. Any exception
        /// stops the copy and gives false, possibly after some files were already deleted or
        /// copied.
        /// </summary>
        private bool CopyDefinitionFilesFromInstallation(string savePath, out bool hasNewDDF)
        {
            bool Succeed = true;
            hasNewDDF = false;
            try
            {
                string folder = @"DDFs\";

                DirectoryInfo filesInfo = new DirectoryInfo(folder);
                DirectoryInfo filesSavePath = new DirectoryInfo(savePath);

                bool deletefile = false;
                if (filesInfo.GetFiles() != filesSavePath.GetFiles()) hasNewDDF = true;
                foreach (FileInfo file in filesInfo.GetFiles())
                {
                    if (!deletefile)
                    {
                        foreach (FileInfo filesave in filesSavePath.GetFiles())
                        {
                            filesave.Delete();
                        }
                        deletefile = true;
                    }

                    file.CopyTo(savePath + file.Name);
                }
            }
            catch
            {
                Succeed = false;
            }
            // The setting is set to the opposite of the result. A success turns off later copies,
            // and a failure leaves a copy requested for the next run.
            Settings.Default.CopyDDFsFromFolder = !Succeed;
            Settings.Default.Save();
            return Succeed;
        }

        /// <summary>
        /// Returns false as soon as any available definition matches the entry's drive type,
        /// firmware version and file version. An empty list means every entry is downloaded.
        /// </summary>
        private bool ShouldDownloadDDF(serviceDownloads.DefinitionFileDetails details, List<DriveDefinition> availabledefinitions)
        {
            // Checks to see if a hardware code and version has an existing DDF
            foreach (DriveDefinition driveDefinition in availabledefinitions)
            {
                if (driveDefinition.driveID == details.driveType &&
                    driveDefinition.firmwareVersion == details.firmwareVersion &&
                    driveDefinition.fileVersion == details.fileVersion)
                    return false;
            }

            return true;
        }
    }
}
