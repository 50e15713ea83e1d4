/*
 * Upgrades drive firmware over a serial port. It finds the drive, picks a protocol-specific
 * firmware controller, checks the drive's state, and loads and verifies signed upgrade files. It
 * then checks those files against data read from the drive, switches the drive into upgrade mode,
 * streams each file line by line and resets the drive. Both public entry points share the comms
 * object and port (which UpdateDriveFirmwareController may replace), the current controller and
 * the loaded file text. LoadUpdateFile must fill a text field before the matching Split method
 * turns it into lines, and those lines must exist before the check and send steps read them.
 */
using System;
using System.Collections.Generic;
using DriveSupport;
using DriveSupport.Downloads;
using System.Windows.Forms;
using Notification = DriveSupport.Notification;
using System.Threading;
using System.IO;

namespace DriveSupport
{
    /// <summary>
    /// This object performs all tasks regarding the new bootloader on drive that is F8/P2 based
    /// This object has the responsibility for the set-up of the drive into a safe state for updating.
    /// This object also has the responsibility for editing the required parameters, 
    /// reading the redundant configuration, calculating the checksum, sending the file to the drive, and resetting the drive.
    /// </summary>
    public class DriveFirmwareUpdater
    {
        /// <summary>
        /// Expected reply length, in characters, for each line written while sending an upgrade
        /// file. SendUpdate hands it to WriteToUpdateableDrive, which stops waiting once exactly
        /// this many bytes are queued. The value 13 matches the echo that SendUpdate rebuilds for
        /// comparison: 2 + 8 + 3 characters for an 'S' line, or 11 + 2 for a ':' line.
        /// </summary>
        public const int REPLYLENGTH_DSPUPGRADE = 13;
        /// <summary>
        /// Also used by SetEraseConfigToDrive, whose expected ':0200000009' reply plus a two-digit
        /// checksum is likewise 13 characters.
        /// </summary>
        public const int REPLYLENGTH_IOUPGRADE = 13;
        /// <summary>
        /// Used by UpdateOptionFirmware for option-device files, which SplitOptionUpdateFile checks
        /// for the same ':40' line form as I/O files.
        /// </summary>
        public const int REPLYLENGTH_OLEDUPGRADE = 13;

        #region private member
        /// <summary>
        /// Port on which the bootloader exchanges run directly. The public entry points open it,
        /// and UpdateDriveFirmwareController reassigns it from driveSupport.serialPort whenever it
        /// builds a new comms object. It is closed in the entry points' finally blocks or earlier
        /// on some cancel paths.
        /// </summary>
        private SerialPortWrapper ComPort;
        /// <summary>
        /// Protocol object used for handshakes, status and parameter reads, upgrade-mode entry and
        /// resets. It starts on P2. CorrectNetworkConditions may replace it with a P object, and
        /// UpdateDriveFirmwareController with one for the protocol the drive ID maps to. Read it
        /// through the field each time rather than keeping a copy.
        /// </summary>
        private DriveComms comms;
        private int driveAddress;
        /// <summary>
        /// Protocol-specific policy object (P2, E2 or E3). It decides whether inhibit is required,
        /// whether hardware ID is supported, which parameter-reserve codes and firmware changes are
        /// allowed, and whether file data fits the drive. UpdateDriveFirmwareController replaces it
        /// whenever it receives a drive ID.
        /// </summary>
        private DriveFirmware driveFirmwareController;
        private DriveSupport driveSupport;
        /// <summary>
        /// Payload text of the most recent signed file LoadUpdateFile loaded for each kind: I/O,
        /// motor and option. The Split methods read these fields, so each Split works on the latest
        /// load of its kind. A load whose payload was null also overwrites the field.
        /// </summary>
        private string IOUpdatingFirmwareData = null;
        private string MotorControlFirmwareData = null;
        private string OptionUpdatingFirmwareData = null;
        /// <summary>
        /// Line arrays built by the Split methods. The final element is the file's encoded target
        /// information, which is passed to the controller's check methods or to
        /// CheckOptionFileDataMatchDrive. SendUpdate transmits every element before it.
        /// </summary>
        private string[] FirmwareIOUpdateMessStr;
        private string[] FirmwareMotorUpdateMessStr;
        private string[] FirmwareOptionUpdateMessStr;
        /// <summary>
        /// Name of the protocol the current comms object and controller were built for.
        /// UpdateDriveFirmwareController compares it with the name derived from the drive ID to
        /// decide whether the comms object must be rebuilt.
        /// </summary>
        private string commsProtocol = "P2";
        #endregion

        /// <summary>
        /// Constructor. Create the communications object for the drive.
        /// </summary>
        /// <param name="driveAddressIn"></param>
        public DriveFirmwareUpdater(DriveSupport driveSupport, int driveAddressIn)
        {
            // The comms object starts on the P2 protocol and the controller is a P2 one built from
            // code 4096. Both can be replaced once PerformDriveTestsAndUpgradeIfPermitted learns
            // the drive ID and calls UpdateDriveFirmwareController.
            comms = driveSupport.GetNewCommsObject(DriveSupport.COMMSPROTOCOL_P2);
            driveAddress = driveAddressIn;
            ComPort = driveSupport.serialPort;
            this.driveSupport = driveSupport;
            this.driveFirmwareController = new DriveFirmwareP2(4096);
        }

