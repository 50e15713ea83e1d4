/*
 * Decides whether a firmware upgrade file fits the connected drive for this drive family, and
 * gives a few yes/no answers keyed on a stored drive code. Each of the four check methods first
 * decrypts the file header and splits it on underscores into fields at fixed positions. It parses
 * versions with en-US number rules and scales them by 100, then compares them with identity, size,
 * voltage, power, serial and version data from the drive. That drive data comes either as an
 * InfoMessage over Modbus or as fixed hex offsets in an ASCII reply. The Modbus checks stop at the
 * first mismatch, while the ASCII checks mostly keep going and succeed only when no error text was
 * gathered. Failures are reported as message keys formatted through Notification into the errors
 * out parameter.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace DriveSupport
{
        /// <summary>
        /// Firmware rules for this drive family. The stored driveCode field drives the capability
        /// answers, while the check methods take their drive codes from the data passed in.
        /// </summary>
        class DriveFirmwareP2 : DriveFirmware
        {
                protected const int P2_SYNMESS_LENGTH = 18;

                /// <summary>
                /// Drive code given to the constructor or SetDriveCode. Only AllowFirmwareChange,
                /// UpdateFirmwareInhibit and SupportHardwareID read it; the two Modbus check
                /// methods declare a local driveCode that hides this field.
                /// </summary>
                protected int driveCode = 0;

                /// <summary>
                /// Extension this family reports for its PS firmware files.
                /// </summary>
                public override string GetPSFirmwareExtension() { return "upgss"; }
                public override int GetMaxParameterIndex() { return 80; }

                public override void SetDriveCode(int value) { driveCode = value; }

                /// <summary>
                /// Passes the code to the base constructor and also keeps it in this class's own
                /// field, which the capability methods read.
                /// </summary>
                public DriveFirmwareP2(int driveCode) : base(driveCode) { this.driveCode = driveCode; }

                public override bool AllowFirmwareChange()
                {
                        // Masking with 0xF0FF clears bits 8–11, so that nibble is ignored: 0x1A44
                        // masks to 0x1044 and is allowed, while 0x2044 stays 0x2044 and is
                        // refused. Only the three listed masked codes allow a firmware change.
                        if ((driveCode & 0xF0FF) != 0x1000 && (driveCode & 0xF0FF) != 0x1044 && (driveCode & 0xF0FF) != 0x1066) return false;
                        else return true;
                }

                /// <summary>
                /// Returns false for the exact code 0x14FF and for the four masked codes that
                /// SupportHardwareID accepts; every other code returns true. 0x14FF is compared
                /// before masking, so 0x1AFF, which masks to 0x10FF, still returns true.
                /// </summary>
                public override bool UpdateFirmwareInhibit()
                {
                        if (driveCode == 0x14FF) return false;
                        if ((driveCode & 0xF0FF) == 0x10DD) return false;
                        if ((driveCode & 0xF0FF) == 0x10BB) return false;
                        if ((driveCode & 0xF0FF) == 0x10EE) return false;
                        if ((driveCode & 0xF0FF) == 0x10CC) return false;

                        return true;
                }

                /// <summary>
                /// Strictly greater than 102: bootloader version 103 allows reserving parameters,
                /// 102 does not.
                /// </summary>
                public override bool AllowParameterReserve(int bootloaderVersion)
                {
                        if (bootloaderVersion > 102) return true;
                        return false;
                }
                /// <summary>
                /// Accepts exactly the four masked codes for which UpdateFirmwareInhibit returns
                /// false, so for those codes hardware ID support and no inhibit go together.
                /// Example: 0x13CC masks to 0x10CC and returns true.
                /// </summary>
                public override bool SupportHardwareID()
                {
                        if ((driveCode & 0xF0FF) == 0x10DD) return true;
                        if ((driveCode & 0xF0FF) == 0x10BB) return true;
                        if ((driveCode & 0xF0FF) == 0x10EE) return true;
                        if ((driveCode & 0xF0FF) == 0x10CC) return true;
                        else return false;
                }

                /// <summary>
                /// For CheckIOFileDataMatchDrive*, the info sent from the drive is different for Modbus and ASCII, so
                /// there are two functions.
                /// </summary>
                public override bool CheckIOFileDataMatchDriveModbus(bool autoManual, int mode, InfoMessage driveData, string fileData, bool allowDowngrade, bool checkVersionNumber, int maxAllowedVersion, out string errors, out int fileNewVersion, out string fileSerialNumber)
                {
                        // Each early return leaves errors holding one formatted message, because
                        // this method stops at the first mismatch.
                        errors = "";

                        int driveCode;
                        int driveType;
                        // Bits 4–7 of DriveIDAndInfo give the drive type passed to
                        // DriveAndFileTypeMatched; bits 8–11, read next, give the badge code
                        // compared with the file's method nibble.
                        driveType = driveData.DriveIDAndInfo & 0xF0;

                        int driveIOVersion = driveData.IOSoftVer;
                        driveCode = (driveData.DriveIDAndInfo & 0x0F00) >> 8;
                        // Shift binds tighter than <=, so the top nibble of DriveSizeAndInfo is
                        // compared with 3: nibbles 0–3 give frame 0 and 4–15 give frame 1.
                        // Example: a top nibble of 5 gives frame 1.
                        int driveOf = (driveData.DriveSizeAndInfo & 0xF000) >> 12 <= 3 ? 0 : 1;
                        // Masking with 0xF0F0 keeps the top nibble and bits 4–7; masked values
                        // 0x10B0 through 0x10E0 override the frame with 5. Example: 0x1AC3 masks
                        // to 0x10C0, so driveOf becomes 5 whatever the size nibble was.
                        if (((driveData.DriveIDAndInfo & 0xF0F0) >= 0x10B0) && ((driveData.DriveIDAndInfo & 0xF0F0) < 0x10F0)) driveOf = 5;

                        // Set before the try so the out parameter is assigned on every return; it
                        // stays -1 if parsing fails before field 5 is read.
                        fileNewVersion = -1;

                        int parseFileMfn = -1, parseFileMethod = -1;
                        int parseFileOf = -1, parseFileDriveType = -1, parseFileDriveCode = -1;
                        fileSerialNumber = "";

                        // Fixed en-US number rules keep the period as decimal separator whatever
                        // the machine's culture, so 1.20 parses the same everywhere.
                        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");

                        //Parse the header of the upgrade file
                        string properData = DecryptUpgradeFileTargetInformation(fileData);

                        // The whole header parse sits in one try: a missing field (index past the
                        // split array), a non-numeric field, or a null header at Split all land in
                        // the catch and give the same file-info error.
                        try
                        {
                                //Parse through each of the data values in the upgrade file
                                char[] splitter = { '_' };
                                // Header layout used here, by index: 1 drive type, 2 frame, 3 and
                                // 4 serial parts, 5 new version, 6 minimum drive firmware, 7
                                // maximum, 9 release state, 10 method, 11 drive code. Fields 0 and
                                // 8 are not read by this method.
                                string[] splitFileValues = properData.Split(splitter);

                                // Parsed as decimal and then cast, so a value such as 3.7
                                // truncates to 3 instead of failing as int.Parse would.
                                parseFileDriveType = (int)decimal.Parse(splitFileValues[1], culture.NumberFormat);
                                parseFileOf = (int)decimal.Parse(splitFileValues[2], culture.NumberFormat);
                                // A field 3 of 0 means the file is not tied to a serial; otherwise
                                // fields 3 and 4 are joined as text, so 123 and 45 give 12345.
                                // int.Parse makes a non-integer field 3 fail the whole parse.
                                if (int.Parse(splitFileValues[3]) != 0) fileSerialNumber += splitFileValues[3] + splitFileValues[4];

                                // Versions are stored as text like 1.20 and scaled to 120; the
                                // cast truncates, so 1.205 gives 120.
                                fileNewVersion = (int)(decimal.Parse(splitFileValues[5], culture.NumberFormat) * 100);

                                parseFileMfn = (int)(decimal.Parse(splitFileValues[6], culture.NumberFormat) * 100);
                                // With downgrade allowed and checking on, the maximum covers the
                                // whole major version: 1.45 floors to 1, giving 199. With checking
                                // off it is 0, which disables the maximum check below. Without
                                // downgrade the file value is used as is, 1.45 giving 145.
                                if (allowDowngrade)
                                {
                                        if (checkVersionNumber)
                                                maxAllowedVersion = (int)(Math.Floor(decimal.Parse(splitFileValues[7], culture.NumberFormat)) * 100 + 99);
                                        else
                                                maxAllowedVersion = 0;
                                }
                                else
                                        maxAllowedVersion = (int)(decimal.Parse(splitFileValues[7], culture.NumberFormat) * 100);

                                // int.Parse here means a non-integer release state fails the whole
                                // header.
                                int releaseState = int.Parse(splitFileValues[9]);
                                // Fields 10 and 11 are read as hex from offset 0 with length 2;
                                // the low nibble of the method is the file's badge code.
                                parseFileMethod = ReadHexValueFromMessage(splitFileValues[10], 0, 2);
                                parseFileDriveCode = ReadHexValueFromMessage(splitFileValues[11], 0, 2);
                        }
                        catch
                        {
                                errors += Notification.GetFormattedString("UpdateGetDriveInfoFromFileFailed");
                                return false;
                        }

                        //Check that drive and file types match
                        if (!DriveAndFileTypeMatched(driveType, parseFileDriveCode, true, autoManual, mode, parseFileOf, parseFileDriveType))
                        {
                                // Reached when DriveAndFileTypeMatched rejects the bits 4–7 drive
                                // type against the file's drive code, frame and drive type.
                                errors += Notification.GetFormattedString("UpdateDriveTypeMatchFailed");
                                return false;
                        }

                        // The drive's bits 8–11 must equal the low nibble of the file method,
                        // except in two cross cases between badge 0 and badge 0x0A on older
                        // firmware.
                        if (driveCode != (parseFileMethod & 0x0F))
                        {
                                bool isMatch = false;
                                int maxVersion;
                                // The file version ceiling for moving a badge-0 drive onto 0x0A
                                // firmware is 120 when autoManual is false and 130 when it is
                                // true.
                                if (!autoManual) maxVersion = 120;
                                else maxVersion = 130;
                                // Example: drive code 0, file method 0x3A (low nibble 0x0A), drive
                                // IO version 118 and file version 125. With autoManual true, 125
                                // <= 130 matches; with it false, 125 > 120 and the badge check
                                // fails. 1.20M * 100 is the decimal 120.00, and the int version is
                                // promoted to compare with it.
                                if (driveCode == 0 && (parseFileMethod & 0x0F) == 0x0A && driveIOVersion <= 1.20M * 100 && fileNewVersion <= maxVersion)
                                {
                                        isMatch = true;
                                }
                                // The reverse direction, an 0x0A drive taking badge-0 firmware,
                                // looks only at the file version, which must be at most 120; the
                                // drive's own version is not limited here.
                                if (driveCode == 0x0A && (parseFileMethod & 0x0F) == 0 && fileNewVersion <= 1.20M * 100)
                                {
                                        isMatch = true;
                                }

                                if (!isMatch)
                                {
                                        errors += Notification.GetFormattedString("UpdateDriveBadgeMatchFailed");
                                        return false;
                                }
                        }

                        //Check that frame size matches
                        if (driveOf != parseFileOf)
                        {
                                // Frame codes must be equal; with the mapping above, the drive
                                // side can only be 0, 1 or 5.
                                errors += Notification.GetFormattedString("UpdateDriveSizeMatchFailed");
                                return false;
                        }

                        //Check drive IO firmware is above the minimum that is needed for the IO file
                        if (driveIOVersion < parseFileMfn && parseFileMfn != 0)
                        {
                                // A minimum of 0 in the file disables this check. Example: minimum
                                // 110 with drive 105 fails, and the message shows 1.10 and 1.05
                                // after dividing by 100 as decimals.
                                errors += Notification.GetFormattedString("UpdateDriveMinimumFirmwareMatchFailed", (decimal)parseFileMfn / 100, (decimal)driveIOVersion / 100) + "\r\n";
                                return false;
                        }

                        // A maximum of 0, which comes from allowing downgrade without version
                        // checking, disables this check. With the 199 ceiling from the example
                        // above, a drive at 201 fails.
                        if (driveIOVersion > maxAllowedVersion && maxAllowedVersion != 0)
                        {
                                errors += Notification.GetFormattedString("UpdateDriveMaximumFirmwareMatchFailed", (decimal)maxAllowedVersion / 100, (decimal)driveIOVersion / 100) + "\r\n";
                                return false;
                        }
                        // Reached only when type, badge, frame and both version limits pass.
                        return true;
                }


                /// <summary>
                /// Checks a motor firmware file against an InfoMessage and the drive's hardware ID,
                /// and stops at the first mismatch.
                /// </summary>
                public override bool CheckMotorFileDataMatchDriveModbus(bool autoManual, int mode, InfoMessage driveData, int hwID, string fileData, bool allowDowngrade, bool checkVerNumber, out string errors, out decimal fileCurrentVersion, out string[] splitFileValues, out string fileSN)
                {
                        errors = "";
                        fileCurrentVersion = -1;
                        fileSN = "";
                        //Parse the header of the upgrade file
                        string properData = DecryptUpgradeFileTargetInformation(fileData);

                        //Parse through each of the data values in the upgrade file
                        char[] splitter = { '_' };
                        // A null header gives a null array; indexing it at field 7 then throws
                        // inside the try and ends in the read-failed error. The array is assigned
                        // before the try, so the caller receives it even when later checks fail.
                        splitFileValues = (properData != null) ? properData.Split(splitter) : null;


                        // A field 7 of 0 marks a C2 file. C2 files skip the frame, voltage, power
                        // and phase checks and use the badge and drive-type tables at the end of
                        // the class instead.
                        bool isC2 = false;
                        // The try covers parsing and every comparison, so any exception, from a
                        // short field to a missing index, returns false with the read-failed
                        // message.
                        try
                        {

                                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");

                                int parseFileOf = 0, parseFileHP = 0,
                                        parseFileVAC = 0, parseFilePH = 0;
                                int parseFileDriveType = 0, parseFileHorsePowerRating = 0;
                                string parseFileHorsePower;

                                // Motor header by index: 1 frame after its first character, 2
                                // voltage (first three characters) and phase (character 5), 6
                                // horsepower, 7 drive type or power, 8 and 9 serial parts, 10
                                // current version, 11 minimum drive firmware, 12 maximum, 13
                                // badge, 14 release state, 15 software ID, 16 hardware ID.
                                parseFileDriveType = int.Parse(splitFileValues[7]);
                                if (parseFileDriveType == 0) isC2 = true;

                                if (!isC2)
                                {
                                        // Skips the field's first character; the rest must be an
                                        // integer or the parse fails.
                                        parseFileOf = int.Parse(splitFileValues[1].Substring(1));
                                        parseFileHP = int.Parse(splitFileValues[2].Substring(0, 3));
                                        // The three-digit voltage maps to the drive's voltage
                                        // code: 230 gives 2, both 400 and 460 give 4, and both 575
                                        // and 600 give 6. Any other value leaves 0, which only a
                                        // drive reporting voltage code 0 would match.
                                        switch (parseFileHP)
                                        {
                                                case 110: parseFileVAC = 1; break;
                                                case 230: parseFileVAC = 2; break;
                                                case 400: parseFileVAC = 4; break;
                                                case 460: parseFileVAC = 4; break;
                                                case 525: parseFileVAC = 5; break;
                                                case 575: parseFileVAC = 6; break;
                                                case 600: parseFileVAC = 6; break;
                                        }
                                        // The character at index 5 of field 2 is the phase digit,
                                        // so field 2 must be at least six characters long.
                                        parseFilePH = int.Parse(splitFileValues[2].Substring(5, 1));
                                        // Drops the last two characters and scales by 100 with
                                        // rounding. A field of 7.5 plus two trailing characters
                                        // gives 750, which is compared with PowerRating when the
                                        // drive reports horsepower units.
                                        parseFileHorsePower = splitFileValues[6].Substring(0, splitFileValues[6].Length - 2);
                                        parseFileHorsePowerRating = Convert.ToInt32(decimal.Parse(parseFileHorsePower, culture.NumberFormat) * 100);
                                }

                                //Get downloadable firmware information
                                string parseFileBadge = splitFileValues[13];
                                // Current version and minimum stay decimals scaled by 100 with no
                                // truncation, so 1.205 stays 120.5.
                                fileCurrentVersion = (decimal.Parse(splitFileValues[10], culture.NumberFormat) * 100);
                                decimal parseFileDrivePN = (decimal.Parse(splitFileValues[11], culture.NumberFormat) * 100);

                                //Calculate min to max firmware allowed
                                decimal parseMaxVersion;
                                // Same maximum rule as the IO check: downgrade with checking gives
                                // major * 100 + 99, downgrade without checking gives 0 (no limit),
                                // and otherwise the exact value is scaled.
                                if (allowDowngrade)
                                {
                                        if (checkVerNumber) parseMaxVersion = (Math.Floor(decimal.Parse(splitFileValues[12], culture.NumberFormat)) * 100) + 99;
                                        else parseMaxVersion = 0;
                                }
                                else parseMaxVersion = (decimal.Parse(splitFileValues[12], culture.NumberFormat) * 100);

                                int parseFileReleaseState = int.Parse(splitFileValues[14]);
                                int parseSoftwareId = ReadHexValueFromMessage(splitFileValues[15], 0, 2);

                                int parseFileHardwareId = ReadHexValueFromMessage(splitFileValues[16], 0, 2);

                                // A nonzero field 8 ties the file to a serial, returned as fields
                                // 8 and 9 joined as text; this method does not compare it with the
                                // drive.
                                if (int.Parse(splitFileValues[8]) != 0)
                                {
                                        fileSN += splitFileValues[8] + splitFileValues[9];
                                }

                                // Bit 0x40 of DriveSizeAndInfo set means single-phase input; clear
                                // means three-phase.
                                int driveInputPhase = (driveData.DriveSizeAndInfo & 0x0040) == 0x0040 ? 1 : 3;

                                //Parse drive parameters (Voltage, Power, Badge, OF, Power Version)
                                int driveInputVoltageCode = (driveData.DriveSizeAndInfo & 0x0F00) >> 8;
                                int drivePower = driveData.PowerRating;
                                // The low nibble of DriveIDAndInfo is the drive's method code. It
                                // is compared with the C2 drive-type table, or passed to
                                // DriveAndFileTypeMatched for other files.
                                int driveExpectedMethodCode = driveData.DriveIDAndInfo & 0x000F;
                                int drivePowerVersion = driveData.PowerSoftVer;
                                // Unlike the IO check, the full top nibble is used as the frame
                                // and is not collapsed to 0, 1 or 5.
                                int driveOf = (driveData.DriveSizeAndInfo & 0xF000) >> 12;
                                int driveCode = (driveData.DriveIDAndInfo & 0x0F00) >> 8;
                                int drivePowerUnit = driveData.PowerUnit;


                                if (isC2)
                                {
                                        // A drive hardware ID above the file's fails, and 0xFFFF
                                        // skips the check. Example: hwID 3 with file ID 2 fails,
                                        // while hwID 2 passes.
                                        if (hwID > parseFileHardwareId && hwID != 0xFFFF)
                                        {
                                                errors = Notification.GetFormattedString("UpdateDriveHWIDMatchFailed");
                                                return false;
                                        }

                                        int badgeID = GetC2BadgeID(parseFileBadge);
                                        // The badge name must map to the drive's bits 8–11. Those
                                        // bits are 0–15, so the -1 for an unknown name can never
                                        // match anyway; the extra test only makes that explicit.
                                        if (badgeID != driveCode || badgeID == -1)
                                        {   //Badge type or version doesn't match
                                                errors += Notification.GetFormattedString("UpdateDriveBadgeMatchFailed");
                                                return false;
                                        }

                                        int c2drivetype = GetC2DriveType(parseSoftwareId);
                                        // Software ID 0x22 maps to 0x0D, so the drive's low nibble
                                        // must be 0x0D; an unmapped ID gives -1 and fails.
                                        if (c2drivetype != driveExpectedMethodCode || c2drivetype == -1)
                                        {
                                                errors += Notification.GetFormattedString("UpdateDriveTypeMatchFailed") + "\r\n";
                                                return false;
                                        }
                                }
                                else
                                {
                                        // The non-C2 path passes the method nibble and the file
                                        // hardware ID, with the frame and type arguments set to
                                        // -1.
                                        if (!DriveAndFileTypeMatched(driveExpectedMethodCode, parseFileHardwareId, false, autoManual, mode, -1, -1))
                                        {
                                                errors += Notification.GetFormattedString("UpdateDriveTypeMatchFailed") + "\r\n";
                                                return false;
                                        }

                                        // Same badge cross cases as the IO check, but using the
                                        // file software ID nibble and the power firmware version.
                                        if ((parseSoftwareId & 0x0F) != driveCode)
                                        {
                                                bool isMatch = false;
                                                int maxVersion;
                                                if (!autoManual) maxVersion = 120;
                                                else maxVersion = 130;

                                                if (driveCode == 0 && (parseSoftwareId & 0x0F) == 0x0A && drivePowerVersion <= 1.20M * 100 && fileCurrentVersion <= maxVersion)
                                                {
                                                        isMatch = true;
                                                }
                                                if (driveCode == 0x0A && (parseSoftwareId & 0x0F) == 0 && fileCurrentVersion <= 1.20M * 100)
                                                {
                                                        isMatch = true;
                                                }

                                                if (!isMatch)
                                                {   //Badge type or version doesn't match
                                                        errors = errors + Notification.GetFormattedString("UpdateDriveBadgeMatchFailed");
                                                        return false;
                                                }
                                        }

                                        //Check that frame size matches
                                        if (driveOf != parseFileOf)
                                        {
                                                // The frame message shows both values, file value
                                                // first.
                                                errors += Notification.GetFormattedString("UpdateDSPFirmwareDriveSizeMatchFailed", parseFileOf, driveOf) + "\r\n";
                                                return false;
                                        }


                                        //Check that voltage matches
                                        if (driveInputVoltageCode != (int)parseFileVAC)
                                        {
                                                errors = errors + Notification.GetFormattedString("UpdateDriveVoltageMatchFailed");
                                                return false;
                                        }

                                        // With power unit 0 the rating must equal field 7 exactly,
                                        // and with unit 1 the horsepower check below applies
                                        // instead. Any other unit skips both.
                                        if (drivePower != parseFileDriveType && drivePowerUnit == 0)
                                        {
                                                errors += Notification.GetFormattedString("UpdateDrivePowerMatchFailed", (decimal)parseFileDriveType / 100, (decimal)drivePower / 100) + "\r\n";
                                                return false;
                                        }

                                        //Check that horsepower matches
                                        if (drivePower != parseFileHorsePowerRating && drivePowerUnit == 1)
                                        { //Doesn't match horse power
                                                errors += Notification.GetFormattedString("UpdateDriveHorsePowerMatchFailed", (decimal)parseFileDriveType / 100, (decimal)drivePower / 100) + "\r\n";
                                                return false;
                                        }
                                        // The phase digit from field 2 must equal the 1 or 3
                                        // derived from bit 0x40.
                                        if (driveInputPhase != parseFilePH)
                                        {
                                                errors = errors + Notification.GetFormattedString("UpdateDriveInputPhaseMatchFailed", parseFilePH, driveInputPhase) + "\r\n";
                                                return false;
                                        }
                                }

                                //Check drive firmware is above the minimum that is needed for the file
                                if (drivePowerVersion < parseFileDrivePN)
                                {
                                        // C2 and other files both reach the version limits. Unlike
                                        // the IO check, there is no separate zero test on the
                                        // minimum here.
                                        errors = errors + Notification.GetFormattedString("UpdateDriveMinimumFirmwareMatchFailed", parseFileDrivePN / 100, (decimal)drivePowerVersion / 100) + "\r\n";
                                        return false;
                                }

                                // A zero maximum disables the upper limit, as in the IO check.
                                if ((decimal)drivePowerVersion > parseMaxVersion && parseMaxVersion != 0)
                                {
                                        errors = errors + Notification.GetFormattedString("UpdateDriveMaximumFirmwareMatchFailed", parseMaxVersion / 100, (decimal)drivePowerVersion / 100) + "\r\n";
                                        return false;
                                }
                        }
                        catch
                        {
                                // The read-failed message goes on a new line after any text
                                // already gathered.
                                errors = errors + "\r\n" + Notification.GetFormattedString("UpdateReadDriveInfoFailed");
                                return false;
                        }
                        return true;
                }

                /// <summary>
                /// Reads drive identity from fixed hex offsets in an ASCII reply. After a
                /// successful header parse it keeps checking past a mismatch and gathers every
                /// error, returning true only when errors stays empty.
                /// </summary>
                public override bool CheckIOFileDataMatchDrive(string driveData, string fileData, bool allowDowngrade,
                        bool checkVerNumber, bool autoManual, int mode, out string errors, out int fileNewVersion)
                {
                        errors = "";
                        // The last field read, the production date, spans offsets 43–46, so 47
                        // characters is the shortest reply that holds every field.
                        if (driveData.Length < 47)
                        {
                                errors = Notification.GetFormattedString("UpdateUnknownReply");
                                fileNewVersion = -1;
                                return false;
                        }
                        // Offsets and widths: processor at 11 (2), method at 13 (2), version at 15
                        // (4), sales model at 23 (4), then serial parts and production date from
                        // 31 onward, 4 each.
                        int driveProcessorCode = ReadHexValueFromMessage(driveData, 11, 2);
                        int driveMethodCode = ReadHexValueFromMessage(driveData, 13, 2);
                        int driveVersionNumber = ReadHexValueFromMessage(driveData, 15, 4);
                        int driveSalesModel = ReadHexValueFromMessage(driveData, 23, 4);

                        int driveVerifyFileSize = ReadHexValueFromMessage(driveData, 27, 4);
                        int driveSerialAboveMillion = ReadHexValueFromMessage(driveData, 31, 4);
                        int driveSerialBelow = ReadHexValueFromMessage(driveData, 35, 4);
                        int driveSerialBelowMillion = ReadHexValueFromMessage(driveData, 39, 4);

                        // The serial is rebuilt from three decoded parts: above-million 2, below
                        // 34 and below-million 56 give 56 + 3400 + 2000000 = 2003456.
                        int driveSerialNum = driveSerialBelowMillion + driveSerialBelow * 100 + driveSerialAboveMillion * 1000000;

                        int driveProductionDate = ReadHexValueFromMessage(driveData, 43, 4);

                        int parseFileMfn = -1, parseFileMethod = -1;
                        int parseFileProcessorCode = -1, parseFileDriveCode = -1;
                        int parseFileSerialBelowMillion = -1, parseFileSerialExtension = -1;
                        fileNewVersion = -1;
                        int parseMaxVersion = -1, parseFileDriveType = -1;
                        string parseFileMfnManufacturer = "";

                        // Cleared when the badge and manufacturer check fails, so the later method
                        // check does not add a second badge error.
                        bool badgeTypeMatch = true;

                        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");

                        //Parse the header of the upgrade file
                        string properData = DecryptUpgradeFileTargetInformation(fileData);

                        try
                        {
                                //Parse through each of the data values in the upgrade file
                                char[] splitter = { '_' };
                                // Header by index: 1 processor code, 2 drive type, 3 serial, 4
                                // serial extension, 5 new version, 6 minimum, 7 maximum, 8
                                // manufacturer text, 9 release state, 10 method (hex), 11 drive
                                // code (hex).
                                string[] splitFileValues = properData.Split(splitter);

                                // Unlike the Modbus IO check, these fields use int.Parse, so a
                                // decimal point in them fails the parse.
                                parseFileProcessorCode = int.Parse(splitFileValues[1]);
                                parseFileDriveType = int.Parse(splitFileValues[2]);
                                parseFileSerialBelowMillion = int.Parse(splitFileValues[3]); ;
                                parseFileSerialExtension = int.Parse(splitFileValues[4]);

                                //We read the file as type and get back "1.20" or "1.67", but want 120, 167
                                fileNewVersion = (int)(decimal.Parse(splitFileValues[5], culture.NumberFormat) * 100);
                                parseFileMfn = (int)(decimal.Parse(splitFileValues[6], culture.NumberFormat) * 100);
                                if (allowDowngrade)
                                {
                                        if (checkVerNumber)
                                                parseMaxVersion = (int)(Math.Floor(decimal.Parse(splitFileValues[7], culture.NumberFormat)) * 100 + 99);
                                        else
                                                parseMaxVersion = 0;
                                }
                                else
                                        parseMaxVersion = (int)(decimal.Parse(splitFileValues[7], culture.NumberFormat) * 100);

                                // The manufacturer is kept as text and compared with FIRMWARE_MANF
                                // rather than parsed.
                                parseFileMfnManufacturer = splitFileValues[8]; ;
                                int parseFileReleaseState = int.Parse(splitFileValues[9]);
                                parseFileMethod = ReadHexValueFromMessage(splitFileValues[10], 0, 2);
                                parseFileDriveCode = ReadHexValueFromMessage(splitFileValues[11], 0, 2);
                        }
                        catch
                        {
                                // A parse failure returns at once, since there are no file values
                                // to compare.
                                errors = errors + Notification.GetFormattedString("UpdateGetDriveInfoFromFileFailed");
                                return false;
                        }

                        // The drive badge is bits 8–11 of the version word, compared with
                        // FIRMWARE_BADGE, and the file manufacturer must also equal FIRMWARE_MANF.
                        // Either difference is tolerated only in the two cross cases below.
                        if ((driveVersionNumber & 0x0F00) != DriveSupport.FIRMWARE_BADGE || DriveSupport.FIRMWARE_MANF != parseFileMfnManufacturer)
                        {
                                bool isMatch = false;
                                // Here the ceiling is 130 whatever autoManual is, unlike in the
                                // Modbus checks.
                                int maxVersion = 130;
                                // The first case needs FIRMWARE_BADGE to be 0x0A00, a badge-0
                                // drive at sales model 120 or less, and a file version of at most
                                // 130. The second needs an 0x0A00 drive, one fixed manufacturer
                                // string and a file version of at most 120.
                                if ((driveVersionNumber & 0x0F00) == 0 && DriveSupport.FIRMWARE_BADGE == 0x0A00 && driveSalesModel <= 120 && fileNewVersion <= maxVersion)
                                {
                                        isMatch = true;
                                }
                                else if ((driveVersionNumber & 0x0F00) == 0x0A00 && parseFileMfnManufacturer == "IDL" && fileNewVersion <= 120)
                                {
                                        isMatch = true;
                                }

                                if (!isMatch)
                                {
                                        errors += Notification.GetFormattedString("UpdateDriveBadgeMatchFailed") + "\r\n";
                                        badgeTypeMatch = false;
                                }
                        }

                        //Check that processor code matches
                        if (driveProcessorCode != parseFileProcessorCode)
                        {
                                // Processor and method mismatches only add text, and checking
                                // continues.
                                errors += Notification.GetFormattedString("UpdateDriveProcessorMatchFailed") + "\r\n";
                        }
                        if (driveMethodCode != parseFileDriveType)
                        {
                                errors += Notification.GetFormattedString("UpdateDriveBadgeMatchFailed") + "\r\n";
                        }

                        // A file serial of 0 means no serial lock. Otherwise it must equal the
                        // rebuilt drive serial, and a nonzero extension must also equal the
                        // production date. The extension is checked only when the serial matches,
                        // so a wrong serial gives one error, not two.
                        if (parseFileSerialBelowMillion != 0)
                        {
                                if (parseFileSerialBelowMillion != driveSerialNum)
                                {
                                        errors += Notification.GetFormattedString("UpdateFileSerialNumMatchFailed") + "\r\n";
                                        //Serial number doesn't match and the file contains a serial number
                                }
                                else
                                {   //Serial and First half match, need to check second half
                                        if (parseFileSerialExtension != 0 && parseFileSerialExtension != driveProductionDate)
                                        {
                                                errors += Notification.GetFormattedString("UpdateFileSerialNumMatchFailed") + "\r\n";
                                        }
                                }

                        }

                        // The sales model word serves as the drive firmware version for both
                        // limits; a zero minimum or maximum disables that limit.
                        if (driveSalesModel < parseFileMfn && parseFileMfn != 0)
                        {
                                errors += Notification.GetFormattedString("UpdateDriveMinimumFirmwareMatchFailed", (decimal)parseFileMfn / 100, (decimal)driveSalesModel / 100) + "\r\n";
                        }

                        if (driveSalesModel > parseMaxVersion && parseMaxVersion != 0) //Model and Firmware aren't compatible
                                errors += Notification.GetFormattedString("UpdateDriveMaximumFirmwareMatchFailed", (decimal)parseMaxVersion / 100, (decimal)driveSalesModel / 100) + "\r\n";

                        // Integer division by 256 takes the top byte of the version word, so
                        // 0x0A12 gives 0x0A, which is compared with the whole file method byte.
                        if ((driveVersionNumber / 256) != parseFileMethod)
                        {
                                // Skipped when the badge error was already recorded above.
                                if (badgeTypeMatch == true)
                                {
                                        bool isMatch = false;
                                        int maxVersion = 130;

                                        // The same two cross cases, now keyed on the low nibble of
                                        // the file method.
                                        if ((driveVersionNumber & 0x0F00) == 0 && (parseFileMethod & 0x0F) == 0x0A && driveSalesModel <= 1.20M * 100 && fileNewVersion <= maxVersion)
                                        {
                                                isMatch = true;
                                        }
                                        if ((driveVersionNumber & 0x0F00) == 0x0A00 && (parseFileMethod & 0x0F) == 0 && fileNewVersion <= 1.20M * 100)
                                        {
                                                isMatch = true;
                                        }

                                        if (!isMatch)
                                        {
                                                errors += Notification.GetFormattedString("UpdateDriveBadgeMatchFailed") + "\r\n";
                                        }
                                }
                        }
                        // Receives the full version word plus the file's drive code, drive type
                        // and processor code.
                        if (!DriveAndFileTypeMatched(driveVersionNumber, parseFileDriveCode, true, autoManual, mode, parseFileDriveType, parseFileProcessorCode))
                        {
                                errors += Notification.GetFormattedString("UpdateDriveTypeMatchFailed");
                        }
                        // Any message added above makes the result false.
                        return errors == "";
                }


                /// <summary>
                /// Parses the motor header and fixed reply offsets and collects mismatches,
                /// returning true only when no message was added. C2 hardware, badge and type
                /// failures return at once.
                /// </summary>
                public override bool CheckMotorFileDataMatchDrive(string driveData, string fileData, bool allowDowngrade,
                        bool checkVerNumber, bool autoManual, int mode, out string errors, out decimal fileCurrentVersion)
                {
                        errors = "";
                        fileCurrentVersion = -1;
                        // The production date ends at offset 47, so 48 characters hold every field
                        // the non-C2 path reads.
                        if (driveData.Length < 48)
                        {
                                errors = Notification.GetFormattedString("UpdateUnknownReply");
                                fileCurrentVersion = -1;
                                return false;
                        }

                        //Parse the header of the upgrade file
                        string properData = DecryptUpgradeFileTargetInformation(fileData);

                        //Parse through each of the data values in the upgrade file
                        char[] splitter = { '_' };
                        string[] splitFileValues = (properData != null) ? properData.Split(splitter) : null;


                        string parseFileBadge = "";

                        bool badgeTypeMatch = true;
                        // Starts true and is cleared when field 7 is nonzero, the same rule as in
                        // the Modbus motor check.
                        bool isC2 = true;
                        int parseFileOf = 0, parseFileHP = 0, parseFileVAC = 0, parseFilePH = 0;

                        try
                        {


                                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");

                                int parseFileDriveType = int.Parse(splitFileValues[7]);
                                parseFileBadge = splitFileValues[13];

                                if (parseFileDriveType != 0) isC2 = false;

                                // Fields 15 and 16 are kept here as method and software ID; the C2
                                // hardware check below compares against field 16.
                                int parseFileMethod = ReadHexValueFromMessage(splitFileValues[15], 0, 2);
                                int parseSoftwareId = ReadHexValueFromMessage(splitFileValues[16], 0, 2);

                                fileCurrentVersion = (decimal.Parse(splitFileValues[10], culture.NumberFormat) * 100);
                                // Field 11 is the minimum drive firmware, scaled by 100.
                                decimal parseFileDcSsw = (decimal.Parse(splitFileValues[11], culture.NumberFormat) * 100);

                                decimal parseFileMaxAllowed;
                                if (allowDowngrade)
                                {
                                        if (checkVerNumber) parseFileMaxAllowed = (Math.Floor(decimal.Parse(splitFileValues[12], culture.NumberFormat)) * 100) + 99;
                                        else parseFileMaxAllowed = 0;
                                }
                                else
                                        parseFileMaxAllowed = (decimal.Parse(splitFileValues[12], culture.NumberFormat) * 100);

                                if (!isC2)
                                {
                                        parseFileOf = int.Parse(splitFileValues[1].Substring(1));
                                        parseFileHP = int.Parse(splitFileValues[2].Substring(0, 3));
                                        switch (parseFileHP)
                                        {
                                                case 110: parseFileVAC = 1; break;
                                                case 230: parseFileVAC = 2; break;
                                                case 400: parseFileVAC = 4; break;
                                                case 460: parseFileVAC = 4; break;
                                                case 525: parseFileVAC = 5; break;
                                                case 575: parseFileVAC = 6; break;
                                                case 600: parseFileVAC = 6; break;
                                        }
                                        parseFilePH = int.Parse(splitFileValues[2].Substring(5, 1));
                                }

                                // Serial lock fields 8 and 9, and field 14, use int.Parse, so
                                // non-integer text there fails the parse.
                                int parseFileLockCode = int.Parse(splitFileValues[8]);
                                int parseFileLockCode2 = int.Parse(splitFileValues[9]);
                                int parseFileSoftwareStart = int.Parse(splitFileValues[14]);

                                //Start Parsing out drive status 
                                int driveRcs = ReadHexValueFromMessage(driveData, 12, 1);
                                // Single-character reads: frame at 12, voltage code at 13, and bit
                                // 0x04 of the character at 14 for single-phase.
                                int drivePH = ((ReadHexValueFromMessage(driveData, 14, 1) & 0x04) == 0x04) ? 1 : 3;
                                int driveVoltage = ReadHexValueFromMessage(driveData, 13, 1);
                                // Four-character words: the one at 16 holds badge and type, 20
                                // holds power, and 24 holds the drive firmware version used for
                                // both limits.
                                int driveDcSsw = ReadHexValueFromMessage(driveData, 16, 4);
                                int drivePower = ReadHexValueFromMessage(driveData, 20, 4);
                                int drivePn = ReadHexValueFromMessage(driveData, 24, 4);
                                int driveSerialMillions = ReadHexValueFromMessage(driveData, 32, 4);
                                int driveSerialBelow = ReadHexValueFromMessage(driveData, 36, 4);
                                int driveSerialThousand = ReadHexValueFromMessage(driveData, 40, 4);
                                // Rebuilds the serial the same way as the ASCII IO check: millions
                                // * 1000000 + middle * 100 + low part.
                                int driveSn = driveSerialThousand + driveSerialBelow * 100 + driveSerialMillions * 1000000;
                                int driveProductionDate = ReadHexValueFromMessage(driveData, 44, 4);


                                // The serial lock applies to C2 and other files alike: 0 means
                                // unlocked; otherwise both the serial and a nonzero second code
                                // must match.
                                if (parseFileLockCode != 0)
                                {
                                        if (parseFileLockCode != driveSn)
                                        {
                                                errors += Notification.GetFormattedString("UpdateFileSerialNumMatchFailed") + "\r\n";
                                        }
                                        else
                                        {   //Serial and First half match, need to check second half
                                                if (parseFileLockCode2 != 0 && parseFileLockCode2 != driveProductionDate)
                                                {
                                                        errors += Notification.GetFormattedString("UpdateFileSerialNumMatchFailed") + "\r\n";
                                                }
                                        }
                                }

                                if (isC2)
                                {
                                        // Reads the drive hardware ID at offset 60. 0xFFFF skips
                                        // the limit, and a drive ID above the file's fails at
                                        // once.
                                        int driveHardwareId = ReadHexValueFromMessage(driveData, 60, 4);
                                        if (driveHardwareId > parseSoftwareId && driveHardwareId != 0xFFFF)
                                        {
                                                errors = Notification.GetFormattedString("UpdateDriveHWIDMatchFailed");
                                                return false;
                                        }

                                        //Start Comparing Drive Status vs File Status
                                        string badge = splitFileValues[13];
                                        int badgeID = GetC2BadgeID(badge);
                                        // For C2, the badge is the low nibble of the word at 16
                                        // and the type is its high byte. Example: 0x2304 needs the
                                        // badge to map to 4 and a file method of 0x23.
                                        if (badgeID != (driveDcSsw & 0x0F) || badgeID == -1)
                                        {   //Badge type or version doesn't match
                                                errors += Notification.GetFormattedString("UpdateDriveBadgeMatchFailed");
                                                return false;
                                        }

                                        if (parseFileMethod != driveDcSsw >> 8)
                                        {
                                                errors += Notification.GetFormattedString("UpdateDriveTypeMatchFailed") + "\r\n";
                                                return false;
                                        }
                                }
                                else
                                {
                                        // The non-C2 badge test uses bits 8–11 of the same word
                                        // and compares badge field 13 with FIRMWARE_MANF. The
                                        // cross cases mirror the ASCII IO check, with the firmware
                                        // word at 24 as the drive version.
                                        if ((driveDcSsw & 0x0F00) != DriveSupport.FIRMWARE_BADGE || DriveSupport.FIRMWARE_MANF != parseFileBadge)
                                        {
                                                bool isMatch = false;
                                                int maxVersion = 130;
                                                if ((driveDcSsw & 0x0F00) == 0 && DriveSupport.FIRMWARE_BADGE == 0x0A00 && drivePn <= 1.20M * 100 && fileCurrentVersion <= maxVersion)
                                                {
                                                        isMatch = true;
                                                }
                                                else if ((driveDcSsw & 0x0F00) == 0x0A00 && parseFileBadge == "IDL" && fileCurrentVersion <= 1.20M * 100)
                                                {
                                                        isMatch = true;
                                                }

                                                if (!isMatch)
                                                {
                                                        errors += Notification.GetFormattedString("UpdateDriveBadgeMatchFailed") + "\r\n";
                                                        badgeTypeMatch = false;
                                                }
                                        }
                                        // Frame, voltage code, power and phase each add their own
                                        // message, and checking continues.
                                        if (driveRcs != parseFileOf)
                                        {
                                                errors += Notification.GetFormattedString("UpdateDSPFirmwareDriveSizeMatchFailed", parseFileOf, driveRcs) + "\r\n";
                                        }
                                        if (driveVoltage != parseFileVAC)
                                        {
                                                errors = errors + Notification.GetFormattedString("UpdateDriveVoltageMatchFailed");
                                        }
                                        // Power is compared with field 7, the same field that
                                        // marks C2 when it is 0; this method has no horsepower
                                        // branch.
                                        if (drivePower != parseFileDriveType)
                                        {
                                                errors = errors + Notification.GetFormattedString("UpdateDrivePowerMatchFailed", (decimal)parseFileDriveType / 100, (decimal)drivePower / 100) + "\r\n";
                                        }
                                        if (drivePH != parseFilePH)
                                        {
                                                errors = errors + Notification.GetFormattedString("UpdateDriveInputPhaseMatchFailed", parseFilePH, drivePH) + "\r\n";
                                        }
                                        // The method check is skipped when either side has 0xF in
                                        // its top nibble: driveDcSsw / 4096 is the word's top
                                        // nibble and parseFileMethod / 16 is the byte's. Example:
                                        // 0xF30A gives 0xF, so no comparison is made.
                                        if (driveDcSsw / 256 != parseFileMethod && driveDcSsw / 4096 != 0xF && parseFileMethod / 16 != 0xF)
                                        {
                                                if (badgeTypeMatch == true)
                                                {
                                                        bool isMatch = false;
                                                        int maxVersion = 130;

                                                        if ((driveDcSsw & 0x0F00) == 0 && (parseFileMethod & 0x0F) == 0x0A && drivePn <= 1.20M * 100 && fileCurrentVersion <= maxVersion)
                                                        {
                                                                isMatch = true;
                                                        }
                                                        if ((driveDcSsw & 0x0F00) == 0x0A00 && (parseFileMethod & 0x0F) == 0 && fileCurrentVersion <= 1.20M * 100)
                                                        {
                                                                isMatch = true;
                                                        }

                                                        if (!isMatch)
                                                                errors += Notification.GetFormattedString("UpdateDriveBadgeMatchFailed") + "\r\n";
                                                }
                                        }
                                        // Receives the full word at 16 and file field 16, with
                                        // frame and type arguments of -1.
                                        if (!DriveAndFileTypeMatched(driveDcSsw, parseSoftwareId, false, autoManual, mode, -1, -1))
                                        {
                                                errors += Notification.GetFormattedString("UpdateDriveTypeMatchFailed");
                                        }
                                }
                                // The version limits apply to both C2 and other files that got
                                // this far.
                                if (drivePn < parseFileDcSsw)
                                {
                                        errors = errors + Notification.GetFormattedString("UpdateDriveMinimumFirmwareMatchFailed", parseFileDcSsw / 100, (decimal)drivePn / 100) + "\r\n";
                                }

                                if ((decimal)drivePn > parseFileMaxAllowed && parseFileMaxAllowed != 0)
                                {
                                        errors = errors + Notification.GetFormattedString("UpdateDriveMaximumFirmwareMatchFailed", (decimal)parseFileMaxAllowed / 100, (decimal)drivePn / 100) + "\r\n";
                                }

                        }
                        catch
                        {
                                // A parse or read failure appends its message after any mismatches
                                // already found, so the result is false.
                                errors = errors + "\r\n" + Notification.GetFormattedString("UpdateParseDataFailed");
                        }

                        return errors == "";
                }

                /// <summary>
                /// Never reports this warning for this family: isVSS is set false and false is
                /// returned for any input.
                /// </summary>
                public override bool ShowVSSWarning(InfoMessage drive, string driveInfo, int fileVersion, out bool isVSS)
                {
                        isVSS = false;
                        return false;
                }

                /// <summary>
                /// Maps six three-letter badge strings to the even codes 0 to 10. The match is
                /// case-sensitive, and any other string, including null, gives -1.
                /// </summary>
                private int GetC2BadgeID(string badge)
                {
                        int dType = -1;
                        switch (badge)
                        {
                                case "IDL":
                                        dType = 0;
                                        break;
                                case "SEW":
                                        dType = 2;
                                        break;
                                case "XYL":
                                        dType = 4;
                                        break;
                                case "EAT":
                                        dType = 6;
                                        break;
                                case "ABB":
                                        dType = 8;
                                        break;
                                case "BEI":
                                        dType = 10;
                                        break;
                        }
                        return dType;
                }

                /// <summary>
                /// Maps four software IDs to drive-type nibbles in descending order: 0x20 to 0x0E,
                /// 0x22 to 0x0D, 0x23 to 0x0C and 0x24 to 0x0B. 0x21 and every other value give -1,
                /// which no masked nibble can equal.
                /// </summary>
                private int GetC2DriveType(int type)
                {
                        int dType = -1;
                        switch (type)
                        {
                                case 0x20:
                                        dType = 0x0E;
                                        break;
                                case 0x22:
                                        dType = 0x0D;
                                        break;
                                case 0x23:
                                        dType = 0x0C;
                                        break;
                                case 0x24:
                                        dType = 0x0B;
                                        break;
                        }
                        return dType;
                }

        }
}
