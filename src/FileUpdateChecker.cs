/*
 * Keeps a local firmware folder, under the local application data folder and APP_NAME, in step
 * with a download service. DownLoadNewFirmwareFiles deletes local files that fail
 * CheckFileValidation and asks the service for the company's file list. It downloads each name not
 * held locally, saves it as signed data, then deletes local files whose names mark them as older
 * versions of it. CleanFirmwareFiles empties the folder once, guarded by the HasDeletedFirmware
 * setting, and PrepareDeleteFirmware clears that setting so the next clean runs again.
 * LoadandSplitUpdateFile opens a saved file, checks its signature with a key and splits its text
 * into lines.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using System.Resources;
using DriveSupport.serviceDownloads;

namespace DriveSupport
{
    /// <summary>
    /// Compares the firmware files on in the folder and fetech the 
    /// lastest fiel on server.
    /// </summary>
    public class FileUpDateChecker
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FileUpDateChecker(DriveSupport driveSupport)
        {
            this.driveSupport = driveSupport;
        }

        /// <summary>
        /// Fetches all firmware files
        /// </summary>
        /// <param name="companyName">The name of the company</param>
        /// <param name="fb">Progress for progress bar</param>
        /// <param name="errors">Return error message if failed</param>
        /// <param name="hasNewFile">True if there is a new file downloaded</param>
        /// <returns>True for finished without exception</returns>
        public bool DownLoadNewFirmwareFiles(string companyName,
            IProgressFeedback fb,
            out string errors,
            out bool hasNewFile)
        {
            errors = "";
            hasNewFile = false;
            // The path ends with a separator, so file names are appended directly to it below.
            string locationOfFiles = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                + "\\" + DriveSupport.APP_NAME + "\\firmware\\";
            DirectoryInfo dir = new DirectoryInfo(locationOfFiles);
            List<string> localFiles = new List<string>();


            fb.Message = Notification.GetFormattedString("UpdateCheckFolder");
            // A missing folder is created. If that fails, the method returns false with no error
            // text and reports only through fb.Message.
            if (!dir.Exists)
            {
                fb.Message = Notification.GetFormattedString("UpdateFolderNotExist");
                try
                {
                    dir.Create();
                }
                catch
                {
                    fb.Message = Notification.GetFormattedString("DownloadDDFNoFolder");
                    return false;
                }
            }

            fb.Message = Notification.GetFormattedString("UpdateFirmwareList");
            foreach (FileInfo file in dir.GetFiles())
            {
                bool fileValidationResult = false;
                // Files that fail validation are deleted and left out of localFiles, so they are
                // downloaded again if the server lists them. A failed delete is ignored.
                fileValidationResult = driveSupport.CheckFileValidation(file.FullName);
                if (!fileValidationResult)
                {
                    // If file is not valid...
                    try
                    {
                        File.Delete(locationOfFiles + file.Name);
                    }
                    catch
                    {
                        // Don't do anything...
                    }
                }
                else
                {
                    localFiles.Add(file.Name);
                }
            }

            fb.Message = Notification.GetFormattedString("CheckingForFirmwareUpdates");

            // This is a process-wide setting: HTTP requests send their body without first waiting
            // for a 100-Continue response from the server.
            ServicePointManager.Expect100Continue = false;

            DownloadService ds = new DownloadService();
            {
                List<string> serverFilesList = new List<string>();
                try
                {
                    // Get the list of the files on the server
                    string[] arrServerFiles = ds.GetFirmwareFileList(companyName);
                    if (arrServerFiles != null)
                    {
                        serverFilesList.AddRange(arrServerFiles);
                    }
                }
                catch
                {
                    fb.Message = Notification.GetFormattedString("DownloadDDFServerError");
                    return false;
                }

                List<string> filesToDownload = new List<string>();

                // Compare both lists
                if (serverFilesList != null)
                {
                    // Names are compared with exact, case-sensitive equality; each server name
                    // with no identical local name is queued for download.
                    foreach (string serverFile in serverFilesList)
                    {
                        bool isDown = false;
                        foreach (string localFile in localFiles)
                        {
                            if (serverFile == localFile)
                            {
                                isDown = true;
                                break;
                            }
                        }
                        if (!isDown)
                        {
                            filesToDownload.Add(serverFile);
                        }
                    }
                }
                else
                {
                    errors = Notification.GetFormattedString("UpdateNoFirmwareFiles");
                    return false;
                }

                if (filesToDownload.Count > 0)
                {
                    // hasNewFile is set as soon as any name is queued, even if a later download
                    // fails or is cancelled.
                    hasNewFile = true;
                    fb.Message = Notification.GetFormattedString("DownloadDDFDownloading");
                    fb.Maximum = filesToDownload.Count;
                    fb.Current = 0;
                    fb.HideProgressBar = false;
                    foreach (string fileToDownload in filesToDownload)
                    {
                        // Lets the window handle pending events, including a cancel request,
                        // between downloads.
                        System.Windows.Forms.Application.DoEvents();
                        if (fb.Cancel)
                        {
                            // Cancelling stops at once. Files already saved stay in the folder,
                            // and their older versions have already been deleted.
                            return false;
                        }
                        fb.Current += 1;
                        SignedDataTransfer retData;
                        global::DriveSupport.Downloads.SignedDataTransfer downloadedData;
                        // A failed call or a null result ends the download with a false result.
                        try
                        {
                            retData = ds.GetFirmwareFile(companyName, fileToDownload);
                        }
                        catch
                        {
                            retData = null;
                        }
                        // A service failure or a null result stops the whole run with false,
                        // leaving the files saved so far.
                        if (retData == null)
                        {
                            fb.Message = Notification.GetFormattedString("DownloadDDFServerError");
                            return false;
                        }
                        // The service returns its own SignedDataTransfer type. Its data and
                        // signature fields are copied into the local type, whose Serialize writes
                        // the file.
                        downloadedData = new global::DriveSupport.Downloads.SignedDataTransfer();
                        downloadedData.ShallowCopySignedData = retData.ShallowCopySignedData;
                        downloadedData.ShallowCopySignature = retData.ShallowCopySignature;
                        try
                        {
                            string savePath = locationOfFiles + fileToDownload;
                            // A server name that resolves outside the firmware folder, such as one
                            // with ".." segments, is skipped and not saved.
                            if (!IsInsideFolder(locationOfFiles, savePath))
                            {
                                fb.Message = Notification.GetFormattedString("UpdateFirmwareSaveFileFail");
                                continue;
                            }
                            downloadedData.Serialize(savePath);
                        }
                        catch
                        {
                            fb.Message = Notification.GetFormattedString("UpdateFirmwareSaveFileFail");
                            // A failed save skips the old-version cleanup for this file and moves
                            // on to the next one.
                            continue;
                        }

                        // Now delete all the files in the folder which match the new downloaded files, indicating they are the older versions

                        if (localFiles != null)
                        {
                            // localFiles is not updated after deletions. File.Delete does not
                            // throw for a missing file, so meeting a name deleted earlier does no
                            // harm.
                            foreach (string localFile in localFiles)
                            {
                                if (localFile.Substring(0, 2) == "IO")
                                {      // For IO files, the Boot software length can be different
                                    // For IO and Power names, both names drop their last 18
                                    // characters and the rest must match, so only names of equal
                                    // length can match. Example: two 30-character names match when
                                    // their first 12 characters are equal.
                                    if (localFile.Length > 19 && localFile.Substring(0, localFile.Length - 18) == fileToDownload.Substring(0, fileToDownload.Length - 18))
                                    {
                                        File.Delete(locationOfFiles + localFile);
                                        continue;
                                    }
                                }
                                else if (localFile.Substring(0, 5) == "Power")
                                {   // For power files, the Boot software length can be different
                                    if (localFile.Length > 19 && localFile.Substring(0, localFile.Length - 18) == fileToDownload.Substring(0, fileToDownload.Length - 18))
                                    {
                                        File.Delete(locationOfFiles + localFile);
                                        continue;
                                    }
                                }
                                else
                                {     // For other files, only the first 19 characters and 3 characters near the end are relevant
                                    // Other names match on their first 19 characters plus the 3
                                    // characters starting 15 from the end. Example: in a
                                    // 40-character name those are characters 0-18 and 25-27.
                                    if (localFile.Length > 19 && localFile.Substring(0, 19) == fileToDownload.Substring(0, 19) && localFile.Substring(localFile.Length - 15, 3) == fileToDownload.Substring(fileToDownload.Length - 15, 3))
                                    {
                                        File.Delete(locationOfFiles + localFile);
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Having no new files is not a failure: errors carries an information message
                    // and the result is true.
                    errors = Notification.GetFormattedString("UpdateFirmwareNoLatestFile");
                    return true;
                }
            }

            return true;
        }

        /// <summary>
        /// Clean firmware files in case of damaged files
        /// </summary>
        public void CleanFirmwareFiles()
        {
            bool done = false;
            try
            {
                // Once a clean has succeeded, the flag stays true and later calls do nothing until
                // PrepareDeleteFirmware clears it.
                if (Properties.Settings.Default.HasDeletedFirmware)
                {
                    return;
                }
                string locationOfFiles = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                + "\\" + DriveSupport.APP_NAME + "\\firmware\\";
                DirectoryInfo dir = new DirectoryInfo(locationOfFiles);

                if (dir.Exists)
                {
                    foreach (FileInfo file in dir.GetFiles())
                    {
                        // Only files directly in the folder are deleted; subfolders are left in
                        // place.
                        file.Delete();
                    }
                }
                done = true;
            }
            catch
            {
                // Any failure leaves the flag false, so the next call tries the whole clean again.
                done = false;                
            }
            Properties.Settings.Default.HasDeletedFirmware = done;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Next download should delete all files
        /// </summary>
        public void PrepareDeleteFirmware()
        {
            Properties.Settings.Default.HasDeletedFirmware = false;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Send the file that is encrypted by EncryptStr() to string array.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="key"></param>
        /// <param name="stringMessage"></param>
        /// <param name="outData"></param>
        /// <returns></returns>
        private bool LoadandSplitUpdateFile(string filePath,
            string key,
            out string stringMessage,
            out string[] outData)
        {
            // Returns true with outData set to the file's lines when the file deserializes, its
            // signature is valid under key, and its text decrypts; stringMessage is then empty.
            // Each failure returns false with a message.
            string plainText = null;
            outData = null;

            global::DriveSupport.Downloads.SignedDataTransfer dataObject =
                global::DriveSupport.Downloads.SignedDataTransfer.Deserialize(filePath);

            if (dataObject == null)
            {
                stringMessage = Notification.GetFormattedString("NotSignedFile");
                return false;
            }
            else
            {
                stringMessage = "";
                dataObject.SetKey(key);
                if (!dataObject.ValidSignature())
                {
                    stringMessage = Notification.GetFormattedString("InvalidKeyOfFile");
                    return false;
                }

                try
                {
                    plainText = dataObject.Data;
                }
                catch
                {
                    stringMessage = Notification.GetFormattedString("CannotDecryptFile");
                    return false;
                }
                if (plainText == null)
                {
                    stringMessage = Notification.GetFormattedString("NoDataInFile");
                    return false;
                }
                string strData = plainText;
                // Line endings are normalised and outer whitespace is trimmed, so the split yields
                // no trailing empty line.
                strData = strData.Replace("\r\n", "\n");
                strData = strData.Trim();
                outData = strData.Split(new Char[] { '\n' });

                // Validate if it is an IO firmware file
                for (int i = 0; i < outData.Length - 3; i++)
                {
                    // The last three lines are not checked. Example: with 10 lines, indices 0-6
                    // must start with ":40". A file of three lines or fewer has no line checked.
                    if (!(outData[i].StartsWith(":40"))) /* Is this an IO Firmware file? */
                    {
                        // This message is a fixed English string, while the other messages come
                        // from Notification.
                        stringMessage = "Invalid line in IO firmware file";
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Checks that a path resolves to a location inside the given folder.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            // GetFullPath resolves ".." segments, so the check is made on where the path really
            // points.
            string baseFull = Path.GetFullPath(folder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                // A trailing separator stops a sibling folder such as firmware2 from passing the
                // prefix test.
                baseFull += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path);
            // The comparison ignores case, and the length test rejects the folder path itself.
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase) && full.Length > baseFull.Length;
        }

        #region Private fields
        DriveSupport driveSupport;
        #endregion
    }
}