        /// <summary>
        /// check connection, switch to correct procotol, check drive state and show correct information(upgrade/firmwarechange).  
        /// </summary>
        /// <param name="pfd"></param>
        /// <param name="autoManual">true: auto; false: manual</param>
        /// <param name="mode">0:ordinary;1:firmware change</param>
        /// <param name="reservePLC">true: reserve the parameters in the drive EEPROM</param>
        /// <returns>true: successful; false: fail</returns>
        public bool PerformDriveTestsAndUpgradeIfPermitted(IProgressFeedback pfd, bool autoManual, int mode, bool reservePLC, bool checkFirmwareVersion)
        {
            // Run state flags. commsLost is 1 while the normal handshake has failed and no
            // bootloader has answered. inUpdateMode is 1 when the drive answered a bootloader
            // read; it is then already in upgrade mode, so the normal-protocol checks and
            // PutDriveIntoUpdateMode are skipped. upgradeMode becomes 1 for I/O plus motor, 2 for
            // I/O only and 3 for motor only.
            short commsLost = 0;
            short inUpdateMode = 0;
            short upgradeMode = 0;

            string error, errors, bootInfo, stringMessage;
            string fileSerialNumber;
            string serialNumberError;
            int rs232ConnectAttempts = 0;

            // Drive type from the handshake. It stays -1 when the handshake fails or returns a
            // code that CorrectNetworkConditions does not classify, and then the controller is not
            // updated from it.
            int driveType = -1;

            // Best file versions found so far in the folder scans. A candidate must be at least
            // the current best, so between equal versions the later file in directory order wins.
            // Versions are held in hundredths, for example 152 is shown as V1.52.
            decimal currentMotorVersion = 0;
            decimal maxAllowedMotorVersion = 0;
            int currentIOVersion = 0;
            int maxAllowedIOVersion = 0;
            int currentFirmwareVersion = 0;

            // DSPMessage receives the controller's parsed fields for each motor candidate.
            // selectedDSPMessage keeps the fields of the chosen file, and its element 10 is
            // printed as that file's version in the summary.
            string[] DSPMessage = null;
            string[] selectedDSPMessage = null;

            // In manual mode these hold full paths from the file dialog. In the folder scans they
            // hold bare file names, which are joined to folderPath when loaded. Null means that
            // part is not upgraded.
            string IOUpdatingFirmwarePath = null;
            string MotorUpdatingFirmwarePath = null;

            bool operationFail = false;
            // motorBootloaderOnly is set when only the motor bootloader answered, which hides the
            // I/O file dialog. selectMotorFirmware is cleared when the I/O bootloader answered,
            // which hides the motor file dialog.
            bool motorBootloaderOnly = false;
            bool selectMotorFirmware = true;

            bool ioUpgradeSupported = false;
            bool motorUpgradeSupported = false;
            // showVSSCorruptMessage limits the VSS or DE11 warning to one showing per manual run.
            // isExt24VSupplied comes from DriveInCorrectMode; when it is true, the hardware ID
            // read is skipped.
            bool showVSSCorruptMessage = false;
            bool isExt24VSupplied = false;

            string info = "";
            // Parameter index of the drive serial number. IsSupportIOUpgradeBaseOnCode overwrites
            // this default, and each use first sets it to 19 when it exceeds the controller's
            // highest parameter index.
            int serialNumberIndex = 30;

            // File extensions without the leading dot, also overwritten by
            // IsSupportIOUpgradeBaseOnCode. The folder scans compare them with the last five
            // characters of each file name. An empty motor extension is replaced by the
            // controller's default after the bootloader probes.
            string ioFirmwareExt = "upghs";
            string motorFirmwareExt = "";
            try
            {
                // Without a configured COM port nothing is attempted. The finally block still runs
                // and closes the port and the comms object.
                if (!driveSupport.IsCOMportSet) { return false; }
                ComPort.Open();
                pfd.Message = Notification.GetFormattedString("UpdateLookingAddress", driveAddress);
                // Result 2 means another drive answered at address 1; the run stops with that
                // message. Result 1 means no answer at driveAddress. The run then continues with
                // commsLost and operationFail set, so the bootloader probes further down can find
                // a drive already in upgrade mode.
                int portResult = CorrectNetworkConditions(out error, out driveType);
                if (portResult != 0)
                {
                    if (portResult == 2)
                    {
                        Notification.ShowMessage(error);
                        return false;
                    }
                    // Not final yet: both flags are cleared further down if a bootloader answers.
                    commsLost = 1;
                    operationFail = true;
                }

                if (driveType != -1)
                {
                    // Switches protocol and controller to match the handshake's type code. Result
                    // 1 means the new comms object reported an error. Result 2 means no protocol
                    // or controller maps to the code. Both end the run.
                    int result = UpdateDriveFirmwareController(driveType);
                    if (result == 1)
                    {
                        Notification.ShowMessage("UpdateCommsLossMsg");
                        return false;
                    }
                    else if (result == 2)
                    {
                        Notification.ShowMessage("DriveSupportCannotSupportDrive", driveAddress);
                        return false;
                    }
                }

                if (!operationFail)
                {
                    pfd.Message = Notification.GetFormattedString("UpdateCheckingDetails", driveAddress);
                    // DriveCode returns -1 when the info read fails and otherwise sets
                    // currentFirmwareVersion to the I/O software version.
                    // IsSupportIOUpgradeBaseOnCode combines that version with driveType to decide
                    // which parts can be upgraded, and it also supplies the serial index and the
                    // file extensions.
                    int firwareCode = DriveCode(out error, out currentFirmwareVersion);
                    if (firwareCode == -1)
                    { operationFail = true; }
                    else
                    {
                        driveSupport.IsSupportIOUpgradeBaseOnCode(driveType, currentFirmwareVersion, out ioUpgradeSupported, out motorUpgradeSupported, out serialNumberIndex, out ioFirmwareExt, out motorFirmwareExt);
                        // A drive that supports neither upgrade ends the run here, before any
                        // state check.
                        if (!ioUpgradeSupported && !motorUpgradeSupported)
                        {
                            Notification.ShowMessage("DriveSupportErrors", Notification.GetFormattedString("UpdateNotSuitable", driveAddress));
                            return false;
                        }
                    }

                    if (!operationFail)
                    {
                        pfd.Message = Notification.GetFormattedString("UpdateCheckingState");
                        // The argument is the inverse of the controller's UpdateFirmwareInhibit.
                        // When that returns true, the drive must be in DRIVE_INHIBIT; otherwise it
                        // must be stopped, or tripped with code 253 or 254. Any advisory text
                        // comes back in info and is offered to the user later.
                        if (!DriveInCorrectMode(!driveFirmwareController.UpdateFirmwareInhibit(), out error, out info, out isExt24VSupplied))
                        {
                            Notification.ShowMessage("DriveSupportErrors", error);
                            return false;
                        }
                    }
                }

                // Reached when the handshake or the info read failed, since the drive may already
                // be running a bootloader. The I/O bootloader is probed first; the motor
                // bootloader is probed only if the I/O probe leaves commsLost set.
                if (operationFail)
                {
                    // An answering I/O bootloader means the drive is already in upgrade mode. The
                    // motor file dialog is suppressed, and the support flags are recomputed below
                    // from the ID and version in the reply.
                    if (ReadIOConfigFromDrive(out bootInfo))
                    {
                        operationFail = false;
                        motorBootloaderOnly = false;
                        selectMotorFirmware = false;
                        inUpdateMode = 1;
                        ioUpgradeSupported = true;

                        // Reads the four hex characters at offset 15 of the bootloader reply as
                        // the drive ID. For example, '0A2F' there gives 2607.
                        int driveIDandInfo = ReadHexValueFromMessage(bootInfo, 15, 4);
                        //old E2 F8Boot would get wrong drive ID and info, so added firmware version property to make a fix area for it
                        if (ReadHexValueFromMessage(bootInfo, 13, 2) == 3 && driveIDandInfo < 4096 && driveIDandInfo != 10)
                        {
                            // Applies when the two characters at offset 13 read as 3 and the ID is
                            // below 4096 and not 10. The ID moves up one byte and 0xF2 fills the
                            // low byte, so ID 5 becomes 0x05F2, which is 1522.
                            driveIDandInfo = ((driveIDandInfo << 8) + 0xF2);
                        }

                        int result = UpdateDriveFirmwareController(driveIDandInfo);
                        if (result == 1)
                        {
                            Notification.ShowMessage("UpdateCommsLossMsg");
                            return false;
                        }
                        else if (result == 2)
                        {
                            Notification.ShowMessage("DriveSupportCannotSupportDrive", driveAddress);
                            return false;
                        }
                        // The firmware version here is the four hex characters at offset 23 of the
                        // I/O bootloader reply.
                        driveSupport.IsSupportIOUpgradeBaseOnCode(driveIDandInfo, ReadHexValueFromMessage(bootInfo, 23, 4), out ioUpgradeSupported, out motorUpgradeSupported, out serialNumberIndex, out ioFirmwareExt, out motorFirmwareExt);
                        if (!ioUpgradeSupported && !motorUpgradeSupported)
                        {
                            Notification.ShowMessage("DriveSupportErrors", Notification.GetFormattedString("UpdateNotSuitable", driveAddress));
                            return false;
                        }
                        // Clearing commsLost marks the drive as found, which skips both the motor
                        // bootloader probe and the comms-loss exit below. The handshake error text
                        // no longer applies, so it is emptied.
                        if (commsLost == 1)
                        {
                            commsLost = 0;
                            error = "";
                        }
                    }
                    // Tried only when the I/O bootloader did not answer. A reply here means just
                    // the motor bootloader is running, so only the motor part can be upgraded.
                    if (commsLost == 1 && ReadMotorConfigFromDrive(out bootInfo))
                    {
                        operationFail = false;
                        motorBootloaderOnly = true;
                        inUpdateMode = 1;
                        motorUpgradeSupported = true;

                        // In the motor bootloader reply, the ID is at offset 16 and the firmware
                        // version at offset 24, four hex characters each.
                        int driveIDandInfo = ReadHexValueFromMessage(bootInfo, 16, 4);
                        int firmwareVersion = ReadHexValueFromMessage(bootInfo, 24, 4);

                        // The minimum version comes from a text resource via GetFormattedString. A
                        // resource that does not parse as a 16-bit number throws into the outer
                        // catch.
                        int attemptDefaultE3MinVersion = Convert.ToInt16(Notification.GetFormattedString("e3MinimumVersion"));

                        //PSXSC use same ID , need check the firmware version to set Default mode
                        if ((driveIDandInfo & 61695) == 0 && firmwareVersion >= attemptDefaultE3MinVersion)
                        {
                            // 61695 is 0xF0FF, so both tests ignore bits 8 to 11 of the ID. For
                            // example, ID 0x0300 with a version at or above the minimum masks to 0
                            // and becomes 0x03F2. ID 0x0502 masks to 2 and also becomes 0x05F2.
                            driveIDandInfo = ((driveIDandInfo & 0xFF00) + 0xF2);
                        }
                        else if ((driveIDandInfo & 61695) == 2)
                        {
                            driveIDandInfo = ((driveIDandInfo & 0xFF00) + 0xF2);

                            // In the masked-to-2 case the version is raised to the minimum, so the
                            // support lookup sees at least that version.
                            if (firmwareVersion < attemptDefaultE3MinVersion) { firmwareVersion = attemptDefaultE3MinVersion; }
                        }

                        // Only IDs not rewritten above can match here. 0x0800 and 0x0900 shift
                        // down to 8 and 9, and 0x0A00 does so only with a version below 300. For
                        // example, 0x0800 with a version below the minimum skips the first rewrite
                        // and becomes 8.
                        if (driveIDandInfo == 0x0800 || driveIDandInfo == 0x0900)
                        {
                            driveIDandInfo = driveIDandInfo >> 8;
                        }
                        else if (driveIDandInfo == 0x0A00 && firmwareVersion < 300)
                        {
                            driveIDandInfo = driveIDandInfo >> 8;

                            // For that 0x0A00 case, the version is also raised to at least 0x79,
                            // which is 121.
                            if (firmwareVersion < 0x79) { firmwareVersion = 0x79; }
                        }

                        int result = UpdateDriveFirmwareController(driveIDandInfo);
                        if (result == 1)
                        {
                            Notification.ShowMessage("UpdateCommsLossMsg");
                            return false;
                        }
                        else if (result == 2)
                        {
                            Notification.ShowMessage("DriveSupportCannotSupportDrive", driveAddress);
                            return false;
                        }

                        driveSupport.IsSupportIOUpgradeBaseOnCode(driveIDandInfo, firmwareVersion, out ioUpgradeSupported, out motorUpgradeSupported, out serialNumberIndex, out ioFirmwareExt, out motorFirmwareExt);
                        if (!ioUpgradeSupported && !motorUpgradeSupported)
                        {
                            Notification.ShowMessage("DriveSupportErrors", Notification.GetFormattedString("UpdateNotSuitable", driveAddress));
                            return false;
                        }

                        if (commsLost == 1)
                        {
                            commsLost = 0;
                            error = "";
                        }
                    }
                }

                // Neither normal firmware nor either bootloader answered, so the run reports comms
                // loss and stops.
                if (commsLost == 1)
                {
                    Notification.ShowMessage("UpdateCommsLossMsg");
                    return false;
                }

                if (motorFirmwareExt == "")
                {
                    // Falls back to the controller's default motor extension when the support
                    // lookup supplied none.
                    motorFirmwareExt = driveFirmwareController.GetPSFirmwareExtension();
                }

                if (!operationFail)
                {
                    // Manual mode: the user picks each file in a dialog instead of the folder scan
                    // choosing them.
                    if (autoManual)
                    {
                        // An advisory from DriveInCorrectMode must be accepted with OK. It is
                        // empty on the bootloader paths, because those never call that method.
                        if (info != "" && !Notification.ShowMessageWithTitleAndButtons(info, "UpgradeFirmwareCaption", Notification.NotificationButtons.OKCancel))
                        {
                            return false;
                        }

                        if (!motorBootloaderOnly)
                        {
                            if (ioUpgradeSupported)
                            {
                                pfd.Message = Notification.GetFormattedString("SelectIOFirmware");
                                // A cancelled dialog returns null, which leaves that part out of
                                // the upgrade.
                                string IOUpdatingFirmwarePathAttempt = Notification.ShowOpenFileDialog("." + ioFirmwareExt, "IOFirmwareProgramFiles");
                                if (IOUpdatingFirmwarePathAttempt != null)
                                {
                                    IOUpdatingFirmwarePath = IOUpdatingFirmwarePathAttempt;
                                }
                            }
                        }
                        if (motorUpgradeSupported)
                        {
                            if (selectMotorFirmware)
                            {
                                pfd.Message = Notification.GetFormattedString("SelectDSPFirmware");
                                string MotorUpdatingFirmwarePathAttempt = Notification.ShowOpenFileDialog("." + motorFirmwareExt, "MotorFirmwareProgramFiles");
                                if (MotorUpdatingFirmwarePathAttempt != null)
                                {
                                    MotorUpdatingFirmwarePath = MotorUpdatingFirmwarePathAttempt;
                                }
                            }
                        }


                        InfoMessage response = null;
                        int motorControlHardwareMatchRes = 0;

                        // Normal-protocol checks need running firmware, so they run only when the
                        // drive was not found in a bootloader. Otherwise response stays null, and
                        // the file checks that would use it are skipped.
                        if (inUpdateMode == 0)
                        {
                            pfd.Message = Notification.GetFormattedString("UpdateCheckingDetails", driveAddress);
                            response = DriveInformation(driveType, out error);
                            if (response == null)
                            {
                                error = Notification.GetFormattedString("UpdateCommsLossMsg");
                                operationFail = true;
                            }
                            else if (driveFirmwareController.SupportHardwareID() && !isExt24VSupplied)
                            {
                                // isC2 is true when the top four bits of the drive ID are
                                // non-zero. The warning applies only when the hardware ID reads 1,
                                // the ID is below 4096, the size nibble is 4 and a motor file was
                                // chosen. Declining the warning ends the run.
                                motorControlHardwareMatchRes = GetDriveHardwareID((response.DriveIDAndInfo & 0xF000) >= 4096, out error);
                                if (motorControlHardwareMatchRes == -1)
                                {
                                    error = Notification.GetFormattedString("UpdateCommsLossMsg");
                                    operationFail = true;
                                }
                                else if (motorControlHardwareMatchRes == 1 && response.DriveIDAndInfo < 4096 && (response.DriveSizeAndInfo & 0xF000) == 0x4000 && MotorUpdatingFirmwarePath != null)
                                {
                                    if (!Notification.ShowWarningWindow("firmwareWarningTitle", "firmwarewarningDescription", "firmwareWarningConfirm", true))
                                    {
                                        return false;
                                    }
                                }
                            }
                        }

                        if (IOUpdatingFirmwarePath != null)
                        {
                            pfd.Message = Notification.GetFormattedString("UpdateOpeningIO");
                            // A parse error is added only when the load succeeded, so error
                            // carries one reason for this file rather than two.
                            if (!LoadUpdateFile(IOUpdatingFirmwarePath, this.driveSupport.Key, true, false, out stringMessage))
                            {
                                error = Notification.GetFormattedString("FailLoadIOFile", stringMessage);
                                operationFail = true;
                            }

                            if (!SplitIOUpdateFile(out errors, pfd) && !operationFail)
                            {
                                error += Notification.GetFormattedString("CannotParseIOFile");
                                operationFail = true;
                            }


                            if (inUpdateMode == 0 && !operationFail)
                            {
                                // The controller checks the file's last line against the drive's
                                // info, with the allowed version capped by
                                // GetMaxAllowedVersionByPowerStage. It returns the file's allowed
                                // version and a serial number. A non-empty serial ties the file to
                                // one drive and is compared below.
                                if (!driveFirmwareController.CheckIOFileDataMatchDriveModbus(autoManual, mode, response, FirmwareIOUpdateMessStr[FirmwareIOUpdateMessStr.Length - 1], true, checkFirmwareVersion, driveSupport.GetMaxAllowedVersionByPowerStage(response.DriveIDAndInfo, response.IOSoftVer), out errors, out maxAllowedIOVersion, out fileSerialNumber))
                                {
                                    error += errors; operationFail = true;
                                }
                                if (fileSerialNumber != "")
                                {
                                    // Sets the serial index to 19 when it lies beyond the
                                    // controller's parameter range.
                                    if (serialNumberIndex > driveFirmwareController.GetMaxParameterIndex())
                                    {
                                        serialNumberIndex = 19;
                                    }

                                    // An empty serialNumberError means the read worked.
                                    // CheckSerialNumberMatchDrive then compares the 11-digit forms
                                    // of the two serials.
                                    ReadParameterValue SNvalue = DriveSerialNumber(serialNumberIndex, out serialNumberError);
                                    if (serialNumberError == "")
                                    {
                                        if (!CheckSerialNumberMatchDrive(SNvalue, fileSerialNumber))
                                        {
                                            error += Notification.GetFormattedString("CannotMatchSerialNumber"); operationFail = true;
                                        }
                                    }
                                    else
                                    {
                                        error += Notification.GetFormattedString("CannotReadSerialNumber"); operationFail = true;
                                    }
                                }
                            }
                        }


                        if (MotorUpdatingFirmwarePath != null && !operationFail)
                        {
                            pfd.Message = Notification.GetFormattedString("UpdateOpeningMotor");
                            // Same load, split and check sequence as for the I/O file, but it runs
                            // only if nothing has failed so far, and its errors are appended to
                            // error.
                            if (!LoadUpdateFile(MotorUpdatingFirmwarePath, this.driveSupport.Key, false, false, out stringMessage))
                            {
                                error += Notification.GetFormattedString("FailLoadDSPFile", stringMessage);
                                operationFail = true;
                            }

                            if (!SplitMotorUpdateFile(out errors, pfd) && !operationFail)
                            {
                                error += Notification.GetFormattedString("CannotParseDSPFile");
                                operationFail = true;
                            }


                            if (inUpdateMode == 0 && !operationFail)
                            {
                                // Besides the info response, the motor check takes the hardware ID
                                // result, and it returns the parsed file fields in DSPMessage.
                                if (!driveFirmwareController.CheckMotorFileDataMatchDriveModbus(autoManual, mode, response, motorControlHardwareMatchRes, FirmwareMotorUpdateMessStr[FirmwareMotorUpdateMessStr.Length - 1], true, checkFirmwareVersion, out errors, out maxAllowedMotorVersion, out DSPMessage, out fileSerialNumber))
                                {
                                    error += errors; operationFail = true;
                                }
                                if (fileSerialNumber != "")
                                {
                                    if (serialNumberIndex > driveFirmwareController.GetMaxParameterIndex())
                                    {
                                        serialNumberIndex = 19;
                                    }

                                    ReadParameterValue SNvalue = DriveSerialNumber(serialNumberIndex, out serialNumberError);
                                    if (serialNumberError == "")
                                    {
                                        if (!CheckSerialNumberMatchDrive(SNvalue, fileSerialNumber))
                                        {
                                            error += Notification.GetFormattedString("CannotMatchSerialNumber"); operationFail = true;
                                        }
                                    }
                                    else
                                    {
                                        error += Notification.GetFormattedString("CannotReadSerialNumber"); operationFail = true;
                                    }
                                }
                            }
                        }

                        // All failures found before the drive leaves normal operation are reported
                        // together. No reset is sent, because upgrade mode has not been entered.
                        if (operationFail)
                        {
                            Notification.ShowMessageWithTitle("UpdateFailed", "UpdateFailedTitle", error);
                            return false;
                        }

                        bool showVSSFirmwareUpdateWarning = false;
                        // This warning check uses the info response. The bootloader stage repeats
                        // the check with the bootloader reply only if the warning was not shown
                        // here. The out flag chooses between the VSS and DE11 messages.
                        if (MotorUpdatingFirmwarePath != null && driveFirmwareController.ShowVSSWarning(response, null, (int)maxAllowedMotorVersion, out showVSSFirmwareUpdateWarning))
                        {
                            showVSSCorruptMessage = true;
                            if (showVSSFirmwareUpdateWarning)
                            {
                                Notification.ShowMessage("UpdateVSSFirmwareWarning");
                            }
                            else
                            {
                                Notification.ShowMessage("UpdateDE11FirmwareWarning");
                            }
                        }

                        if (IOUpdatingFirmwarePath != null || MotorUpdatingFirmwarePath != null)
                        {
                            // upgradeMode tells the drive which processors to prepare: 1 for both,
                            // 2 for I/O, 3 for motor.
                            if (IOUpdatingFirmwarePath != null && MotorUpdatingFirmwarePath != null) { upgradeMode = 1; }
                            else if (IOUpdatingFirmwarePath != null) { upgradeMode = 2; }
                            else if (MotorUpdatingFirmwarePath != null) { upgradeMode = 3; }

                            //-----------------------
                            // This code put the drive into a state that can be programmed.
                            if (inUpdateMode == 0)
                            {
                                pfd.Message = Notification.GetFormattedString("UpdateSettingUpdateMode");

                                // Only a drive running normal firmware needs switching; a drive
                                // found in a bootloader is already in upgrade mode.
                                if (!PutDriveIntoUpdateMode(upgradeMode, out error))
                                {
                                    Notification.ShowMessage("DriveSupportErrors", error);
                                    return false;
                                }
                            }
                            //-----------------------

                            pfd.Message = Notification.GetFormattedString("UpdateReadingCurrentData");

                            if (IOUpdatingFirmwarePath != null)
                            {
                                int parameterReserveCode = 0, oldIOVersion = 0; //0: Not reserve parameter ,15 : Reserve parameter

                                // After the mode switch the drive answers the bootloader protocol,
                                // so the I/O configuration is read with the ':' command.
                                if (!ReadIOConfigFromDrive(out bootInfo))
                                {
                                    error = Notification.GetFormattedString("CannotReadIOBootloader"); operationFail = true;
                                }

                                // This check compares the file against the bootloader reply, not
                                // the info message used earlier.
                                if (!operationFail && !driveFirmwareController.CheckIOFileDataMatchDrive(bootInfo, FirmwareIOUpdateMessStr[FirmwareIOUpdateMessStr.Length - 1], true, checkFirmwareVersion, autoManual, mode, out errors, out maxAllowedIOVersion))
                                {
                                    error = error + Notification.GetFormattedString("UpdateIoErrors") + errors;
                                    operationFail = true;
                                }

                                if (!operationFail && bootInfo != null)
                                {
                                    // The four hex characters ending two before the end of the
                                    // reply give the parameter reserve code. The four characters
                                    // starting 38 from the end give the installed I/O version.
                                    // Both stay 0 if the read or the check failed.
                                    parameterReserveCode = ReadHexValueFromMessage(bootInfo, bootInfo.Length - 6, 4);
                                    oldIOVersion = ReadHexValueFromMessage(bootInfo, bootInfo.Length - 38, 4);
                                }

                                // The erase prompt is offered only when the new file is not older
                                // than the installed version, the mode is ordinary, reservePLC is
                                // set and the controller allows the code. Answering Yes writes
                                // configuration 15 through SetEraseConfigToDrive.
                                if (maxAllowedIOVersion >= oldIOVersion)
                                {
                                    if (reservePLC && mode == 0 && driveFirmwareController.AllowParameterReserve(parameterReserveCode))
                                    {
                                        if (Notification.ShowMessageWithTitleAndButtons("ErasePLCandParams", "", Notification.NotificationButtons.YesNo))
                                        {
                                            if (!SetEraseConfigToDrive(15))
                                            {
                                                error = Notification.GetFormattedString("CannotSetEraseConfig"); operationFail = true;
                                            }
                                        }
                                    }
                                }

                                // UpdateIOFirmware sends every line except the last, waits two
                                // seconds and resets the drive at address 1.
                                if (!operationFail && !UpdateIOFirmware(out errors, pfd))
                                {
                                    operationFail = true;
                                }

                            }


                            // The motor stage is skipped when the I/O stage failed or was
                            // cancelled from the progress window.
                            if (MotorUpdatingFirmwarePath != null && !operationFail && !pfd.Cancel)
                            {

                                // Controllers with hardware ID support use the E3 configuration
                                // read, which has a 79-character reply; the others use the
                                // 63-character read.
                                if (driveFirmwareController.SupportHardwareID())
                                {
                                    if (!ReadMotorConfigFromE3Drive(out bootInfo))
                                    {
                                        error += Notification.GetFormattedString("CannotReadDSPBootloader");
                                        operationFail = true;
                                    }
                                }
                                else if (!ReadMotorConfigFromDrive(out bootInfo))
                                {
                                    error = Notification.GetFormattedString("CannotReadDSPBootloader");
                                    operationFail = true;
                                }

                                if (!operationFail && !driveFirmwareController.CheckMotorFileDataMatchDrive(bootInfo, FirmwareMotorUpdateMessStr[FirmwareMotorUpdateMessStr.Length - 1], true, checkFirmwareVersion, autoManual, mode, out errors, out maxAllowedMotorVersion))
                                {
                                    error = error + Notification.GetFormattedString("UpdateMotorErrors") + "\r\n" + errors;
                                    operationFail = true;
                                }

                                bool showVSSFirmwareUpdateWarning1 = false;
                                if (!showVSSCorruptMessage && MotorUpdatingFirmwarePath != null && driveFirmwareController.ShowVSSWarning(null, bootInfo, (int)maxAllowedMotorVersion, out showVSSFirmwareUpdateWarning1))
                                {
                                    showVSSCorruptMessage = true;
                                    if (showVSSFirmwareUpdateWarning1)
                                    {
                                        Notification.ShowMessage("UpdateVSSFirmwareWarning");
                                    }
                                    else
                                    {
                                        Notification.ShowMessage("UpdateDE11FirmwareWarning");
                                    }
                                }


                                if (!operationFail && !UpdateMotorFirmware(out errors, pfd))
                                {
                                    operationFail = true;
                                }
                            }
                        }

                        // Any failure after upgrade mode may have been entered ends with a reset.
                        // pfd.Cancel chooses the cancel message over the failure text.
                        if (operationFail)
                        {
                            if (pfd.Cancel)
                            {
                                Notification.ShowMessageWithTitle("UpdateCancelled", "UpdateCancelled");
                            }
                            else
                            {
                                Notification.ShowMessageWithTitle("UpdateFailed", "UpdateFailedTitle", error);
                            }
                            comms.ResetDrive(driveAddress, null, out rs232ConnectAttempts);
                            return false;
                        }
                        else if (IOUpdatingFirmwarePath == null && MotorUpdatingFirmwarePath == null)
                        {
                            // No file was chosen in either dialog, so nothing was sent and the run
                            // counts as cancelled.
                            ComPort.Close();
                            Notification.ShowMessageWithTitle("UpdateCancelled", "UpdateCancelled");
                            return false;
                        }

                        // On success, driveAddress is reset so the drive restarts, and then
                        // success is reported.
                        comms.ResetDrive(driveAddress, null, out rs232ConnectAttempts);
                        Notification.ShowMessageWithTitle("UpdateSuccess", "UpdateSuccess");
                        return true;
                    }
                    else if (mode == 0)
                    {
                        // Auto mode reads the drive's info through normal firmware, which a drive
                        // sitting in a bootloader cannot answer.
                        if (inUpdateMode == 1)
                        {
                            Notification.ShowMessage("DriveInUpgradeMode");
                            return false;
                        }

                        // Candidates are the files directly inside the firmware folder under the
                        // local application data folder; subfolders are not searched.
                        string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + DriveSupport.APP_NAME + "\\firmware\\";

                        DirectoryInfo di = new DirectoryInfo(folderPath);


                        List<string> files = new List<string>();


                        pfd.Message = Notification.GetFormattedString("UpdateCheckFolder");

                        if (!di.Exists)
                        {
                            Notification.ShowMessage("UpdateFolderNotExist"); return false;
                        }

                        foreach (FileInfo fi in di.GetFiles())
                        {
                            files.Add(fi.Name);
                        }

                        pfd.Message = Notification.GetFormattedString("UpdateCheckingDetails", driveAddress);
                        // A failed info read sets error and returns null. The non-empty error
                        // check below must therefore stay ahead of every use of response.
                        InfoMessage response = DriveInformation(driveType, out error);

                        int motorControlHardwareMatchRes = 0;

                        if (error != "")
                        {
                            Notification.ShowMessage(error);
                            return false;
                        }

                        // A failed hardware ID read only sets operationFail here. The scan still
                        // runs, and the run stops at the operationFail check before the summary is
                        // built.
                        if (driveFirmwareController.SupportHardwareID() && !isExt24VSupplied)
                        {
                            motorControlHardwareMatchRes = GetDriveHardwareID((response.DriveIDAndInfo & 0xF000) >= 4096, out error);
                            if (motorControlHardwareMatchRes == -1)
                            {
                                error = Notification.GetFormattedString("UpdateCommsLossMsg");
                                operationFail = true;
                            }
                        }

                        if (serialNumberIndex > driveFirmwareController.GetMaxParameterIndex())
                        {
                            serialNumberIndex = 19;
                        }

                        // The drive serial number is read once and reused for every candidate
                        // file.
                        ReadParameterValue driveSerialNumberValue = DriveSerialNumber(serialNumberIndex, out error);
                        if (error != "")
                        {
                            Notification.ShowMessage(error);
                            return false;
                        }

                        // Each file is loaded, split and checked in turn, which overwrites the
                        // shared data fields and line arrays on every pass.
                        foreach (string file in files)
                        {
                            // An I/O file is chosen when it splits (or operationFail is already
                            // set), passes the controller check and matches the serial if it names
                            // one. It must also not be older than the drive's version and must be
                            // at least the best so far. When versions are equal, the four hex
                            // characters starting 11 from the end of its name must differ from the
                            // drive's checksum. For example, with the drive at 150 and checksum
                            // 1A2B, a 150 file carrying 1A2B is skipped, a 152 file is taken and a
                            // later 151 file is rejected.
                            if (file.Substring(file.Length - 5, 5) == ioFirmwareExt && ioUpgradeSupported != false)
                            {
                                if (LoadUpdateFile(folderPath + file, this.driveSupport.Key, true, false, out stringMessage))
                                {
                                    if ((SplitIOUpdateFile(out errors, pfd) || operationFail) && driveFirmwareController.CheckIOFileDataMatchDriveModbus(autoManual, mode, response, FirmwareIOUpdateMessStr[FirmwareIOUpdateMessStr.Length - 1], false, checkFirmwareVersion, driveSupport.GetMaxAllowedVersionByPowerStage(response.DriveIDAndInfo, response.IOSoftVer), out errors, out maxAllowedIOVersion, out fileSerialNumber)
                                        && (fileSerialNumber == "" || CheckSerialNumberMatchDrive(driveSerialNumberValue, fileSerialNumber))
                                        && response.IOSoftVer <= maxAllowedIOVersion && (response.IOSoftVer != maxAllowedIOVersion || ReadHexValueFromMessage(file, file.Length - 11, 4) != response.IOSoftChecksum)
                                        && maxAllowedIOVersion >= currentIOVersion)
                                    {
                                        IOUpdatingFirmwarePath = file;
                                        currentIOVersion = maxAllowedIOVersion;
                                    }
                                }
                            }
                            else if (file.Substring(file.Length - 5, 5) == motorFirmwareExt)
                            {
                                if (motorUpgradeSupported && LoadUpdateFile(folderPath + file, this.driveSupport.Key, false, false, out stringMessage))
                                {
                                    if (SplitMotorUpdateFile(out errors, pfd) || operationFail)
                                    {
                                        if (driveFirmwareController.CheckMotorFileDataMatchDriveModbus(autoManual, mode, response, motorControlHardwareMatchRes, FirmwareMotorUpdateMessStr[FirmwareMotorUpdateMessStr.Length - 1], false, checkFirmwareVersion, out errors, out maxAllowedMotorVersion, out DSPMessage, out fileSerialNumber)
                                            && (fileSerialNumber == "" || CheckSerialNumberMatchDrive(driveSerialNumberValue, fileSerialNumber))
                                            && response.PowerSoftVer <= maxAllowedMotorVersion && (response.PowerSoftVer != maxAllowedMotorVersion || ReadHexValueFromMessage(file, file.Length - 11, 4) != response.PowerSoftChecksum)
                                            && maxAllowedMotorVersion >= currentMotorVersion)
                                        {
                                            MotorUpdatingFirmwarePath = file;
                                            selectedDSPMessage = DSPMessage;
                                            currentMotorVersion = maxAllowedMotorVersion;
                                        }

                                    }
                                }
                            }
                        }

                        // The scan left the data fields and line arrays holding the last file
                        // examined, so the chosen files are loaded and split again before use.
                        if (IOUpdatingFirmwarePath != null)
                        {
                            if (!LoadUpdateFile(folderPath + IOUpdatingFirmwarePath, this.driveSupport.Key, true, false, out stringMessage))
                            {
                                Notification.ShowMessage("FailLoadIOFile", stringMessage);
                                return false;
                            }

                            if (!SplitIOUpdateFile(out errors, pfd) && !operationFail)
                            {
                                Notification.ShowMessage("CannotParseIOFile");
                                return false;
                            }
                        }

                        if (MotorUpdatingFirmwarePath != null)
                        {
                            if (!LoadUpdateFile(folderPath + MotorUpdatingFirmwarePath, this.driveSupport.Key, false, false, out stringMessage))
                            {
                                Notification.ShowMessage("FailLoadDSPFile", stringMessage);
                                return false;
                            }

                            if (!SplitMotorUpdateFile(out error, pfd) && !operationFail)
                            {
                                Notification.ShowMessage("CannotParseDSPFile");
                                return false;
                            }
                        }

                        // With no newer file for either part there is nothing to do, and the drive
                        // is left untouched.
                        if (IOUpdatingFirmwarePath != null && MotorUpdatingFirmwarePath != null) { upgradeMode = 1; }
                        else if (IOUpdatingFirmwarePath != null) { upgradeMode = 2; }
                        else if (MotorUpdatingFirmwarePath != null) { upgradeMode = 3; }
                        else
                        {
                            Notification.ShowMessageWithTitle("UpdateNoNeedMsg", "UpdateNoNeedTitle");
                            return false;
                        }


                        if (info != "" && !Notification.ShowMessageWithTitleAndButtons(info, "UpgradeFirmwareCaption", Notification.NotificationButtons.OKCancel))
                        {
                            return false;
                        }

                        // Same hardware ID warning as in the manual path, using the result read
                        // before the scan.
                        if (driveFirmwareController.SupportHardwareID() && MotorUpdatingFirmwarePath != null && motorControlHardwareMatchRes == 1 && response.DriveIDAndInfo < 4096 && (response.DriveSizeAndInfo & 0xF000) == 0x4000)
                        {
                            if (!Notification.ShowWarningWindow("firmwareWarningTitle", "firmwarewarningDescription", "firmwareWarningConfirm", true))
                            {
                                return false;
                            }
                        }

                        pfd.Message = Notification.GetFormattedString("UpdateReadingCurrentData");

                        // Stops silently when the hardware ID read failed earlier, before the
                        // summary is shown.
                        if (operationFail)
                        {
                            return false;
                        }

                        string driveType2 = "";
                        int powerUnitType = 0;
                        bool isV1FirmwareDrive = false;
                        // Only the display name is used; the other outputs are not needed for the
                        // summary.
                        driveType2 = driveSupport.GetDriveTypeBaseOnCode(response.DriveIDAndInfo, out isV1FirmwareDrive, out powerUnitType);

                        string powerStageVoltageRangeString = "";

                        // Bits 8 to 11 of DriveSizeAndInfo select the supply range label. A value
                        // not listed shows as 230V.
                        switch (((response.DriveSizeAndInfo & 0xF00) >> 8))
                        {
                            case (int)PowerStageRange.RANGE_115V:
                                powerStageVoltageRangeString = "115V";
                                break;
                            case (int)PowerStageRange.RANGE_230V:
                                powerStageVoltageRangeString = "230V";
                                break;
                            case (int)PowerStageRange.RANGE_230V_50kW:
                                powerStageVoltageRangeString = "230V";
                                break;
                            case (int)PowerStageRange.RANGE_460V:
                                powerStageVoltageRangeString = "400V";
                                break;
                            case (int)PowerStageRange.RANGE_460V_180kW:
                                powerStageVoltageRangeString = "400V";
                                break;
                            case (int)PowerStageRange.RANGE_575V:
                                powerStageVoltageRangeString = "525V";
                                break;
                            case (int)PowerStageRange.RANGE_690V:
                                powerStageVoltageRangeString = "575V";
                                break;
                            default:
                                powerStageVoltageRangeString = "230V";
                                break;
                        }

                        // PowerUnit 1 marks a drive rated in HP, as the summary's unit shows. For
                        // such drives the 400V range is relabelled 460V.
                        if (response.PowerUnit == 1 && powerStageVoltageRangeString == "400V")
                        {
                            powerStageVoltageRangeString = "460V";
                        }

                        string powerRating = "";

                        // PowerRating is held in hundredths, and the decimals shown are trimmed.
                        // For example, 1100 gives "11", 750 gives "7.5" and 37 gives "0.37".
                        if ((response.PowerRating % 100) == 0)
                        {
                            powerRating = string.Format("{0:F0}", (decimal)response.PowerRating / 100);
                        }
                        else if ((response.PowerRating % 10) == 0)
                        {
                            powerRating = string.Format("{0:F1}", (decimal)response.PowerRating / 100);
                        }
                        else
                        {
                            powerRating = string.Format("{0:F2}", (decimal)response.PowerRating / 100);
                        }

                        string driveInfo = "";
                        // Size comes from the top four bits, and bit 0x40 clear means three-phase.
                        // For example, DriveSizeAndInfo 0x4240 gives Size #4 and 1ph.
                        driveInfo = "Drive Type: \r\n    Size #" + ((response.DriveSizeAndInfo & 0xF000) >> 12) + ", " + driveType2 + ", " + powerStageVoltageRangeString + " (" + ((response.DriveSizeAndInfo & 0x40) == 0 ? 3 : 1) + "ph), " + powerRating + ((response.PowerUnit == 0) ? "kW" : "HP") + "\r\n\r\n";

                        driveInfo = driveInfo + "Drive Firmware Version:\r\n    ";
                        // Drive versions are in hundredths, so 150 prints as V1.50, followed by
                        // the checksum as four hex digits in brackets.
                        if (ioUpgradeSupported)
                            driveInfo = driveInfo + "I/O upgrade firmware: V" + string.Format("{0:F2}", (decimal)response.IOSoftVer / 100) + " (" + string.Format("{0:X4}", response.IOSoftChecksum) + ")";
                        if (motorUpgradeSupported)
                            driveInfo = driveInfo + "\r\n    " + "Power Stage upgrade firmware: V" + string.Format("{0:F2}", (decimal)response.PowerSoftVer / 100) + " (" + string.Format("{0:X4}", response.PowerSoftChecksum) + ")";

                        driveInfo = driveInfo + "\r\n\r\n";

                        driveInfo = driveInfo + "Upgrade File Version:\r\n    ";
                        // For names longer than 18 characters, the six characters starting 12 from
                        // the end are shown after the version.
                        if (IOUpdatingFirmwarePath != null)
                            driveInfo = driveInfo + "I/O upgrade firmware: V" + string.Format("{0:F2}", (decimal)currentIOVersion / 100) + " " + (IOUpdatingFirmwarePath.Length > 18 ? IOUpdatingFirmwarePath.Substring(IOUpdatingFirmwarePath.Length - 12, 6) : "");
                        else if (ioUpgradeSupported)
                            driveInfo = driveInfo + "I/O upgrade firmware is up to date";

                        if (MotorUpdatingFirmwarePath != null)
                            driveInfo = driveInfo + "\r\n    " + "Power Stage upgrade firmware: V" + selectedDSPMessage[10] + " " + (MotorUpdatingFirmwarePath.Length > 18 ? MotorUpdatingFirmwarePath.Substring(MotorUpdatingFirmwarePath.Length - 12, 6) : "");
                        else if (motorUpgradeSupported)
                            driveInfo = driveInfo + "\r\n" + "Power Stage upgrade firmware is up to date";

                        // OK starts the upgrade; Cancel ends the run before anything is written to
                        // the drive.
                        if (Notification.ShowMessageWithTitleAndButtons(driveInfo, "UpgradeFirmwareCaption", Notification.NotificationButtons.OKCancel))
                        {
                            bool showVSSFirmwareUpdateWarning1 = false;
                            if (MotorUpdatingFirmwarePath != null && driveFirmwareController.ShowVSSWarning(response, null, (int)currentMotorVersion, out showVSSFirmwareUpdateWarning1))
                            {
                                showVSSCorruptMessage = true;
                                if (showVSSFirmwareUpdateWarning1)
                                {
                                    Notification.ShowMessage("UpdateVSSFirmwareWarning");
                                }
                                else
                                {
                                    Notification.ShowMessage("UpdateDE11FirmwareWarning");
                                }
                            }

                            // From here on the drive may be in upgrade mode, so failures end in
                            // the reset at the bottom of this branch.
                            if (!PutDriveIntoUpdateMode(upgradeMode, out error))
                            {
                                Notification.ShowMessage("DriveSupportErrors", error);
                                return false;
                            }

                            if (IOUpdatingFirmwarePath != null)
                            {
                                int parameterReserveCode = 0;
                                bool firstTryIOFail = false;

                                if (!ReadIOConfigFromDrive(out bootInfo))
                                {
                                    error = Notification.GetFormattedString("CannotReadIOBootloader"); operationFail = true;
                                }

                                if (!operationFail && bootInfo != null)
                                {
                                    // In this path the reserve code is the two hex characters
                                    // starting four from the end of the reply.
                                    parameterReserveCode = ReadHexValueFromMessage(bootInfo, bootInfo.Length - 4, 2);
                                }

                                if (reservePLC && driveFirmwareController.AllowParameterReserve(parameterReserveCode) && mode == 0)
                                {
                                    if (Notification.ShowMessageWithTitleAndButtons("ErasePLCandParams", "", Notification.NotificationButtons.YesNo))
                                    {
                                        if (!SetEraseConfigToDrive(15))
                                        {
                                            error = Notification.GetFormattedString("CannotSetEraseConfig"); operationFail = true;
                                        }
                                    }
                                }

                                // The check still runs after a failed read, but it replaces error
                                // only when nothing has failed yet.
                                if (!driveFirmwareController.CheckIOFileDataMatchDrive(bootInfo, FirmwareIOUpdateMessStr[FirmwareIOUpdateMessStr.Length - 1], false, checkFirmwareVersion, autoManual, mode, out errors, out maxAllowedIOVersion) && !operationFail)
                                {
                                    error = Notification.GetFormattedString("UpdateIoErrors") + "\r\n" + errors;
                                    operationFail = true;
                                }

                                // A first failed send is not final. After the user accepts the
                                // restart prompt, the configuration is read, checked and sent once
                                // more, and that second attempt decides the I/O stage. Declining
                                // the prompt fails the run.
                                if (!operationFail)
                                {
                                    // UpdateIOFirmware writes its own message into error,
                                    // replacing any earlier text.
                                    if (!UpdateIOFirmware(out error, pfd) && !operationFail)
                                    {
                                        firstTryIOFail = true;
                                    }
                                }

                                if (firstTryIOFail)
                                {
                                    if (Notification.ShowMessageWithTitleAndButtons("FirmwareRestartAutoUpgrade", "", Notification.NotificationButtons.OKCancel))
                                    {

                                        if (!ReadIOConfigFromDrive(out bootInfo))
                                        {
                                            error = Notification.GetFormattedString("CannotReadIOBootloader"); operationFail = true;
                                        }

                                        if (!driveFirmwareController.CheckIOFileDataMatchDrive(bootInfo, FirmwareIOUpdateMessStr[FirmwareIOUpdateMessStr.Length - 1], false, checkFirmwareVersion, autoManual, mode, out errors, out maxAllowedIOVersion) && !operationFail)
                                        {
                                            error = Notification.GetFormattedString("UpdateIoErrors") + "\r\n" + errors;
                                            operationFail = true;
                                        }

                                        if (!operationFail)
                                        {
                                            if (!UpdateIOFirmware(out error, pfd) && !operationFail)
                                            {
                                                operationFail = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        operationFail = true;
                                    }
                                }
                            }



                            // The motor stage follows the same read, check, send and single-retry
                            // pattern, and is skipped after an I/O failure or a cancel.
                            if (MotorUpdatingFirmwarePath != null && !operationFail && !pfd.Cancel)
                            {
                                if (driveFirmwareController.SupportHardwareID())
                                {
                                    if (!ReadMotorConfigFromE3Drive(out bootInfo))
                                    {
                                        error += Notification.GetFormattedString("CannotReadDSPBootloader");
                                        operationFail = true;
                                    }
                                }
                                else if (!ReadMotorConfigFromDrive(out bootInfo))
                                {
                                    error = Notification.GetFormattedString("CannotReadDSPBootloader");
                                    operationFail = true;
                                }

                                if (!driveFirmwareController.CheckMotorFileDataMatchDrive(bootInfo, FirmwareMotorUpdateMessStr[FirmwareMotorUpdateMessStr.Length - 1], false, checkFirmwareVersion, autoManual, mode, out errors, out maxAllowedMotorVersion))
                                {
                                    error = Notification.GetFormattedString("UpdateMotorErrors") + "\r\n" + errors;
                                    operationFail = true;
                                }

                                if (!operationFail && !UpdateMotorFirmware(out error, pfd))
                                {
                                    if (Notification.ShowMessageWithTitleAndButtons("FirmwareRestartAutoUpgrade", "", Notification.NotificationButtons.OKCancel))
                                    {
                                        if (driveFirmwareController.SupportHardwareID())
                                        {
                                            if (!ReadMotorConfigFromE3Drive(out bootInfo))
                                            {
                                                error += Notification.GetFormattedString("CannotReadDSPBootloader");
                                                operationFail = true;
                                            }
                                        }
                                        else if (!ReadMotorConfigFromDrive(out bootInfo))
                                        {
                                            error = Notification.GetFormattedString("CannotReadDSPBootloader");
                                            operationFail = true;
                                        }

                                        if (!driveFirmwareController.CheckMotorFileDataMatchDrive(bootInfo, FirmwareMotorUpdateMessStr[FirmwareMotorUpdateMessStr.Length - 1], false, checkFirmwareVersion, autoManual, mode, out errors, out maxAllowedMotorVersion) && !operationFail)
                                        {
                                            error = Notification.GetFormattedString("UpdateMotorErrors") + "\r\n" + errors;
                                            operationFail = true;
                                        }

                                        if (!operationFail && !UpdateMotorFirmware(out error, pfd))
                                        {
                                            operationFail = true;
                                        }
                                    }
                                    else
                                    {
                                        operationFail = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            Notification.ShowMessageWithTitle("CancelUpgrade", "UpdateFailedTitle");
                            return false;
                        }
                        // Same ending as the manual path: a failure or cancel resets the drive and
                        // reports it, and success resets the drive and reports success.
                        if (operationFail)
                        {
                            if (pfd.Cancel)
                            {
                                Notification.ShowMessageWithTitle("UpdateCancelled", "UpdateCancelled");
                            }
                            else
                            {
                                Notification.ShowMessageWithTitle("UpdateFailed", "UpdateFailedTitle", error);
                            }
                            comms.ResetDrive(driveAddress, null, out rs232ConnectAttempts);
                            return false;
                        }
                        else if (IOUpdatingFirmwarePath == null && MotorUpdatingFirmwarePath == null)
                        {
                            Notification.ShowMessageWithTitle("UpdateCancelled", "UpdateCancelled");
                            return false;
                        }

                        comms.ResetDrive(driveAddress, null, out rs232ConnectAttempts);
                        Notification.ShowMessageWithTitle("UpdateSuccess", "UpdateSuccess");
                        return true;
                    }
                    else if (mode > 0)
                    {
                        // Firmware change (mode above 0) needs the drive running normal firmware
                        // and a controller that allows changing firmware.
                        if (inUpdateMode == 1)
                        {
                            Notification.ShowMessage("DriveInUpgradeMode");
                            return false;
                        }
                        else if (!driveFirmwareController.AllowFirmwareChange())
                        {
                            Notification.ShowMessage("DriveNotFirmwareChangeMsgBox");
                            return false;
                        }

                        string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + DriveSupport.APP_NAME + "\\firmware\\";

                        DirectoryInfo di = new DirectoryInfo(folderPath);

                        List<string> files = new List<string>();


                        pfd.Message = Notification.GetFormattedString("UpdateCheckFolder");

                        if (!di.Exists)
                        {
                            Notification.ShowMessage("UpdateFolderNotExist"); return false;
                        }

                        foreach (FileInfo fi in di.GetFiles())
                        {
                            files.Add(fi.Name);
                        }

                        pfd.Message = Notification.GetFormattedString("UpdateCheckingDetails", driveAddress);
                        // Same info and serial reads as in the ordinary scan, but with no hardware
                        // ID read.
                        InfoMessage response = DriveInformation(driveType, out error);

                        if (error != "")
                        {
                            Notification.ShowMessage(error);
                            return false;
                        }

                        if (serialNumberIndex > driveFirmwareController.GetMaxParameterIndex())
                        {
                            serialNumberIndex = 19;
                        }

                        ReadParameterValue driveSerialNumberValue = DriveSerialNumber(serialNumberIndex, out error);
                        if (error != "")
                        {
                            Notification.ShowMessage(error);
                            return false;
                        }

                        foreach (string file in files)
                        {
                            if (file.Substring(file.Length - 5, 5) == ioFirmwareExt && ioUpgradeSupported != false)
                            {
                                if (LoadUpdateFile(folderPath + file, this.driveSupport.Key, true, false, out stringMessage))
                                {
                                    // Candidate rules match those of the ordinary scan. The mode
                                    // value reaches the controller checks, which receive it as an
                                    // argument.
                                    if ((SplitIOUpdateFile(out errors, pfd) || operationFail) && driveFirmwareController.CheckIOFileDataMatchDriveModbus(autoManual, mode, response, FirmwareIOUpdateMessStr[FirmwareIOUpdateMessStr.Length - 1], false, checkFirmwareVersion, driveSupport.GetMaxAllowedVersionByPowerStage(response.DriveIDAndInfo, response.IOSoftVer), out errors, out maxAllowedIOVersion, out fileSerialNumber)
                                        && (fileSerialNumber == "" || CheckSerialNumberMatchDrive(driveSerialNumberValue, fileSerialNumber))
                                        && response.IOSoftVer <= maxAllowedIOVersion && (response.IOSoftVer != maxAllowedIOVersion || ReadHexValueFromMessage(file, file.Length - 11, 4) != response.IOSoftChecksum)
                                        && maxAllowedIOVersion >= currentIOVersion)
                                    {
                                        IOUpdatingFirmwarePath = file;
                                        currentIOVersion = maxAllowedIOVersion;
                                    }
                                }
                            }
                            else if (file.Substring(file.Length - 5, 5) == motorFirmwareExt)
                            {
                                if (motorUpgradeSupported && LoadUpdateFile(folderPath + file, this.driveSupport.Key, false, false, out stringMessage))
                                {
                                    if (SplitMotorUpdateFile(out errors, pfd) || operationFail)
                                    {
                                        // The motor check is given 0 as the hardware ID result,
                                        // because this path does not read the hardware ID.
                                        if (driveFirmwareController.CheckMotorFileDataMatchDriveModbus(autoManual, mode, response, 0, FirmwareMotorUpdateMessStr[FirmwareMotorUpdateMessStr.Length - 1], false, checkFirmwareVersion, out errors, out maxAllowedMotorVersion, out DSPMessage, out fileSerialNumber)
                                             && (fileSerialNumber == "" || CheckSerialNumberMatchDrive(driveSerialNumberValue, fileSerialNumber))
                                             && response.PowerSoftVer <= maxAllowedMotorVersion && (response.PowerSoftVer != maxAllowedMotorVersion || ReadHexValueFromMessage(file, file.Length - 11, 4) != response.PowerSoftChecksum)
                                             && maxAllowedMotorVersion >= currentMotorVersion)
                                        {
                                            MotorUpdatingFirmwarePath = file;
                                            selectedDSPMessage = DSPMessage;
                                            currentMotorVersion = maxAllowedMotorVersion;
                                        }

                                    }
                                }
                            }
                        }

                        if (IOUpdatingFirmwarePath != null)
                        {
                            if (!LoadUpdateFile(folderPath + IOUpdatingFirmwarePath, this.driveSupport.Key, true, false, out stringMessage))
                            {
                                Notification.ShowMessage("FailLoadIOFile", stringMessage);
                                return false;
                            }

                            if (!SplitIOUpdateFile(out errors, pfd) && !operationFail)
                            {
                                Notification.ShowMessage("CannotParseIOFile");
                                return false;
                            }
                        }

                        if (MotorUpdatingFirmwarePath != null)
                        {
                            if (!LoadUpdateFile(folderPath + MotorUpdatingFirmwarePath, this.driveSupport.Key, false, false, out stringMessage))
                            {
                                Notification.ShowMessage("FailLoadDSPFile", stringMessage);
                                return false;
                            }

                            if (!SplitMotorUpdateFile(out error, pfd) && !operationFail)
                            {
                                Notification.ShowMessage("CannotParseDSPFile");
                                return false;
                            }
                        }

                        if (IOUpdatingFirmwarePath != null && MotorUpdatingFirmwarePath != null) { upgradeMode = 1; }
                        else if (IOUpdatingFirmwarePath != null) { upgradeMode = 2; }
                        else if (MotorUpdatingFirmwarePath != null) { upgradeMode = 3; }
                        else
                        {
                            Notification.ShowMessageWithTitle("UpdateNoNeedMsg", "UpdateNoNeedTitle");
                            return false;
                        }


                        if (info != "" && !Notification.ShowMessageWithTitleAndButtons(info, "UpgradeFirmwareCaption", Notification.NotificationButtons.OKCancel))
                        {
                            return false;
                        }
                        pfd.Message = Notification.GetFormattedString("UpdateReadingCurrentData");

                        if (operationFail)
                        {
                            return false;
                        }

                        string driveType2 = "";
                        int powerUnitType = 0;
                        bool isV1FirmwareDrive = false;
                        driveType2 = driveSupport.GetDriveTypeBaseOnCode(response.DriveIDAndInfo, out isV1FirmwareDrive, out powerUnitType);

                        string powerStageVoltageRangeString = "";

                        switch (((response.DriveSizeAndInfo & 0xF00) >> 8))
                        {
                            case (int)PowerStageRange.RANGE_115V:
                                powerStageVoltageRangeString = "115V";
                                break;
                            case (int)PowerStageRange.RANGE_230V:
                                powerStageVoltageRangeString = "230V";
                                break;
                            case (int)PowerStageRange.RANGE_230V_50kW:
                                powerStageVoltageRangeString = "230V";
                                break;
                            case (int)PowerStageRange.RANGE_460V:
                                powerStageVoltageRangeString = "400V";
                                break;
                            case (int)PowerStageRange.RANGE_460V_180kW:
                                powerStageVoltageRangeString = "400V";
                                break;
                            case (int)PowerStageRange.RANGE_575V:
                                powerStageVoltageRangeString = "525V";
                                break;
                            case (int)PowerStageRange.RANGE_690V:
                                powerStageVoltageRangeString = "575V";
                                break;
                            default:
                                powerStageVoltageRangeString = "230V";
                                break;
                        }

                        if (response.PowerUnit == 1 && powerStageVoltageRangeString == "400V")
                        {
                            powerStageVoltageRangeString = "460V";
                        }

                        string powerRating = "";

                        if ((response.PowerRating % 100) == 0)
                        {
                            powerRating = string.Format("{0:F0}", (decimal)response.PowerRating / 100);
                        }
                        else if ((response.PowerRating % 10) == 0)
                        {
                            powerRating = string.Format("{0:F1}", (decimal)response.PowerRating / 100);
                        }
                        else
                        {
                            powerRating = string.Format("{0:F2}", (decimal)response.PowerRating / 100);
                        }

                        // The summary is built as in the ordinary scan, with the chosen file names
                        // added after the drive type.
                        string driveInfo = "";
                        driveInfo = "Drive Type: \r\n    Size #" + ((response.DriveSizeAndInfo & 0xF000) >> 12) + ", " + driveType2 + ", " + powerStageVoltageRangeString + " (" + ((response.DriveSizeAndInfo & 0x40) == 0 ? 3 : 1) + "ph), " + powerRating + ((response.PowerUnit == 0) ? "kW" : "HP") + "\r\n\r\n";

                        // A single file gets a one-line label; with two files each name goes on
                        // its own line. upgradeMode 3 blanks the I/O name and mode 2 blanks the
                        // motor name.
                        driveInfo = driveInfo + ((upgradeMode > 1) ? "Firmware File: " : "Firmware Files: \r\n");
                        driveInfo = driveInfo + "    " + ((upgradeMode == 3) ? "" : IOUpdatingFirmwarePath + "\r\n");
                        driveInfo = driveInfo + "    " + ((upgradeMode == 2) ? "" : MotorUpdatingFirmwarePath + "\r\n");
                        driveInfo = driveInfo + "\r\n";

                        driveInfo = driveInfo + "Drive Firmware Version:\r\n    ";
                        if (ioUpgradeSupported)
                            driveInfo = driveInfo + "I/O upgrade firmware: V" + string.Format("{0:F2}", (decimal)response.IOSoftVer / 100) + " (" + string.Format("{0:X4}", response.IOSoftChecksum) + ")";
                        if (motorUpgradeSupported)
                            driveInfo = driveInfo + "\r\n    " + "Power Stage upgrade firmware: V" + string.Format("{0:F2}", (decimal)response.PowerSoftVer / 100) + " (" + string.Format("{0:X4}", response.PowerSoftChecksum) + ")";

                        driveInfo = driveInfo + "\r\n\r\n";

                        driveInfo = driveInfo + "Upgrade File Version:\r\n    ";
                        if (IOUpdatingFirmwarePath != null)
                            driveInfo = driveInfo + "I/O upgrade firmware: V" + string.Format("{0:F2}", (decimal)currentIOVersion / 100) + " " + (IOUpdatingFirmwarePath.Length > 18 ? IOUpdatingFirmwarePath.Substring(IOUpdatingFirmwarePath.Length - 12, 6) : "");
                        else if (ioUpgradeSupported)
                            driveInfo = driveInfo + "I/O upgrade firmware is up to date";

                        if (MotorUpdatingFirmwarePath != null)
                            driveInfo = driveInfo + "\r\n    " + "Power Stage upgrade firmware: V" + selectedDSPMessage[10] + " " + (MotorUpdatingFirmwarePath.Length > 18 ? MotorUpdatingFirmwarePath.Substring(MotorUpdatingFirmwarePath.Length - 12, 6) : "");
                        else if (motorUpgradeSupported)
                            driveInfo = driveInfo + "\r\n" + "Power Stage upgrade firmware is up to date";

                        // Unlike the ordinary scan, this path shows no VSS or DE11 warning and no
                        // parameter-erase prompt before writing.
                        if (Notification.ShowMessageWithTitleAndButtons(driveInfo, "UpgradeFirmwareCaption", Notification.NotificationButtons.OKCancel))
                        {
                            if (!PutDriveIntoUpdateMode(upgradeMode, out error))
                            {
                                Notification.ShowMessage("DriveSupportErrors", error);
                                return false;
                            }

                            // I/O stage with a single retry after user confirmation, as in the
                            // ordinary scan.
                            if (IOUpdatingFirmwarePath != null)
                            {
                                bool firstTryIOFail = false;


                                if (!ReadIOConfigFromDrive(out bootInfo))
                                {
                                    error = Notification.GetFormattedString("CannotReadIOBootloader"); operationFail = true;
                                }

                                if (!driveFirmwareController.CheckIOFileDataMatchDrive(bootInfo, FirmwareIOUpdateMessStr[FirmwareIOUpdateMessStr.Length - 1], false, checkFirmwareVersion, autoManual, mode, out errors, out maxAllowedIOVersion) && !operationFail)
                                {
                                    error = Notification.GetFormattedString("UpdateIoErrors") + "\r\n" + errors;
                                    operationFail = true;
                                }

                                if (!operationFail)
                                {
                                    if (!UpdateIOFirmware(out error, pfd) && !operationFail)
                                    {
                                        firstTryIOFail = true;
                                    }
                                }

                                if (firstTryIOFail)
                                {
                                    if (Notification.ShowMessageWithTitleAndButtons("FirmwareRestartAutoUpgrade", "", Notification.NotificationButtons.OKCancel))
                                    {

                                        if (!ReadIOConfigFromDrive(out bootInfo))
                                        {
                                            error = Notification.GetFormattedString("CannotReadIOBootloader"); operationFail = true;
                                        }

                                        if (!driveFirmwareController.CheckIOFileDataMatchDrive(bootInfo, FirmwareIOUpdateMessStr[FirmwareIOUpdateMessStr.Length - 1], false, checkFirmwareVersion, autoManual, mode, out errors, out maxAllowedIOVersion) && !operationFail)
                                        {
                                            error = Notification.GetFormattedString("UpdateIoErrors") + "\r\n" + errors;
                                            operationFail = true;
                                        }

                                        if (!operationFail)
                                        {
                                            if (!UpdateIOFirmware(out error, pfd) && !operationFail)
                                            {
                                                operationFail = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        operationFail = true;
                                    }
                                }
                            }



                            // Motor stage with a single retry after user confirmation, as in the
                            // ordinary scan.
                            if (MotorUpdatingFirmwarePath != null && !operationFail && !pfd.Cancel)
                            {
                                if (driveFirmwareController.SupportHardwareID())
                                {
                                    if (!ReadMotorConfigFromE3Drive(out bootInfo))
                                    {
                                        error += Notification.GetFormattedString("CannotReadDSPBootloader");
                                        operationFail = true;
                                    }
                                }
                                else if (!ReadMotorConfigFromDrive(out bootInfo))
                                {
                                    error = Notification.GetFormattedString("CannotReadDSPBootloader");
                                    operationFail = true;
                                }

                                if (!driveFirmwareController.CheckMotorFileDataMatchDrive(bootInfo, FirmwareMotorUpdateMessStr[FirmwareMotorUpdateMessStr.Length - 1], false, checkFirmwareVersion, autoManual, mode, out errors, out maxAllowedMotorVersion))
                                {
                                    error = Notification.GetFormattedString("UpdateMotorErrors") + "\r\n" + errors;
                                    operationFail = true;
                                }

                                if (!operationFail && !UpdateMotorFirmware(out error, pfd))
                                {
                                    if (Notification.ShowMessageWithTitleAndButtons("FirmwareRestartAutoUpgrade", "", Notification.NotificationButtons.OKCancel))
                                    {
                                        if (driveFirmwareController.SupportHardwareID())
                                        {
                                            if (!ReadMotorConfigFromE3Drive(out bootInfo))
                                            {
                                                error += Notification.GetFormattedString("CannotReadDSPBootloader");
                                                operationFail = true;
                                            }
                                        }
                                        else if (!ReadMotorConfigFromDrive(out bootInfo))
                                        {
                                            error = Notification.GetFormattedString("CannotReadDSPBootloader");
                                            operationFail = true;
                                        }

                                        if (!driveFirmwareController.CheckMotorFileDataMatchDrive(bootInfo, FirmwareMotorUpdateMessStr[FirmwareMotorUpdateMessStr.Length - 1], false, checkFirmwareVersion, autoManual, mode, out errors, out maxAllowedMotorVersion) && !operationFail)
                                        {
                                            error = Notification.GetFormattedString("UpdateMotorErrors") + "\r\n" + errors;
                                            operationFail = true;
                                        }

                                        if (!operationFail && !UpdateMotorFirmware(out error, pfd))
                                        {
                                            operationFail = true;
                                        }
                                    }
                                    else
                                    {
                                        operationFail = true;
                                    }
                                }
                            }


                        }
                        else
                        {
                            Notification.ShowMessageWithTitle("CancelUpgrade", "UpdateFailedTitle");
                            return false;
                        }
                        // Same ending as the other two paths: a failure or cancel resets the
                        // drive, and success resets it and reports success.
                        if (operationFail)
                        {
                            if (pfd.Cancel)
                            {
                                Notification.ShowMessageWithTitle("UpdateCancelled", "UpdateCancelled");
                            }
                            else
                            {
                                Notification.ShowMessageWithTitle("UpdateFailed", "UpdateFailedTitle", error);
                            }
                            comms.ResetDrive(driveAddress, null, out rs232ConnectAttempts);
                            return false;
                        }
                        else if (IOUpdatingFirmwarePath == null && MotorUpdatingFirmwarePath == null)
                        {
                            Notification.ShowMessageWithTitle("UpdateCancelled", "UpdateCancelled");
                            return false;
                        }

                        comms.ResetDrive(driveAddress, null, out rs232ConnectAttempts);
                        Notification.ShowMessageWithTitle("UpdateSuccess", "UpdateSuccess");
                        return true;
                    }

                    // A negative mode matches no branch and returns false without a message.
                    return false;
                }

                // Reached only with operationFail still set, so it shows the last error and
                // returns false.
                Notification.ShowMessage("DriveSupportErrors", error);
                return !operationFail;
            }
            catch
            {
                // Any exception ends the run with this one generic message.
                Notification.ShowMessage("UpdateMultipleDrives");
                return false;
            }
            finally
            {
                // Runs on every exit, including early returns, so the port and the comms object
                // are closed after each call.
                ComPort.Close();
                comms.Close();
            }
        }

        /// <summary>
        /// check connection, set to right mode
        /// </summary>
        /// <param name="pfd"></param>
        /// <param name="autoManual">true:auto;false:manual</param>
        /// <param name="mode">0:ordinary;100:E1oled;101:OptiPAD</param>
        /// <returns>true:successful;false:fail</returns>
        public bool PerformOLEDUpgradeIfPermitted(IProgressFeedback pfd, bool autoManual, int mode)
        {
            // Option device flow. The device must answer the ':' bootloader read, report 3 at
            // offset 11 and one of two device codes at offset 13. A user-chosen file is then
            // verified, matched against the device and sent.
            string error = "";
            string errors;

            string OldOLEDMessage;
            string stringMessage = "";
            string FirmwareOptionUpdatePath = null;

            int deviceType = 0;
            bool operationFail = false;

            try
            {
                if (!driveSupport.IsCOMportSet) { return false; }
                ComPort.Open();

                pfd.Message = Notification.GetFormattedString("OptionCheckCommsMsg");

                // The option device is reached through the I/O bootloader command, so no handshake
                // or mode switch comes first.
                if (!ReadIOConfigFromDrive(out OldOLEDMessage))
                {
                    Notification.ShowMessage("OptionCommsLostMsg"); return false;
                }

                // The two hex characters at offset 11 must read as 3; otherwise the device is
                // refused.
                if (ReadHexValueFromMessage(OldOLEDMessage, 11, 2) != 3)
                {
                    Notification.ShowMessage("OptionWrongProcessorMsg"); return false;
                }

                // deviceType is later passed to UpdateOptionFirmware to choose the progress text.
                deviceType = ReadHexValueFromMessage(OldOLEDMessage, 13, 2);

                switch (deviceType)
                {
                    case (int)SGSCResponseCode.IDCodeOLEDDevice:
                    case (int)SGSCResponseCode.IDCodeOptiPAD: /*OLED PAD*/

                        // Mode 100 requires IDCodeOLEDDevice and mode 101 requires the other
                        // accepted code. Any other mode accepts either device.
                        if ((deviceType != (int)SGSCResponseCode.IDCodeOLEDDevice && mode == 100) || (deviceType != (int)SGSCResponseCode.IDCodeOptiPAD && mode == 101)) /*OLED PAD*/
                        {
                            Notification.ShowMessage("OptionWrongDeviceMsg"); return false;
                        }

                        // Only manual mode is handled; otherwise the method returns false without
                        // a message.
                        if (autoManual)
                        {
                            string thisPath = null;
                            pfd.Message = Notification.GetFormattedString("OptionSelectFileTitle");

                            if (mode == 100)
                            {
                                thisPath = Notification.ShowOpenFileDialog(".upghs", "OLEDFirmwareFileMsg");
                            }
                            else if (mode == 101)
                            {
                                thisPath = Notification.ShowOpenFileDialog(".upghs", "OptiPadFirmwareFileMsg");
                            }

                            if (thisPath != null)
                            {
                                FirmwareOptionUpdatePath = thisPath;
                            }

                            if (FirmwareOptionUpdatePath != null)
                            {
                                pfd.Message = Notification.GetFormattedString("OptionOpenFileMsg");
                                // With isOption true, LoadUpdateFile fills
                                // OptionUpdatingFirmwareData.
                                if (!LoadUpdateFile(FirmwareOptionUpdatePath, driveSupport.Key, true, true, out stringMessage))
                                {
                                    error = Notification.GetFormattedString("OptionFailLoadFile", stringMessage);
                                    operationFail = true;
                                }

                                if (!SplitOptionUpdateFile(out errors, pfd) && !operationFail)
                                {
                                    error += Notification.GetFormattedString("OptionCannotParseFile");
                                    operationFail = true;
                                }
                            }

                            // Load and parse problems are reported before any device data is
                            // compared.
                            if (operationFail)
                            {
                                Notification.ShowMessageWithTitle("OptionUpdateFailed", "UpdateFailedTitle", error);
                                return false;
                            }

                            if (FirmwareOptionUpdatePath != null)
                            {
                                pfd.Message = Notification.GetFormattedString("UpdateReadingCurrentData");

                                // Compares the processor and device type in the file's target line
                                // with those in the bootloader reply.
                                if (!CheckOptionFileDataMatchDrive(OldOLEDMessage, FirmwareOptionUpdateMessStr[FirmwareOptionUpdateMessStr.Length - 1], autoManual, mode, out stringMessage) && !operationFail)
                                {
                                    error = Notification.GetFormattedString("OptionUpdateErrors") + "\r\n" + stringMessage;
                                    operationFail = true;
                                }

                                // Sends the file, using the device code to choose the progress
                                // text; no reset follows.
                                if (!operationFail && !UpdateOptionFirmware(out errors, pfd, deviceType))
                                {
                                    operationFail = true;
                                }
                            }

                            if (operationFail)
                            {
                                if (pfd.Cancel)
                                {
                                    Notification.ShowMessageWithTitle("UpdateCancelled", "UpdateCancelled");
                                }
                                else
                                {
                                    Notification.ShowMessageWithTitle("OptionUpdateFailed", "UpdateFailedTitle", error);
                                }
                                return false;
                            }
                            else if (FirmwareOptionUpdatePath == null)
                            {
                                // No file was chosen, so the port is closed and the run reported
                                // as cancelled.
                                ComPort.Close();
                                Notification.ShowMessageWithTitle("UpdateCancelled", "UpdateCancelled");
                                return false;
                            }

                            Notification.ShowMessageWithTitle("UpdateSuccess", "UpdateSuccess");
                            return true;
                        }
                        else
                            return false;

                    default:
                        Notification.ShowMessage("OptionNotOLEDDeviceMsg");
                        return false;
                }
            }
            catch (Exception ex)
            {
                // Unlike the drive flow, the exception's own text is shown.
                Notification.ShowMessage("OptionUpdateFailed", ex.Message);
                return false;
            }
            finally
            {
                // Only the comms object is closed here.
                comms.Close();
            }
        }

        /// <summary>
        /// Check that the drive answers at its address and read its drive type.
        /// </summary>
        /// <returns>0: connected; 1: no comms; 2: another drive at address 1</returns>
        private int CorrectNetworkConditions(out string errorMessage, out int driveType)
        {
            // driveType starts at -1 and is set only for the type codes accepted below.
            errorMessage = "";
            driveType = -1;

            DriveComms.commResult Res;
            int result;

            // For any address above 1, a drive at address 1 would conflict. Any handshake reply
            // there (anything but -1) returns 2.
            if (driveAddress > 1)
            {
                result = comms.IDHandshakeMessage(DriveComms.targetDevice.DRIVE, (byte)1, null, 1, out Res);
                if (result != -1)
                {
                    errorMessage = Notification.GetFormattedString("DriveAtAddress1");
                    return 2;
                }
            }

            // The handshake result is the drive's type code, or -1 when there is no answer.
            result = comms.IDHandshakeMessageWithDriveType(DriveComms.targetDevice.DRIVE, driveAddress, null, 1, out Res);

            if (result == -1)
            {
                // When P-protocol drives are supported, the comms object is replaced by a P one
                // and the handshake repeated with 2 instead of 1. If that also gets no answer, the
                // method returns 1.
                if (driveSupport.IsPDriveSupported)
                {
                    comms = driveSupport.GetNewCommsObject(DriveSupport.COMMSPROTOCOL_P);
                    result = comms.IDHandshakeMessageWithDriveType(DriveComms.targetDevice.DRIVE, driveAddress, null, 2, out Res);
                }

                if (result == -1)
                {
                    errorMessage = Notification.GetFormattedString("UpdateNoComms", driveAddress);
                    return 1;
                }
            }

            // Every branch stores the same value. Together they accept codes whose top four bits
            // are 0, 1 or 2, or whose top and bottom nibbles are both F. For example, 0x3005 fits
            // none of them and leaves driveType at -1, yet the method still returns 0.
            if ((result & 0xF000) == 0x2000)
            {
                driveType = result;
            }
            else if (result < 0x1000)
            {
                driveType = result;
            }
            else if ((result & 0xF000) == 0x1000 )
            {
                driveType = result;
            }
            else if ((result & 0xF00F) == 0xF00F)
            {
                driveType = result;
            }


            return 0;
        }

        /// <summary>
        /// Check the drive in correct state.
        /// </summary>
        /// <param name="notSupportInhibit">True= do not required </param>
        /// <param name="errorMessage">The specific error</param>
        /// <returns>Successful or not</returns>
        private bool DriveInCorrectMode(bool notSupportInhibit, out string errorMessage, out string warningMsg, out bool isExt24V)
        {
            errorMessage = "";
            warningMsg = "";

            DriveComms.driveStatus driveState;
            int driveTripCode, drivePDStatus = 0;

            // Reads the run state, trip code, a terminal status word and whether external 24V is
            // supplied. A failed read gives a no-comms error.
            if (comms.GetDriveStatusWithTerminalStatus(DriveComms.targetDevice.DRIVE, driveAddress, out driveState, out driveTripCode, out drivePDStatus, out isExt24V, null) != DriveComms.commResult.SUCCESS)
            {
                errorMessage = Notification.GetFormattedString("UpdateNoComms", driveAddress);
                return false;
            }

            // When inhibit is required, DRIVE_INHIBIT is the only accepted state.
            if ((driveState == DriveComms.driveStatus.DRIVE_INHIBIT) && !notSupportInhibit)
            {
                return true;
            }

            if (notSupportInhibit)
            {
                // Otherwise the drive must be stopped, or tripped with code 253 or 254. If the
                // TERMINAL bit is set in the status word, an advisory is returned but the drive is
                // still accepted.
                if ((driveState == DriveComms.driveStatus.STOPPED) ||
                    ((driveState == DriveComms.driveStatus.TRIPPED) && ((driveTripCode == 253)||(driveTripCode == 254))))
                {
                    if((drivePDStatus & (int)tlPDTERM.TERMINAL) != 0){
                        warningMsg = Notification.GetFormattedString("UpdateE2FirmwareWarning");
                    }

                    return true;
                }
            }

            // The error names the state that was expected.
            if (notSupportInhibit)
            {
                errorMessage = Notification.GetFormattedString("UpdateNotStop");
            }
            else
            {
                errorMessage = Notification.GetFormattedString("UpdateNotInhibit");
            }
            return false;
        }

        /// <summary>
        /// Reads a signed container from filePath, verifies its signature with key and stores its
        /// payload. The destination field is chosen by isOption first, then IOFile, and otherwise
        /// the motor field. Returns false with a message for an unsigned file, a bad signature, any
        /// exception (reported as a decryption failure) or a null payload. The field is overwritten
        /// before the null test.
        /// </summary>
        private bool LoadUpdateFile(string filePath, string key, bool IOFile, bool isOption, out string stringMessage)
        {
            string Data = null;

            try
            {
                SignedDataTransfer Response = SignedDataTransfer.Deserialize(filePath);

                // check keys before loading
                if (Response == null)
                {
                    stringMessage = Notification.GetFormattedString("NotSignedFile");
                    return false;
                }
                stringMessage = "";

                // The key must be set before ValidSignature is called.
                Response.SetKey(key);

                if (!Response.ValidSignature())
                {
                    stringMessage = Notification.GetFormattedString("InvalidKeyOfFile");
                    return false;
                }

                if (isOption)
                {
                    OptionUpdatingFirmwareData = Response.Data;
                    Data = OptionUpdatingFirmwareData;
                }
                else if (IOFile)
                {
                    IOUpdatingFirmwareData = Response.Data;
                    Data = IOUpdatingFirmwareData;
                }
                else
                {
                    MotorControlFirmwareData = Response.Data;
                    Data = MotorControlFirmwareData;
                }

            }
            catch
            {
                stringMessage = Notification.GetFormattedString("CannotDecryptFile");
                return false;
            }

            if (Data == null)
            {
                stringMessage = Notification.GetFormattedString("NoDataInFile");
                return false;
            }

            return true;
        }



        /// <summary>
        /// Sends the upgrade-mode command with mode (1 both, 2 I/O, 3 motor) up to 10 times,
        /// returning true on success. A failed status read after a failed command also returns
        /// true, so a drive that stops answering status requests counts as switched. Ten answered
        /// failures return false with a message.
        /// </summary>
        public bool PutDriveIntoUpdateMode(Int16 mode, out string errorMessage)
        {
            DriveComms.commResult response;

            errorMessage = "";
            for (int attempts = 0; attempts < 10; attempts++)
            {
                response = comms.DriveInUpgradeMode(driveAddress, null, (ushort)mode);
                if (response == DriveComms.commResult.SUCCESS)
                {
                    return true;
                }

                DriveComms.driveStatus status;
                int driveTripCode;
                response = comms.GetDriveStatus(DriveComms.targetDevice.DRIVE, driveAddress, out status, out driveTripCode, null);
                if (response != DriveComms.commResult.SUCCESS)
                {
                    return true;
                }
            }
            errorMessage = Notification.GetFormattedString("UpdateEnterUpgradeModeFailed");
            return false;
        }

        /// <summary>
        /// Converts CRLF to LF, trims, and splits the motor payload into lines. Every line except
        /// the last must start with 'S' or end with 'T'. The last line holds the target information
        /// and is not checked. The error text here is fixed English rather than a resource.
        /// </summary>
        private bool SplitMotorUpdateFile(out string errorMessage, IProgressFeedback feedback)
        {
            errorMessage = "";

            string changingMessage;
            if (MotorControlFirmwareData == null)
            {
                errorMessage = Notification.GetFormattedString("UpdateDSPFileEmpty");
                return false;
            }
            changingMessage = MotorControlFirmwareData;
            changingMessage = changingMessage.Replace("\r\n", "\n");
            changingMessage = changingMessage.Trim();

            FirmwareMotorUpdateMessStr = changingMessage.Split('\n');
            for(int i = 0; i < (FirmwareMotorUpdateMessStr.Length-1) ; i++)
            {   
                if(!FirmwareMotorUpdateMessStr[i].StartsWith("S") && !FirmwareMotorUpdateMessStr[i].EndsWith("T"))
                {
                    errorMessage = "Invalid line in Motor firmware file"; return false;
                }
            }
            return true ;
        }

        /// <summary>
        /// Same normalising and splitting as for motor files, but every line except the last three
        /// must start with ':40'. A payload that is empty after trimming splits into one line and
        /// passes.
        /// </summary>
        private bool SplitIOUpdateFile(out string errorMessage, IProgressFeedback feedback)
        {
            errorMessage = "";

            string changingMessage;
            if (IOUpdatingFirmwareData == null)
            {
                errorMessage = Notification.GetFormattedString("UpdateIOFileEmpty");
                return false;
            }
            changingMessage = IOUpdatingFirmwareData;
            changingMessage = changingMessage.Replace("\r\n", "\n");
            changingMessage = changingMessage.Trim();

            FirmwareIOUpdateMessStr = changingMessage.Split('\n');

            for (int i = 0; i < FirmwareIOUpdateMessStr.Length - 3; i++)
            {
                if (!FirmwareIOUpdateMessStr[i].StartsWith(":40"))
                {
                    errorMessage = Notification.GetFormattedString("UpdateIOFileInvalid");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same rules as SplitIOUpdateFile, applied to the option payload and its own error
        /// messages.
        /// </summary>
        private bool SplitOptionUpdateFile(out string errorMessage, IProgressFeedback feedback)
        {
            errorMessage = "";

            string changingMessage;
            if (OptionUpdatingFirmwareData == null)
            {
                errorMessage = Notification.GetFormattedString("OptionUpdateFileEmpty");
                return false;
            }
            changingMessage = OptionUpdatingFirmwareData;
            changingMessage = changingMessage.Replace("\r\n", "\n");
            changingMessage = changingMessage.Trim();

            FirmwareOptionUpdateMessStr = changingMessage.Split('\n');

            for (int i = 0; i < FirmwareOptionUpdateMessStr.Length - 3; i++)
            {
                if (!FirmwareOptionUpdateMessStr[i].StartsWith(":40"))
                {
                    errorMessage = Notification.GetFormattedString("OptionUpdateFileInvalid");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Write the data to the drive line by line and check each echoed reply.
        /// </summary>
        /// <param name="data">The contents to send.</param>
        /// <returns>Successful or not</returns>
        private bool SendUpdate(int type, string[] data, ushort numberOfBytes, out string errorMessage, IProgressFeedback feedback)
        {
            errorMessage = "";
            string response;

            // Drains bytes already waiting on the port, so they are not read as the first reply.
            char[] staleBytes = new char[1024];
            ComPort.Read(staleBytes, 0, ComPort.BytesToRead);

            // The progress range counts the lines that are sent: every element except the final
            // target line.
            feedback.Maximum = data.Length - 1;
            feedback.Minimum = 0;

            for (int index = 0; index < data.Length - 1; index++)
            {
                if ((response = WriteToUpdateableDrive(data[index], numberOfBytes, out errorMessage, true)) != "")
                {
                    // The reply must echo parts of the sent line. For an 'S' line, it is the first
                    // 2 characters, the 8 starting at index 4 and the last 3, so sending
                    // S10500000000FAT expects S100000000FAT. For a ':' line, it is the first 11
                    // characters plus the last 2. Any other reply fails the send.
                    if (((response.StartsWith(data[index].Substring(0, 2))) && (response == (((response[0] == 'S') ? data[index].Substring(0, 2) + data[index].Substring(4, 8) + data[index].Substring(data[index].Length - 3, 3) : ((response[0] == ':') ? data[index].Substring(0, 11) + data[index].Substring(data[index].Length - 2, 2) : null))))))
                    {
                        // DoEvents lets the window process input, so a cancel click is seen
                        // between lines.
                        System.Windows.Forms.Application.DoEvents();
                        if (feedback.Cancel)
                        {
                            return false;
                        }
                        string message = "";
                        // type chooses the progress text: 0 for I/O, 1 for motor, and 2 and 3 for
                        // the two option devices.
                        if (type == 3)
                        { message = Notification.GetFormattedString("OptiPadUpdateFirmwareOngoing"); }
                        else if (type == 2)
                        { message = Notification.GetFormattedString("OLEDUpdateFirmwareOngoing"); }
                        else if (type == 1)
                        { message = Notification.GetFormattedString("UpdateDSPFirmwareOngoing"); }
                        else
                        { message = Notification.GetFormattedString("UpdateIOFirmwareOngoing"); }


                        feedback.Current = (index + 1);
                        feedback.Message = String.Format(message);
                    }
                    else
                    {
                        errorMessage = Notification.GetFormattedString("UpdateUnknownReply");
                        return false;
                    }
                }
                else
                {
                    // An empty reply means WriteToUpdateableDrive reported no reply or a timeout
                    // in errorMessage; after a port exception the message is empty.
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Writes one command, then polls every 5 ms until exactly numberOfBytesInReply bytes are
        /// queued. It allows at most 500 polls (about 2.5 s) with longTimeout, or 50 polls (about
        /// 0.25 s) without. It returns the queued text, or "" after a port exception, no reply or a
        /// timeout. Because the test is for an exact count, a reply longer than expected ends in a
        /// timeout.
        /// </summary>
        private string WriteToUpdateableDrive(string data, int numberOfBytesInReply, out string errorMessage, bool longTimeout)
        {
            string toReturn = "";
            errorMessage = "";

            char[] buffer = new char[1024];

            int timeOut, index;
            if (longTimeout)
            {
                timeOut = 500;
            }
            else
            {
                timeOut = 50;
            }

            try
            {
                if (!ComPort.IsOpen) { ComPort.Open(); }
                // Clearing the input buffer first keeps earlier bytes out of this reply.
                ComPort.DiscardInBuffer();
                ComPort.Write(data);

                index = 0; bool loopCond = true; int currBytesToRead = ComPort.BytesToRead;

                while (loopCond && (index < timeOut))
                {
                    if (currBytesToRead != numberOfBytesInReply)
                    {
                        currBytesToRead = ComPort.BytesToRead;
                        Thread.Sleep(5);
                    }
                    else { loopCond = false; }
                    index++;
                }

                // Reads everything queued at this moment, which can be more than the count that
                // ended the wait.
                if (currBytesToRead > 0)
                {
                    buffer = new char[ComPort.BytesToRead];
                    ComPort.Read(buffer, 0, ComPort.BytesToRead);
                    toReturn = new string(buffer);
                }
                else//Error of return of data
                { errorMessage = Notification.GetFormattedString("UpdateNoReplyFromDrive"); }

            }
            catch (Exception)
            {
                return "";
            }

            // Running out of polls discards whatever was read and reports a timeout.
            if (timeOut <= index) { errorMessage = Notification.GetFormattedString("UpdateReplyTimeout"); return ""; }

            return toReturn;
        }

        /// <summary>
        /// Sends the I/O bootloader configuration read up to 15 times with the short timeout,
        /// expecting 61 characters. It stops at the first reply containing ':'. It returns true for
        /// any non-empty last reply, and config holds that reply.
        /// </summary>
        private bool ReadIOConfigFromDrive(out string config)
        {
            config = "";
            string error;
            int n = 15;

            for (int i = 0; i < n; i++)
            {
                config = WriteToUpdateableDrive(":0000000002FE", 61, out error, false);
                if (config != "" && config.Contains(":")) { break; }
            }

            return (config != "");
        }


        /// <summary>
        /// Writes a configuration word to the I/O bootloader, retrying up to 15 times until the
        /// reply equals ':0200000009' plus the checksum.
        /// </summary>
        private bool SetEraseConfigToDrive(int config)
        {
            string response;
            string reply = "";
            string setconfig = "";
            int n = 15;


            // The checksum is 245 minus the sum of the four low nibbles, in two hex digits. For
            // config 15 the nibbles sum to 15, giving 230. The command is therefore
            // :0200000009000FE6, and the expected 13-character reply is :0200000009E6.
            setconfig = (245 - (((config >> 12) & 0x0F) + ((config >> 8) & 0x0F) + ((config >> 4) & 0x0F) + (config & 0x0F))).ToString("X2");

            for (int i = 0; i < n; i++)
            {
                reply = WriteToUpdateableDrive(":0200000009" + config.ToString("X4") + setconfig, REPLYLENGTH_IOUPGRADE, out response, false);
                if (reply == ":0200000009" + setconfig) { break; }
            }

            return (reply == ":0200000009" + setconfig);
        }


        /// <summary>
        /// Motor bootloader configuration read: up to 10 tries, a 63-character reply, stopping at a
        /// reply containing 'S'. Success means the last reply was non-empty.
        /// </summary>
        private bool ReadMotorConfigFromDrive(out string config)
        {
            config = "";
            string error;
            int n = 10;

            for (int i = 0; i < n; i++)
            {
                config = WriteToUpdateableDrive("S10500000000FAT", 63, out error, false);
                if (config != "" && config.Contains("S")) { break; }
            }

            return (config != "");
        }

        /// <summary>
        /// Variant for controllers with hardware ID support: a different read command and a
        /// 79-character reply. A reply must start with 'S' to end the retries.
        /// </summary>
        private bool ReadMotorConfigFromE3Drive(out string config)
        {
            config = "";
            string error;
            int n = 10;

            for (int i = 0; i < n; i++)
            {
                config = WriteToUpdateableDrive("S10500000001F9T", 79, out error, false);
                if (config != "" && config.StartsWith("S")) { break; }
            }

            return (config != "");
        }




        /// <summary>
        /// Sends the split option file with reply length 13, using progress type 3 for the
        /// IDCodeOptiPAD device code and 2 otherwise. It then waits two seconds; no reset is sent.
        /// </summary>
        public bool UpdateOptionFirmware(out string errorMessage, IProgressFeedback feedback, int device)
        {
            string error;

            int para = 2;
            errorMessage = "";
            if (device == (int)SGSCResponseCode.IDCodeOptiPAD) { para = 3; }

            feedback.Message = Notification.GetFormattedString("OptionSendFirmwareFile");

            if (!SendUpdate(para, FirmwareOptionUpdateMessStr, REPLYLENGTH_OLEDUPGRADE, out error, feedback))
            {
                errorMessage = Notification.GetFormattedString("UpdateSendingFileFailed") + error;
                return false;
            }

            Thread.Sleep(2000);
            return true;
        }

        /// <summary>
        /// Sends the split I/O file with progress type 0, waits two seconds and resets the drive at
        /// address 1. On failure, errorMessage carries the send error.
        /// </summary>
        public bool UpdateIOFirmware(out string errorMessage, IProgressFeedback feedback)
        {
            string error;
            int rs232ConAtts;

            errorMessage = "";

            feedback.Message = Notification.GetFormattedString("UpdateSendingFile");

            if (!SendUpdate(0, FirmwareIOUpdateMessStr, REPLYLENGTH_IOUPGRADE, out error, feedback))
            {
                errorMessage = Notification.GetFormattedString("UpdateSendingFileFailed") + error;
                return false;
            }

            Thread.Sleep(2000);
            comms.ResetDrive((byte)1, null, out rs232ConAtts);

            return true;
        }

        /// <summary>
        /// Motor counterpart of UpdateIOFirmware: progress type 1, the same two-second pause and
        /// the same reset at address 1.
        /// </summary>
        public bool UpdateMotorFirmware(out string errorMessage, IProgressFeedback feedback)
        {
            string error;
            int rs232ConAtts;

            errorMessage = "";

            feedback.Message = Notification.GetFormattedString("UpdateSendingFile");

            if (!SendUpdate(1, FirmwareMotorUpdateMessStr, REPLYLENGTH_DSPUPGRADE, out error, feedback))
            {
                errorMessage = Notification.GetFormattedString("UpdateSendingFileFailed") + error;
                return false;
            }

            Thread.Sleep(2000);
            comms.ResetDrive((byte)1, null, out rs232ConAtts);
            return true;
        }

        /// <summary>
        /// Reads the info message. It returns DriveSizeAndInfo and sets firmwareVersion to
        /// IOSoftVer, or returns -1 with a comms-loss message. The caller only tests the result for
        /// -1.
        /// </summary>
        public int DriveCode(out string error, out int firmwareVersion)
        {
            error = "";
            firmwareVersion = 0;

            InfoMessage IMsg;

            if (comms.ReadInfoMessage(DriveComms.targetDevice.DRIVE,(byte)driveAddress,out IMsg,null) != DriveComms.commResult.SUCCESS)
            {
                error = Notification.GetFormattedString("UpdateCommsLossMsg");
                return -1;
            }
            else
            {
                firmwareVersion = IMsg.IOSoftVer;
                return IMsg.DriveSizeAndInfo;
            }

        }

        /// <summary>
        /// Returns the info message, or null with an error when the read fails. A zero
        /// DriveIDAndInfo is replaced by driveType from the handshake, which may itself be -1.
        /// </summary>
        public InfoMessage DriveInformation(int driveType,out string error)
        {
            error = "";

            InfoMessage IMsg;

            if (comms.ReadInfoMessage(DriveComms.targetDevice.DRIVE, (byte)driveAddress, out IMsg, null) != DriveComms.commResult.SUCCESS)
            {
                error = Notification.GetFormattedString("UpdateCommsLossMsg");
                return null;
            }
            else
            {
                if (IMsg.DriveIDAndInfo == 0)
                {
                    IMsg.DriveIDAndInfo = driveType;
                }
                return IMsg;
            }
        }

        /// <summary>
        /// Reads one parameter, using 248 as the last selector when isC2 is true and 185 otherwise,
        /// and returns its Value; -1 means the read failed. Callers treat 1 as the case that needs
        /// the hardware warning.
        /// </summary>
        public int GetDriveHardwareID(bool isC2, out string error)
        {
            error = "";

            ReadParameterValue driveSerialNumberValue;
            if (comms.ReadSingleParam(DriveComms.targetDevice.DRIVE, (byte)driveAddress, 0, 255, isC2 ? 248 : 185, out driveSerialNumberValue, null) != DriveComms.commResult.SUCCESS)
            {
                error = Notification.GetFormattedString("UpdateCommsLossMsg");
                return -1;
            }
            else
            {
                return driveSerialNumberValue.Value;
            }
        }

        /// <summary>
        /// Reads the parameter at paramIndex and returns the whole ReadParameterValue, because
        /// CheckSerialNumberMatchDrive builds the serial from several of its fields. Returns null
        /// with an error on failure.
        /// </summary>
        public ReadParameterValue DriveSerialNumber(int paramIndex, out string error)
        {
            error = "";

            ReadParameterValue driveSerialNumberValue;
            if (comms.ReadSingleParam(DriveComms.targetDevice.DRIVE, (byte)driveAddress, 0, paramIndex, 0, out driveSerialNumberValue, null) != DriveComms.commResult.SUCCESS)
            {
                error = Notification.GetFormattedString("UpdateCommsLossMsg");
                return null;
            }
            else
            {
                return driveSerialNumberValue;
            }
        }

        /// <summary>
        /// Returns IOSoftVer from the info message, or -1 when the read fails.
        /// </summary>
        public int CurrentDriveVersion(out string error)
        {
            error = "";

            InfoMessage IMsg;

            if (comms.ReadInfoMessage(DriveComms.targetDevice.DRIVE, (byte)driveAddress, out IMsg, null) != DriveComms.commResult.SUCCESS)
            {
                error = Notification.GetFormattedString("UpdateCommsLossMsg");
                return -1;
            }
            else
            {
                return IMsg.IOSoftVer;
            }
        }

        /// <summary>
        /// Turns the file's last line into target information. The text must start with 'I', which
        /// is dropped, and its last three characters move to the front. The new last character sets
        /// a shift of its code minus 48 plus 5 and is removed; every remaining character is raised
        /// by that shift. For example, 'Ipq7uvw' becomes 'uvwpq7', '7' gives 12, and each character
        /// of 'uvwpq' is raised by 12.
        /// </summary>
        private string DecryptUpgradeFileTargetInformation(string encryptedData)
        {
            if (encryptedData[0] != 'I') { return null; }

            encryptedData = encryptedData.Substring(1);
            string body = encryptedData.Substring(0, encryptedData.Length - 3);
            string tail = encryptedData.Substring(encryptedData.Length - 3, 3);
            encryptedData = tail + body;

            int rot = (byte)encryptedData[encryptedData.Length - 1] + 5 - 48;
            encryptedData = encryptedData.Remove(encryptedData.Length - 1, 1);

            string toReturnString = "";
            for (int i = 0; i < encryptedData.Length; i++)
            {
                toReturnString += (char)((byte)encryptedData[i] + rot);
            }
            return toReturnString;
        }

        /// <summary>
        /// Builds the drive serial as 11 digits from four parameter fields and compares it with the
        /// file's serial. For example, Value 12, Max 3456, Min 78, Boundary 3 and DisplaySymbol 21
        /// give 12, 3456, 78 and 789 (3*256+21), which is 12345678789. A field too wide for its
        /// width changes the length and fails the match.
        /// </summary>
        private bool CheckSerialNumberMatchDrive(ReadParameterValue driveSN, string fileSN)
        {

            string driveSN1 = "";
            driveSN1 = driveSN1 + driveSN.Value.ToString("D2");
            driveSN1 = driveSN1 + driveSN.Max.ToString("D4");
            driveSN1 = driveSN1 + driveSN.Min.ToString("D2");
            driveSN1 = driveSN1 + ((driveSN.Boundary * 256) + driveSN.DisplaySymbol).ToString("D3");


            if (fileSN.Length != 11 || driveSN1.Length != 11)
            {
                return false;
            }

            if (fileSN.Substring(fileSN.Length - 3, 3) == "000") // Last 3 digits will be 000
            {
                // A file serial ending in 000 matches any drive whose first eight digits agree;
                // for example, 12345678000 matches 12345678789.
                if (fileSN.Substring(0, fileSN.Length - 3) != driveSN1.Substring(0, fileSN.Length - 3)) { return false; }
            }
            else if (fileSN != driveSN1) { return false; }


            return true;
        }





        /// <summary>
        /// Compares the processor and device type in the option bootloader reply with those in the
        /// file's decoded target line, listing each mismatch. Replies shorter than 47 characters
        /// are rejected.
        /// </summary>
        private bool CheckOptionFileDataMatchDrive(string driveData, string fileData, bool autoManual, int mode, out string errors)
        {
            errors = "";

            if (driveData.Length < 47) { errors = Notification.GetFormattedString("UpdateUnknownReply"); return false; }


            // Offsets 11 and 13 hold the processor and type, and offsets 23 and 27 the version and
            // checksum, all as hex.
            int driveProcessor = ReadHexValueFromMessage(driveData, 11, 2);
            int driveType = ReadHexValueFromMessage(driveData, 13, 2);

            int driveSWVersion = ReadHexValueFromMessage(driveData, 23, 4);
            int driveSWCheckSum = ReadHexValueFromMessage(driveData, 27, 4);

            int fileProcessor = -1;
            int fileType = -1;

            System.Globalization.CultureInfo english = new System.Globalization.CultureInfo("en-US");


            string strRead2 = DecryptUpgradeFileTargetInformation(fileData);
            char[] sep2 = { '_' };
            string[] val2;

            try
            {
                // The decoded line is split on '_'. Field 1 is the processor in decimal, and the
                // first two characters of field 2 are the type in hex. Fields 6 and 7 must parse
                // as en-US decimals, and field 8 must exist. A line not starting with 'I' decodes
                // to null and, like a missing field or failed parse, ends in the catch.
                val2 = strRead2.Split(sep2);

                fileProcessor = Int32.Parse(val2[1]);

                fileType = ReadHexValueFromMessage(val2[2], 0, 2);

                int CodeVer = (int)(decimal.Parse(val2[6], english.NumberFormat) * 100);
                int CodeChk = (int)(decimal.Parse(val2[7], english.NumberFormat) * 100);

                string model = val2[8];

            }
            catch
            {
                errors = errors + Notification.GetFormattedString("OptionGetInfoFromFileFailed"); return false;
            }

            if (fileProcessor != driveProcessor)
            {
                errors = errors + Notification.GetFormattedString("OptionProcessorMatchFailed") + "\r\n";
            }

            if (fileType != driveType)
            {
                errors = errors + Notification.GetFormattedString("OptionTypeMatchFailed") + "\r\n";
            }

            return errors == "";
        }


        /// <summary>
        /// Reads numCharsToRead characters from start as an uppercase hex number; for example,
        /// '0A2F' gives 2607. Null or empty input returns -1. Characters below 'A' are taken as
        /// digits by subtracting '0'.
        /// </summary>
        protected int ReadHexValueFromMessage(string response, int start, int numCharsToRead)
        {
            if (response == null || response == "") { return -1; }
            int hexValue = 0;
            for (int index = 0; index < numCharsToRead; index++)
            {
                hexValue *= 16;
                hexValue += ((response[start + index] >= 'A') ? response[start + index] - 'A' + 10 : response[start + index] - '0');
            }
            return hexValue;
        }

        /// <summary>
        /// Maps a drive ID to a protocol name and a controller, returning 0 on success. It returns
        /// 2 when no protocol maps to the ID or the name is not P2, E2 or E3. It returns 1 when a
        /// newly built comms object reports an error.
        /// </summary>
        private int UpdateDriveFirmwareController(int driveIDCode)
        {
            string stringCode = driveSupport.GetCommsTypeBaseOnCode(driveIDCode);

            if (stringCode == null) { return 2; }

            if (commsProtocol != stringCode)
            {
                commsProtocol = stringCode;

                // Changing to a protocol other than P2 closes the current comms object and port
                // and takes fresh ones from driveSupport. ComPort is reassigned so later
                // bootloader reads use the new port.
                if (commsProtocol != DriveSupport.COMMSPROTOCOL_P2)
                {
                    comms.Close();
                    ComPort.Close();
                    comms = driveSupport.GetNewCommsObject(commsProtocol);
                    ComPort = driveSupport.serialPort;
                    if(comms.CommsError){ return 1; }
                }
            }

            // Every call that reaches here rebuilds the controller from the given ID, even when
            // the protocol is unchanged.
            if (commsProtocol == DriveSupport.COMMSPROTOCOL_P2)
            {
                this.driveFirmwareController = new DriveFirmwareP2(driveIDCode);
            }
            else if (commsProtocol == DriveSupport.COMMSPROTOCOL_E2)
            {
                this.driveFirmwareController = new DriveFirmwareE2(driveIDCode);
            }
            else if (commsProtocol == DriveSupport.COMMSPROTOCOL_E3)
            {
                this.driveFirmwareController = new DriveFirmwareE3(driveIDCode);
            }
            else { return 2; }

            return 0;
        }
    }
}
