/*
 * Checks whether a firmware upgrade file fits a connected drive. The abstract base supplies shared
 * helpers: fixed-width hex and decimal field readers, a character-shift decoder that turns a
 * file's target header into underscore-separated fields, and a table of allowed drive/file type
 * pairings. DriveFirmwareE2 decodes that header and compares its fields (type, size, voltage,
 * power, serial, version range) with drive data from either an InfoMessage or a hex reply string.
 * It collects localized messages from Notification into errors. The Modbus checks return at the
 * first mismatch, while the reply-string checks gather every mismatch and pass only when errors
 * stays empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DriveSupport
{
	// All DriveFirmware sub-classes should have at least the constructor with 1 argument
	public abstract class DriveFirmware
	{

		/// <summary>
		/// The base constructor discards driveCode; DriveFirmwareE2 stores its own copy.
		/// </summary>
		public DriveFirmware(int driveCode)
		{
		}
		/// <summary>
		/// Reads numCharsToRead characters from start as one hexadecimal number, most significant
		/// first: for "1A" the loop gives 0*16+1=1, then 1*16+10=26. Any character at or above 'A'
		/// is taken as a letter digit, so uppercase hex is expected. Null or empty data returns -1,
		/// and data too short for the requested span throws IndexOutOfRangeException.
		/// </summary>
		public int ReadHexValueFromMessage(string data, int start, int numCharsToRead)
		{
			int returncode = 0;
			if ((data == null) || (data == ""))
				return -1;
		    for (int i = 0; i < numCharsToRead; i++)
		    {
		        returncode *= 16;
		        returncode += (data[start + i] >= 'A') ? data[start + i] - 'A' + 10 : data[start + i] - '0';
		    }
		    return returncode;
		}

		/// <summary>
		/// Uses the same fixed-width walk in base 10, so "042" gives 42. A character below '0' or
		/// at or above 'A' returns -1, so -1 stands for both empty input and a bad digit.
		/// </summary>
		public int ReadIntValueFromMessage(string data, int start, int numCharsToRead)
		{
			int returncode = 0;
			if ((data == null) || (data == ""))
				return -1;
		    for (int i = 0; i < numCharsToRead; i++)
		    {
		        if ((data[start + i] >= 'A') || (data[start + i] < '0'))
		            return -1;

		        returncode *= 10;
		        returncode += data[start + i] - '0';
		    }
		    return returncode;
		}


		/// <summary>
		/// Decodes an upgrade file's target header, which must start with 'I' or null is returned.
		/// After the 'I' is dropped, the last three characters move to the front. The character now
		/// last gives the key (its value minus '0' plus 5) and is removed. Every remaining
		/// character is then shifted up by that key, so a key character '3' shifts by 8. Input
		/// shorter than four characters throws from Substring or the index.
		/// </summary>
		public string DecryptUpgradeFileTargetInformation(string encryptedData)
		{
		    if (encryptedData[0] != 'I')
		        return null;

		    encryptedData = encryptedData.Substring(1);

		    string front = encryptedData.Substring(0, encryptedData.Length - 3);
		    string back = encryptedData.Substring(encryptedData.Length - 3, 3);
		    encryptedData = back + front;

		    int key = (byte)encryptedData[encryptedData.Length - 1] + 5 - '0';
		    encryptedData = encryptedData.Remove(encryptedData.Length - 1, 1);

		    string decryptData = "";
		    for (int i = 0; i < encryptedData.Length; i++)
		    {
		        decryptData += (char)((byte)encryptedData[i] + key);
		    }
		    return decryptData;
		}

		/// <summary>
		/// Decides whether a file type may go onto a drive type under a firmwareChanged mode,
		/// comparing only the high nibbles (value &amp; 0xF0). For non-IO callers the drive type is
		/// first shifted left four bits: drive type 4 becomes 0x40 and matches file types 0x40 to
		/// 0x4F. The downloadHVACToP2 setting gates the cross-type pairings, and autoManual gates
		/// same-type matches in modes 1 to 4.
		/// </summary>
		public bool DriveAndFileTypeMatched(int driveType, int fileType, bool isIO, bool autoManual, int firmwareChanged, int deviceID, int processorID)
		{
				if (!isIO) 
					driveType <<= 4;
				else if ((deviceID == 5) && (processorID == 0) && (driveType >= 0xB0) && (driveType < 0xF0))
					driveType = 0;	// HVAC with new IO firmware is linked as regular IO


				// A file with high nibble 0xF is accepted before the mode or the setting is
				// consulted.
				if ((fileType & 0xF0) == 0xF0)		// allow upgrade for V3
				{
						return true;
				}

				// The setting text must parse as a boolean, or Convert.ToBoolean throws; nothing
				// here catches it.
				bool downloadHvacToP2 = Convert.ToBoolean(Notification.FormatString("downloadHVACToP2"));

				// Modes 1 and 2 mirror each other: mode 1 allows file nibble 4 onto drive nibble
				// 0, and mode 2 allows 0 onto 4, both only with the setting on. Modes 3 and 4 do
				// the same for nibble 6.
				if (firmwareChanged == 1)
				{
						if ((driveType & 0xF0) == 0x00 && (fileType / 16) == 4)
						{
								if (downloadHvacToP2)
									return true;
						}

						if ((fileType & 0xF0) == (driveType & 0xF0))
						{
								if (autoManual)
										return true;
						}
				}
				else if (firmwareChanged == 2)
				{
						if ((driveType & 0xF0) == 0x40 && (fileType / 16) == 0)
						{
								if (downloadHvacToP2)
									return true;
						}

						if ((fileType & 0xF0) == (driveType & 0xF0))
						{
								if (autoManual)
										return true;
						}
				}

				// This starts a separate if/else chain, but firmwareChanged holds one value, so at
				// most one mode block runs.
				if (firmwareChanged == 3)
				{
						if ((driveType & 0xF0) == 0x00 && (fileType / 16) == 6)
						{
								if (downloadHvacToP2)
									return true;

						}

						if ((fileType & 0xF0) == (driveType & 0xF0))
						{
								if (autoManual)
										return true;
						}
				}
				else if (firmwareChanged == 4)
				{
						if ((driveType & 0xF0) == 0x60 && (fileType / 16) == 0)
						{
								if (downloadHvacToP2)
										return true;
						}

						if ((fileType & 0xF0) == (driveType & 0xF0))
						{
								if (autoManual)
										return true;
						}
				}
				else if (firmwareChanged == 0)
				{
						// Mode 0 accepts a same-type match even without autoManual; e.g. a non-IO
						// drive type 5 becomes 0x50 and file type 0x52 passes at once. With
						// autoManual it also allows 0 and 3 in either direction, and allows 1 onto
						// 0 when the setting is on.
						if ((fileType & 0xF0) == (driveType & 0xF0))
								return true;

						if (autoManual)
						{
								if (((driveType & 0xF0) == 0x00 && (fileType / 16) == 3) ||
										((driveType & 0xF0) == 0x30 && (fileType / 16) == 0))
										return true;

								if ((driveType & 0xF0) == 0x00 && (fileType / 16) == 1)
								{
										if (downloadHvacToP2)
												return true;
								}
						}

				}
				// Any other firmwareChanged value, or a pairing none of the blocks allowed, is
				// refused here.
				return false;
		}

		public abstract string GetPSFirmwareExtension();

		public abstract int GetMaxParameterIndex();

		public abstract void SetDriveCode(int value);

		public abstract bool AllowFirmwareChange();

		public abstract bool UpdateFirmwareInhibit();
		public abstract bool AllowParameterReserve(int bootloaderVersion);
		public abstract bool SupportHardwareID();

		/// <summary>
		/// The Modbus variants take drive data already parsed into an InfoMessage; the other two
		/// parse fixed positions of a hex reply string.
		/// </summary>
		public abstract bool CheckIOFileDataMatchDriveModbus(bool autoManual, int mode, InfoMessage driveData, String fileData, bool allowDowngrade, 
			bool checkVersionNumber, int maxAllowedVersion, out string errors, out int fileNewVersion, out string fileSerialNumber);
		public abstract bool CheckMotorFileDataMatchDriveModbus(bool autoManual, int mode, InfoMessage driveData, int hwID, string fileData, bool allowDowngrade, 
			bool checkVerNumber, out string errors, out decimal fileCurrentVersion, out string[] splitFileValues, out string fileSN);
		public abstract bool CheckIOFileDataMatchDrive(string driveData, String fileData, bool allowDowngrade, bool checkVerNumber,
			bool autoManual, int mode, out string errors, out int fileNewVersion);
		public abstract bool CheckMotorFileDataMatchDrive(string driveData, String fileData, bool allowDowngrade, bool checkVerNumber,
			bool autoManual, int mode, out string errors, out decimal fileCurrentVersion);
		public abstract bool ShowVSSWarning(InfoMessage drive, string driveInfo, int fileVersion, out bool isVSS);
	}


	// New Technology Plus Firmware
	class DriveFirmwareE2 : DriveFirmware
	{
		protected const int E2_SYNMESS_LENGTH = 18;
		protected int driveCode;

		// Returns the extension used in the file name of the P&S related Power Upgrade files.
		public override string GetPSFirmwareExtension()
		{
			return "upgxs";
		}

		public override int GetMaxParameterIndex()
		{
			return 20;
		}

		public override void SetDriveCode(int value)
		{
			driveCode = value;
		}

        public DriveFirmwareE2(int driveCode)
			: base(driveCode)
		{
			this.driveCode = driveCode;
		}

		/// <summary>
		/// This firmware answers false to firmware change, update inhibit, parameter reserve and
		/// hardware ID support.
		/// </summary>
		public override bool AllowFirmwareChange()
		{
			return false;
		}
		public override bool UpdateFirmwareInhibit()
		{
			return false;
		}
		public override bool AllowParameterReserve(int bootloaderVersion)
		{
			return false;
		}

		public override bool SupportHardwareID()
		{
			return false;
		}

		/// <summary>
		/// Checks an IO upgrade file against an InfoMessage and stops at the first failure, leaving
		/// a single message in errors. The checks run in order: header parse, IO type, size class,
		/// IO version range, then the power version window.
		/// </summary>
		public override bool CheckIOFileDataMatchDriveModbus(bool autoManual, int mode, InfoMessage driveData, string fileData,
			bool allowDowngrade, bool checkVersionNumber, int maxAllowedVersion, out string errors, out int fileNewVersion, out string fileSerialNumber)
		{
		    errors = "";

		    int driveInfo;
		    int driveType;

            driveInfo = driveData.DriveIDAndInfo;
            driveType = ((driveInfo) & 0x0F);

            // A drive counts as vss when bits 8 to 15 of DriveIDAndInfo are zero and the top
            // nibble of DriveSizeAndInfo is 4 or more; e.g. 0x0023 with 0x5100 is vss. Field 2
            // must then be 3; otherwise it must be 2.
            bool vss = ((driveInfo & 0xFF00) < 0x0100 && (driveData.DriveSizeAndInfo & 0xF000) >= 0x4000);
		    int driveIoVer = driveData.IOSoftVer;
		    int drivePowerVer = driveData.PowerSoftVer;
            int driveSize = (driveData.DriveSizeAndInfo & 0xF000)/0x1000;
		    int driveIoBadge = (driveInfo & 0x0F00)/0x0100;

            int driveTypePlus = 0;
            if (vss)
            {
                driveTypePlus = 3;
            }
            else
            {
                driveTypePlus = 2;
            }

            fileNewVersion = -1;
		    int fileMinimumVersion = -1;
		    int fileMaximumVersion = -1;
		    int fileIOType = -1;
		    int fileLengthType = -1;

		    fileSerialNumber = "";
		    // The en-US number format fixes '.' as the decimal separator whatever the machine
		    // culture.
		    CultureInfo invariantCulture = new CultureInfo("en-US");
		    // A header without 'I' decodes to null, and the Split below then throws; the catch
		    // reports this as a file-read failure.
		    string rawData = DecryptUpgradeFileTargetInformation(fileData);
		    try
		    {
		        char[] delimiters = new[] {'_'};
		        string[] splitData = rawData.Split(delimiters);
		        fileLengthType = (int) decimal.Parse(splitData[2], invariantCulture.NumberFormat);

		        // Fields 3 and 4 are joined into the serial number only when field 3 parses to a
		        // nonzero integer; otherwise it stays empty.
		        if (int.Parse(splitData[3]) != 0)
		        {
		            fileSerialNumber += splitData[3];
		            fileSerialNumber += splitData[4];
		        }

		        // Versions are kept as hundredths, so "2.05" becomes 205.
		        fileNewVersion = (int) (decimal.Parse(splitData[5], invariantCulture.NumberFormat)*100);
		        fileMinimumVersion = (int) (decimal.Parse(splitData[6], invariantCulture.NumberFormat)*100);

		        // With downgrade and version checking on, the maximum widens to the end of its
		        // major version: "3.10" gives 3*100+99 = 399. With checking off it is 0, which the
		        // range test treats as no limit. Without downgrade, "3.10" gives 310.
		        if (allowDowngrade)
		        {
		            if (checkVersionNumber)
		                fileMaximumVersion =
		                    (int)
		                    (System.Math.Floor(decimal.Parse(splitData[7], invariantCulture.NumberFormat))*100 + 99);
		            else
		                fileMaximumVersion = 0; // allow all version
		        }
		        else
		            fileMaximumVersion = (int) (decimal.Parse(splitData[7], invariantCulture.NumberFormat)*100);

		        string deviceID = splitData[8];
		        // A non-integer field 9 throws here and is reported as a file-read failure.
		        int processorID = int.Parse(splitData[9]);
		        // Only the first two characters are read, so a field shorter than two throws into
		        // the catch.
		        fileIOType = ReadHexValueFromMessage(splitData[10], 0, 2);
		        int fileIOBadge = ReadHexValueFromMessage(splitData[11], 0, 2);
		    }
		    catch
		    {
		        errors += Notification.GetFormattedString("UpdateGetDriveInfoFromFileFailed");
		        return false;
		    }

		    // The drive side is the low nibble of DriveIDAndInfo and the file side is field 10
		    // read as hex, so "05" matches 0x1205.
		    if (driveType != fileIOType)
		    {
		        errors = errors + Notification.GetFormattedString("UpdateDriveTypeMatchFailed");
		        return false;
		    }

		    if (driveTypePlus != fileLengthType)
		    {
		        errors = errors + Notification.GetFormattedString("UpdateDriveSizeMatchFailed");
		        return false;
		    }

		    // A minimum of 0 means no lower limit. With minimum 205 and IO version 198 the check
		    // fails, and the message shows 2.05 and 1.98.
		    if ((driveIoVer < fileMinimumVersion) && (fileMinimumVersion != 0))
		    {
		        errors = errors +
		                 Notification.GetFormattedString("UpdateDriveMinimumFirmwareMatchFailed",
		                                                 (decimal) fileMinimumVersion/100,
		                                                 (decimal) driveIoVer/100) + "\r\n";
		        return false;
		    }

		    if ((driveIoVer > fileMaximumVersion) && (fileMaximumVersion != 0))
		    {
		        errors = errors +
		                 Notification.GetFormattedString("UpdateDriveMaximumFirmwareMatchFailed",
		                                                 (decimal) fileMaximumVersion/100,
		                                                 (decimal) driveIoVer/100) + "\r\n";
		        return false;
		    }

		    // A power version of 0 skips this check. Otherwise the new file version must lie
		    // between maxAllowedVersion and the drive's power version, taking whichever is lower
		    // as the floor. Max 300 with drive 250 allows 250 to 300; max 200 with drive 250
		    // allows 200 to 250. A maxAllowedVersion of 0 disables the window.
		    if (drivePowerVer != 0)
		    {
		        bool mismatch = false;

		        int availableMaxVersion = maxAllowedVersion;
		        int availableMinVersion = 0;

		        if (availableMaxVersion != 0)
		        {
		            if (availableMaxVersion >= drivePowerVer)
		                availableMinVersion = drivePowerVer;
		            else
		            {
		                availableMinVersion = availableMaxVersion;
		                availableMaxVersion = drivePowerVer;
		            }

		            if (fileNewVersion > availableMaxVersion || fileNewVersion < availableMinVersion)
		                mismatch = true;
		        }

		        if (mismatch)
		        {
		            errors += Notification.GetFormattedString("UpdateE2DriveVersionMismatch");
		            return false;
		        }
		            
		    }
		    return true;
		}
        /// <summary>
        /// Checks a motor upgrade file against an InfoMessage and returns false at the first
        /// mismatch. splitFileValues and fileSN go back to the caller. splitFileValues is null when
        /// the header lacks 'I', and indexing it then falls into the catch.
        /// </summary>
        public override bool CheckMotorFileDataMatchDriveModbus(bool autoManual, int mode, InfoMessage driveData, int hwID, string fileData, bool allowDowngrade,
            bool checkVerNumber, out string errors, out decimal fileCurrentVersion, out string[] splitFileValues, out string fileSN)
        {
            errors = "";
            fileCurrentVersion = -1;
            fileSN = "";
            bool vss = ((driveData.DriveIDAndInfo & 0xFF00) < 0x0100 && (driveData.DriveSizeAndInfo & 0xF000) >= 0x4000);
            string rawData = DecryptUpgradeFileTargetInformation(fileData);
            char[] delimiters = new[] {'_'};
            splitFileValues = (rawData != null) ? rawData.Split(delimiters) : null;

            try
            {
                CultureInfo invariantCulture = new CultureInfo("en-US");

                int fileNumCode = 0, fileSizeType = 0, fileVoltageType = 0, fileEMC = 0, fileTempRate = 0;
                int peakCurrent = 0, horsePower = 0;

                // For vss drives, size, voltage, power and phase are neither parsed nor checked,
                // so their zero defaults are never compared.
                if (!vss)	// these parts aren't in V5 files
                {
                    // Field 1 loses its first character before parsing, so a field "x3" gives size
                    // code 3.
                    fileNumCode = int.Parse(splitFileValues[1].Substring(1));
                    fileSizeType = int.Parse(splitFileValues[2].Substring(0, 3)); // read only till ms bit, then interpret it later

                    fileVoltageType = fileTempRate = 0;

                    // The first three digits of field 2 select the voltage class and a second code
                    // used for horsepower units. 400 maps to 3 and 4, and each other listed value
                    // maps to the same number twice. An unlisted value leaves both 0, so the
                    // voltage check later fails unless the drive also reports 0.
                    switch (fileSizeType)
                    {
                        case 110:
                            fileVoltageType = 1;
                            fileTempRate = 1;
                            break;
                        case 230:
                            fileVoltageType = 2;
                            fileTempRate = 2;
                            break;
                        case 400:
                            fileVoltageType = 3;
                            fileTempRate = 4;
                            break;
                        case 460:
                            fileVoltageType = 4;
                            fileTempRate = 4;
                            break;
                        case 525:
                            fileVoltageType = 5;
                            fileTempRate = 5;
                            break;
                        case 575:
                            fileVoltageType = 6;
                            fileTempRate = 6;
                            break;
                        case 600:
                            fileVoltageType = 6;
                            fileTempRate = 6;
                            break;
                    }

                    // The sixth character of field 2 is the phase count, so field 2 must be at
                    // least six characters long.
                    fileEMC = int.Parse(splitFileValues[2].Substring(5, 1));
                    // Field 7 is compared with the rating of current-rated units. Field 6, minus
                    // its last two characters, is scaled to hundredths for horsepower units, so
                    // "1.5xx" gives 150.
                    peakCurrent = int.Parse(splitFileValues[7]);

                    // read only till kW, then append .
                    string measureValue = splitFileValues[6].Substring(0, splitFileValues[6].Length - 2);

                    // convert the horse power to something that can be compared to the power rating. 
                    horsePower = Convert.ToInt32(decimal.Parse(measureValue, invariantCulture.
                                                                                     NumberFormat)*100);
                }

                // Fields 10 to 12 hold current, minimum and maximum versions as hundredths. The
                // maximum follows the same downgrade rules as the IO check.
                fileCurrentVersion = decimal.Parse(splitFileValues[10], invariantCulture.NumberFormat)*100;

                decimal fileMinimumVersion = decimal.Parse(splitFileValues[11], invariantCulture.NumberFormat)*100;

                decimal fileMaximumVersion = -1;
                if (allowDowngrade)
                {
                    if (checkVerNumber)
                        fileMaximumVersion = System.Math.Floor(decimal.Parse(splitFileValues[12], 
                            invariantCulture.NumberFormat))*100 + 99;
                    else
                        fileMaximumVersion = 0; // allow all version
                }
                else
                    fileMaximumVersion = decimal.Parse(splitFileValues[12], invariantCulture.NumberFormat)*100;

                // Parsing fields 14 to 16 still makes a short or malformed header fail through the
                // catch.
                int deviceID = int.Parse(splitFileValues[14]);
                int driveMotorType = ReadHexValueFromMessage(splitFileValues[15], 0, 2);
                int driveMotorBadge = ReadHexValueFromMessage(splitFileValues[16], 0, 2);

                if (int.Parse(splitFileValues[8]) != 0)
                {
                    fileSN += splitFileValues[8];
                    fileSN += splitFileValues[9];
                }

                // Bit 0x40 of DriveSizeAndInfo marks single-phase input; otherwise three phases
                // are assumed. The voltage class is the second nibble, so 0x3500 gives 5.
                int driveInputPhase = ((driveData.DriveSizeAndInfo & 0x40) == 0x40)
                                          ? 1
                                          : 3;
                int driveVoltage = (driveData.DriveSizeAndInfo & 0x0F00)/0x0100;
                int drivePowerRating = driveData.PowerRating;
                int driveType = driveData.DriveIDAndInfo & 0x0F;
                int drivePowerVer = driveData.PowerSoftVer;
                int driveSize = (driveData.DriveSizeAndInfo & 0xF000)/0x1000;
                int driveIoBadge = (driveData.DriveIDAndInfo & 0x0F00)/0x0100;
                int drivePowerUnit = driveData.PowerUnit;

                // Passing isIO false makes DriveAndFileTypeMatched shift the drive type, while the
                // file type is shifted here, so drive 2 and file 2 both become 0x20. The -1 IDs
                // are not read on that path.
                if (!DriveAndFileTypeMatched(driveType, driveMotorType << 4, false, autoManual, mode, -1, -1))
                {
                    errors = errors + Notification.GetFormattedString("UpdateDriveTypeMatchFailed") + "\r\n";
                    return false;
                }

                // The size code from field 1 must equal the top nibble of DriveSizeAndInfo.
                if ((driveSize != fileNumCode) && (!vss))
                {
                    string sizeType = Notification.GetFormattedString("UpdateDSPFirmwareDriveSizeMatchFailed",
                                                                       fileNumCode, driveSize);
                    errors = errors + sizeType + "\r\n";
                    return false;
                }

                // PowerUnit 0 compares the voltage class and peak current; PowerUnit 1 compares
                // the second table code and horsepower; any other unit skips both.
                if ((drivePowerUnit == 0) && (!vss))
                {
                    if (driveVoltage != fileVoltageType)
                    {
                        errors = errors + Notification.GetFormattedString("UpdateDriveVoltageMatchFailed");
                        return false;
                    }

                    if (drivePowerRating != peakCurrent)
                    {
                        string power = Notification.GetFormattedString("UpdateDrivePowerMatchFailed",
                                                                        (decimal) peakCurrent/100,
                                                                        (decimal) drivePowerRating/100);
                        errors = errors + power + "\r\n";
                        return false;
                    }
                }
                else if ((drivePowerUnit == 1) && (!vss))
                {
                    if (driveVoltage != fileTempRate)
                    {
                        errors = errors + Notification.GetFormattedString("UpdateDriveVoltageMatchFailed");
                        return false;
                    }

                    if (drivePowerRating != horsePower)
                    {
                        string horsepower = Notification.GetFormattedString("UpdateDriveHorsePowerMatchFailed",
                                                                            (decimal) horsePower/100,
                                                                            (decimal) drivePowerRating/100);
                        errors = errors + horsepower + "\r\n";
                        return false;
                    }
                }

                if ((driveInputPhase != fileEMC) && (!vss))
                {
                    string emcType = Notification.GetFormattedString("UpdateDriveInputPhaseMatchFailed",
                                                                      fileEMC, driveInputPhase);
                    errors = errors + emcType + "\r\n";
                    return false;
                }

                if ((drivePowerVer < fileMinimumVersion))
                {
                    errors = errors + Notification.GetFormattedString("UpdateDriveMinimumFirmwareMatchFailed",
                                                                       fileMinimumVersion/100,
                                                                       (decimal) drivePowerVer/100) + "\r\n";
                    return false;
                }

                // A maximum of 0 (downgrade with version checking off) lets any drive version
                // pass.
                if ((drivePowerVer > fileMaximumVersion) && (fileMaximumVersion != 0))
                {
                    errors = errors + Notification.GetFormattedString("UpdateDriveMaximumFirmwareMatchFailed",
                                                                       fileMaximumVersion/100,
                                                                       (decimal) drivePowerVer/100) + "\r\n";
                    return false;
                }
            } //try
            catch
            {
                // Any parse or index failure in the checks above ends here, and the message is
                // prefixed with a line break.
                errors = errors + "\r\n" + Notification.GetFormattedString("UpdateReadDriveInfoFailed");
                return false;
            }

            return true;
        }

		// Parses the data returned from the drive to determine if the file can be used with this firmware.
		// Writes any errors found to a string, which is returned to the caller.
		public override bool CheckIOFileDataMatchDrive(string driveData, String fileData, bool allowDowngrade, bool checkVerNumber,
			bool autoManual, int mode, out string errors, out int fileNewVersion)
		{
		    errors = "";

		    // The last field read spans positions 43 to 46, so a shorter reply is refused before
		    // any reads.
		    if (driveData.Length < 47)
		    {
		        errors = Notification.GetFormattedString("UpdateUnknownReply");
                fileNewVersion = -1;
                return false;
		    }

		    // Reply fields sit at fixed positions in uppercase hex: processor at 11 to 12, badge
		    // at 13 to 14, then four-character fields from 15.
		    int driveProcessor = ReadHexValueFromMessage(driveData, 11, 2);
		    int driveBadge = ReadHexValueFromMessage(driveData, 13, 2);

		    int driveMotorType = ReadHexValueFromMessage(driveData, 15, 4);
		    int driveIOVersion = ReadHexValueFromMessage(driveData, 23, 4);
		    int driveIOBadge = ReadHexValueFromMessage(driveData, 27, 4);
		    int driveSerialNumID = ReadHexValueFromMessage(driveData, 31, 4);
		    int driveSerialNumYear = ReadHexValueFromMessage(driveData, 35, 4);
		    int driveSerialNumWeek = ReadHexValueFromMessage(driveData, 39, 4);
		    // The serial parts are combined in decimal: ID 12, year 24 and week 7 give 7 + 2400 +
		    // 12000000 = 12002407.
		    int driveSerialNum = driveSerialNumWeek + driveSerialNumYear*100 + driveSerialNumID*1000000;
		    int driveSerialNumRestOfType = ReadHexValueFromMessage(driveData, 43, 4);

		    int fileProcessor = -1;
		    int fileBadge = -1;
		    int fileSerialNumType = -1;
		    int fileSerialNumRestOfType = -1;

		    fileNewVersion = -1;
		    int fileMinimumVersion = -1;
		    int fileMaximumVersion = -1;
		    int fileIOMotorType = -1;

		    bool driveVersionMismatch = true;

		    CultureInfo invariantCulture = new CultureInfo("en-US");
		    string rawData = DecryptUpgradeFileTargetInformation(fileData);
		    try
		    {
		        char[] delimiters = new[] {'_'};
		        string[] splitData = rawData.Split(delimiters);
		        // File fields 1 to 4 are plain integers matched against the reply's processor,
		        // badge and serial values.
		        fileProcessor = int.Parse(splitData[1]);
		        fileBadge = int.Parse(splitData[2]);
		        fileSerialNumType = int.Parse(splitData[3]);
		        fileSerialNumRestOfType = int.Parse(splitData[4]);
		        fileNewVersion = (int) (decimal.Parse(splitData[5], invariantCulture.NumberFormat)*100);
		        fileMinimumVersion = (int) (decimal.Parse(splitData[6], invariantCulture.NumberFormat)*100);

		        if (allowDowngrade)
		        {
		            if (checkVerNumber)
		                fileMaximumVersion =
		                    (int)
		                    (System.Math.Floor(decimal.Parse(splitData[7], invariantCulture.NumberFormat))*100 + 99);
		            else
		                fileMaximumVersion = 0; // allow all version
		        }
		        else
		            fileMaximumVersion = (int) (decimal.Parse(splitData[7], invariantCulture.NumberFormat)*100);

		        string deviceID = splitData[8];
		        int processorID = int.Parse(splitData[9]);
		        fileIOMotorType = ReadHexValueFromMessage(splitData[10], 0, 2);
		        int fileMotorBadge = ReadHexValueFromMessage(splitData[11], 0, 2);
		    }
		    catch
		    {
		        errors = errors + Notification.GetFormattedString("UpdateGetDriveInfoFromFileFailed");
                return false;
		    }

		    // From here each failed check appends a line and continues, so one call can report
		    // several mismatches; the method returns true only when nothing was appended.
		    if (fileProcessor != driveProcessor)
		    {
		        errors = errors + Notification.GetFormattedString("UpdateDriveProcessorMatchFailed") + "\r\n";
		    }

		    if (fileBadge != driveBadge)
		    {
		        errors = errors + Notification.GetFormattedString("UpdateDriveBadgeMatchFailed") + "\r\n";
		    }

		    // A nonzero file serial must equal the combined drive serial; when it does, a nonzero
		    // field 4 must also equal the reply field at 43.
		    if (fileSerialNumType != 0)
		    {
		        if (fileSerialNumType != driveSerialNum)
		        {
		            errors = errors + Notification.GetFormattedString("UpdateFileSerialNumMatchFailed") + "\r\n";
		        }
		        else if (fileSerialNumRestOfType != 0 && fileSerialNumRestOfType != driveSerialNumRestOfType)
		        {
		            errors = errors + Notification.GetFormattedString("UpdateFileSerialNumMatchFailed") + "\r\n";
		        }
		    }

		    if ((driveIOVersion < fileMinimumVersion) && (fileMinimumVersion != 0))
		    {
		        errors = errors + Notification.GetFormattedString("UpdateDriveMinimumFirmwareMatchFailed",
		                                                           (decimal) fileMinimumVersion/100,
		                                                           (decimal) driveIOVersion/100) + "\r\n";
		    }

		    if ((driveIOVersion > fileMaximumVersion) && (fileMaximumVersion != 0))
		    {
		        errors = errors + Notification.GetFormattedString("UpdateDriveMaximumFirmwareMatchFailed",
		                                                           (decimal) fileMaximumVersion/100,
		                                                           (decimal) driveIOVersion/100) + "\r\n";
		    }

		    // The reply's motor type is compared with field 10 read as two hex characters, and a
		    // mismatch is reported with the badge message.
		    if (driveMotorType != fileIOMotorType)
		    {
		        if (driveVersionMismatch)
		        {
		            errors = errors + Notification.GetFormattedString("UpdateDriveBadgeMatchFailed") + "\r\n";
		        }
		    }
		    return (errors == "");
		}

		/// <summary>
		/// Checks a motor upgrade file against a hex reply of at least 48 characters and gathers
		/// every mismatch into errors. A parse failure adds its message in the catch and still
		/// reaches the final test, which then returns false.
		/// </summary>
		public override bool CheckMotorFileDataMatchDrive(string driveData, String fileData, bool allowDowngrade, bool checkVerNumber,
			bool autoManual, int mode, out string errors, out decimal fileCurrentVersion)
		{
			errors = "";
			fileCurrentVersion = -1;

			if (driveData.Length < 48)
			{
				errors = Notification.GetFormattedString("UpdateUnknownReply");
                fileCurrentVersion = -1;
                return false;
			}

			string rawData = DecryptUpgradeFileTargetInformation(fileData);
		    char[] delimiters = new[] { '_' };
		    string[] splitFileValues = (rawData != null) ? rawData.Split(delimiters) : null;
		    int fileNumCode = 0, fileSizeType = 0, fileVoltageType = 0, fileEMC = 0, peakCurrent = 0;

		    bool vss = true;

		    int fileSerialType = 0;
		    int fileSerialNumMonth = 0;
		    CultureInfo invariantCulture = new CultureInfo("en-US");

		    try
		    {
		        // Field 13 is read inside the try, so a short file is reported as a parse error.
		        string swarUpdate = splitFileValues[13];
		        // Field 15, read as hex, is compared at the end with the high byte of the drive's
		        // hardware ID.
		        int driveLanguage = ReadHexValueFromMessage(splitFileValues[15], 0, 2);
		        int patchVersion = ReadHexValueFromMessage(splitFileValues[16], 0, 2);
		        fileCurrentVersion = decimal.Parse(splitFileValues[10], invariantCulture.NumberFormat)*100;


		        decimal fileMinimumVersion = decimal.Parse(splitFileValues[11], invariantCulture.NumberFormat)*100;
		        decimal fileMaximumVersion = -1;
		        if (allowDowngrade)
		        {
		            if (checkVerNumber)
		                fileMaximumVersion = System.Math.Floor(decimal.Parse(splitFileValues[12], invariantCulture.NumberFormat))*100 + 99;
		            else
		                fileMaximumVersion = 0; // allow all version
		        }
		        else
		            fileMaximumVersion = decimal.Parse(splitFileValues[12], invariantCulture.NumberFormat)*100;

		        // When field 15 is 10 and the file version is below 200, size, voltage, power and
		        // phase are neither parsed nor checked, and a hardware ID high byte of 0 passes
		        // the final badge check.
		        bool versionMustMatchHLPM = (driveLanguage == 10) && (fileCurrentVersion < 200);
		        if (!versionMustMatchHLPM)
		        {
		            fileNumCode = int.Parse(splitFileValues[1].Substring(1));
		            fileSizeType = int.Parse(splitFileValues[2].Substring(0, 3)); // read only till ms bit, then interpret it later

		            // This is the same mapping as the Modbus check, except that 400 gives 4 here,
		            // the same as 460. Unlisted values leave 0.
		            switch (fileSizeType)
		            {
		                case 110:
		                    fileVoltageType = 1;
		                    break;
		                case 230:
		                    fileVoltageType = 2;
		                    break;
		                case 400:
		                    fileVoltageType = 4;
		                    break;
		                case 460:
		                    fileVoltageType = 4;
		                    break;
		                case 525:
		                    fileVoltageType = 5;
		                    break;
		                case 575:
		                    fileVoltageType = 6;
		                    break;
		                case 600:
		                    fileVoltageType = 6;
		                    break;
		            }

		            fileEMC = int.Parse(splitFileValues[2].Substring(5, 1));

		            peakCurrent = int.Parse(splitFileValues[7]);
		        }
		        fileSerialType = int.Parse(splitFileValues[8]);
		        fileSerialNumMonth = int.Parse(splitFileValues[9]);
		        int deviceID = int.Parse(splitFileValues[14]);

		        // Reply layout: size at 12, voltage at 13, phase bits at 14 (0x04 set means single
		        // phase) and regen type at 15. Hardware ID, power rating and version are four
		        // characters each, from 16, 20 and 24.
		        int driveSize = ReadHexValueFromMessage(driveData, 12, 1);
		        int driveInputPhase = (ReadHexValueFromMessage(driveData, 14, 1) & 0x04) > 0 ? 1 : 3;
		        int driveVoltage = ReadHexValueFromMessage(driveData, 13, 1);
		        int driveRegenType = ReadHexValueFromMessage(driveData, 15, 1);
		        int driveHardwareID = ReadHexValueFromMessage(driveData, 16, 4);
		        int drivePowerRating = ReadHexValueFromMessage(driveData, 20, 4);
		        decimal driveCurrentVer = ReadHexValueFromMessage(driveData, 24, 4);
		        int driveSerialNumType = ReadHexValueFromMessage(driveData, 32, 4);
		        int driveSerialNumMonth = ReadHexValueFromMessage(driveData, 36, 4);
		        int driveSerialNumID = ReadHexValueFromMessage(driveData, 40, 4);
		        // Type 3, month 11 and ID 45 combine to 45 + 1100 + 3000000 = 3001145.
		        int driveSerialNum = driveSerialNumID + driveSerialNumMonth*100 + driveSerialNumType*1000000;
		        int driveSerialNumRestOfType = ReadHexValueFromMessage(driveData, 44, 4);

		        // A nonzero field 8 must equal that number; when it does, a nonzero field 9 must
		        // also equal the reply's four characters at 44.
		        if (fileSerialType != 0)
		        {
		            if (fileSerialType != driveSerialNum)
		            {
		                errors = errors + Notification.GetFormattedString("UpdateFileSerialNumMatchFailed") + "\r\n";
		            }
		            else if (fileSerialNumMonth != 0 && fileSerialNumMonth != driveSerialNumRestOfType)
		            {
		                errors = errors + Notification.GetFormattedString("UpdateFileSerialNumMatchFailed") + "\r\n";
		            }
		        }

		        if ((driveSize != fileNumCode) && (!versionMustMatchHLPM))
		        {
		            string sizeType = Notification.GetFormattedString("UpdateDSPFirmwareDriveSizeMatchFailed",
		                                                               fileNumCode, driveSize);
		            errors = errors + sizeType + "\r\n";
		        }

		        if ((driveVoltage != fileVoltageType) && (!versionMustMatchHLPM))
		        {
		            errors = errors + Notification.GetFormattedString("UpdateDriveVoltageMatchFailed");
		        }

		        if ((drivePowerRating != peakCurrent) && (!versionMustMatchHLPM))
		        {
		            // A rating of 0xFFFF is replaced by the table value for size and regen type,
		            // and only a mismatch after that replacement is reported.
		            if (drivePowerRating == 0xFFFF)
		            {
		                drivePowerRating = GetVSSPowerRating(driveSize, driveRegenType);
		            }

		            if (drivePowerRating != peakCurrent)
		            {
		                string horsepower = Notification.GetFormattedString("UpdateDrivePowerMatchFailed",
		                                                                     (decimal) peakCurrent/100,
		                                                                     (decimal) drivePowerRating/100);
		                errors = errors + horsepower + "\r\n";
		            }
		        }

		        if ((driveInputPhase != fileEMC) && (!versionMustMatchHLPM))
		        {
		            string emcType = Notification.GetFormattedString("UpdateDriveInputPhaseMatchFailed",
		                                                              fileEMC, driveInputPhase);
		            errors = errors + emcType + "\r\n";
		        }

		        if ((driveCurrentVer < fileMinimumVersion))
		        {
		            errors = errors + Notification.GetFormattedString("UpdateDriveMinimumFirmwareMatchFailed",
		                                                               fileMinimumVersion/100,
		                                                               driveCurrentVer/100) + "\r\n";
		        }

		        if ((driveCurrentVer > fileMaximumVersion) && (fileMaximumVersion != 0))
		        {
		            errors = errors + Notification.GetFormattedString("UpdateDriveMaximumFirmwareMatchFailed",
		                                                               fileMaximumVersion/100,
		                                                               driveCurrentVer/100) + "\r\n";
		        }

		        // The badge check is skipped when the hardware ID's top nibble is 0xF, when field
		        // 15's high nibble is 0xF, or when the hardware ID high byte equals field 15. For
		        // example, 0x0A12 gives high byte 10, which matches a field 15 of "0A".
		        if ((driveHardwareID/256 != driveLanguage)
		            && (driveHardwareID/4096 != 0xF)
		            && (driveLanguage/16 != 0xF))     
		        {
		            if (vss)
		            {
		                bool allowed = false;
		                if (driveHardwareID/256 == 0 && driveLanguage == 10)
		                {
		                    if (versionMustMatchHLPM)
		                        allowed = true;
		                }

		                if (!allowed)
		                {
		                    errors = errors + Notification.GetFormattedString("UpdateDriveBadgeMatchFailed") + "\r\n";
		                }
		            }
		        }
		    }
		    catch
		    {
		        errors = errors + "\r\n" + Notification.GetFormattedString("UpdateParseDataFailed");
		    }

		    return (errors == "");
		}

		/// <summary>
		/// Each table's first entry is the highest index it accepts, and the rating for index n
		/// sits at position n+1, so size 2 with index 3 returns 400. Other sizes, or an index above
		/// the limit, return 0.
		/// </summary>
		private int GetVSSPowerRating(int size, int index)
		{
			int[] VSS110 = { 7, 25, 37, 55, 75, 150, 37, 75, 150 };
			int[] VSS230 = { 5, 220, 220, 300, 400, 550, 750 };

			int ratingVal = 0;

			if (size == 2)
			{
				if (index <= VSS230[0])
				{
					ratingVal = VSS230[index + 1];		// Read rating from table
				}
			}
			else if (size == 1)
			{
				if (index <= VSS110[0])
				{
					ratingVal = VSS110[index + 1];		// Read rating from table
				}
			}
			return ratingVal;
		}

		// check if we should show the VSS compatibility warning for this drive or upgrade file
		// pass file version ‘0’ to specify that it is a drive version.
		// Used to warn the user that they should not downgrade any of these drives to PS v4
		public override bool ShowVSSWarning(InfoMessage drive, string driveInfo, int fileVersion, out bool isVSS)
		{
			int deviceID = 0;
			int localSize = 0;
			int power = 0;
			int version = 0;
			int requestedVersion = 0;

			// isVSS stays true on every path except device ID 9, including the early returns.
			isVSS = true;
			if (drive != null)
			{
				deviceID = drive.DriveIDAndInfo;
				localSize = drive.DriveSizeAndInfo;
				power = drive.PowerSoftVer;
			}
			else
			{
				if (driveInfo == null)	// safety
				{
					return false;
				}

			    try
			    {
			        if (driveInfo.Length < 48)
			        {
			            return false;
			        }
			        // From a reply string, the device ID is the high byte of the four characters
			        // at 16, the size word comes from 12 and the power version from 24.
			        deviceID = ReadHexValueFromMessage(driveInfo, 16, 4) >> 8;
			        localSize = ReadHexValueFromMessage(driveInfo, 12, 4);
			        power = ReadHexValueFromMessage(driveInfo, 24, 4);
			    }
			    catch
			    {
			        return (false);
			    }
			}

			if (deviceID != 8 && deviceID != 9)		// AFE or AFE LR only
				return false;

			if ((localSize & 0xff00) != 0x1200)		// 1200 0/1/2/3.xx B (must not be 1200 0/1/2/3.xx V)
				return false;

			// Device 8 uses threshold 103 with limit 102, and device 9 uses 101 and 100.
			if (deviceID == 8)
			{
				version = 103;
				requestedVersion = 102;
			}
			else
			{
				version = 101;
				requestedVersion = 100;
				isVSS = false;
			}
			// A warning is raised for a crossing in either direction. For device 8, drive 104 with
			// file 0 or 100 warns, and so does drive 102 with file 103. Drive 103 with file 103
			// does not.
			if (power >= version && fileVersion <= requestedVersion)
				return true;
			if (power <= requestedVersion && fileVersion >= version)
				return true;
			return false;
		}
	}
}
