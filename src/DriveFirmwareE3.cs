/*
 * Provides E3-family answers to the base class's firmware-update questions: a fixed file
 * extension, a parameter-index limit and constant capability flags. Most of the work is four
 * checks that decide whether an upgrade file fits a connected drive. Two cover I/O firmware and
 * two cover motor firmware, and each comes in a Modbus variant that reads an InfoMessage and a
 * text variant that reads hex fields at fixed offsets of a reply string. Each check decrypts the
 * file's target header with DecryptUpgradeFileTargetInformation, splits it on underscores and
 * parses versions in en-US number format scaled by 100. It then compares processor, power size,
 * badge, drive code, serial number, hardware ID and the version window. Modbus variants stop at
 * the first failure, while text variants mostly gather every mismatch message and succeed only
 * when none was found.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

namespace DriveSupport
{
	/// <summary>
	///  E3 Drive base class, all E3 drive classes derive from this class
	/// </summary>
	internal class DriveFirmwareE3:DriveFirmware
	{
		protected const int E3_SYNMESS_LENGTH = 18;

		/// <summary>
		/// Drive code for this instance; the constructor stores it here and also passes it to the
		/// base class, and SetDriveCode replaces it later. None of the methods in this class read
		/// it.
		/// </summary>
		protected int driveCode;

		public override string GetPSFirmwareExtension()
		{
			return "upgxs";
		}

		/// <summary>
		/// Upper bound on parameter indices for E3 drives, a fixed 50 whatever the drive code.
		/// </summary>
		public override int GetMaxParameterIndex()
		{
			return 50;
		}

		public override void SetDriveCode(int value)
		{
			driveCode = value;
		}

		public DriveFirmwareE3(int driveCode):base(driveCode)
		{
			this.driveCode =driveCode;
		}

		/// <summary>
		/// E3 drives report that no firmware change is allowed and that no update is inhibited;
		/// both answers are constant.
		/// </summary>
		public override bool AllowFirmwareChange()
		{
			return false;
		}

		public override bool UpdateFirmwareInhibit()
		{
			return false;
		}

		/// <summary>
		/// Returns true for every bootloaderVersion; the argument is not consulted.
		/// </summary>
		public override bool AllowParameterReserve(int bootloaderVersion)
		{
			// some E3 controllers can't write the parameter reserves area
			// Hence we don't take any action for now
			return true;
		}

		public override bool SupportHardwareID()
		{
			return true;
		}

		/// <summary>
		/// I/O firmware check for Modbus data: decodes the drive identity from DriveIDAndInfo,
		/// parses the file header, then tests each field in turn and returns false with a single
		/// message at the first mismatch. fileNewVersion and fileSerialNumber are filled as soon as
		/// parsing reaches them, so they may hold values even after a false result.
		/// </summary>
		public override bool CheckIOFileDataMatchDriveModbus(bool autoManual, int mode, InfoMessage driveData, string fileData, bool allowDowngrade, bool checkVersionNumber, int maxAllowedVersion, out string errors, out int fileNewVersion, out string fileSerialNumber)
		{			
			errors="";
			int drvID=0;
			bool drvOneRow;
			
			// Bits 12-15 (mask 0xF000) equal to 2 mark a one-row layout. Example: 0x2305 is
			// one-row, giving drvID 0x23 = 35 and OEM 5; 0x1A03 is not, so drvID is 0x1A & 15 = 10
			// and OEM comes from bits 8-11, 0x0A00/256 = 10.
			drvOneRow = (driveData.DriveIDAndInfo & 61440) == 8192;
			if (drvOneRow)
				drvID = driveData.DriveIDAndInfo >> 8;
			else
				drvID = (driveData.DriveIDAndInfo >> 8) & 15;

			int drvSoftVer= driveData.IOSoftVer;
			int powerSoftVer = driveData.PowerSoftVer;

			int drvOEM= (drvOneRow)? driveData.DriveIDAndInfo & 15 : (driveData.DriveIDAndInfo & 3840)/256;

			// Expected power unit and processor codes are fixed per layout rather than read from
			// the drive; the processor is compared only for one-row drives.
			int drvPowerUnit = (drvOneRow)? 4: 3;
			int drvProcessor = 5;

			
			fileNewVersion=-1;;
			int fileMinimumAllowedVersion=-1;
			int fileMaximumAllowedVersion=-1;
			int file_drvID =-1;
			int file_drvType =-1;
			int file_drvProcessor=-1;
			int file_drvPowerUnit =-1;
			string file_drvOEM="";
			fileSerialNumber="";
			
			// Parse the information from the file 
			// the format of the first line is :
			// CRC_processor_power_badge_xxxx_drvid_hasserialnum_sn1_sn2_od1_od2_format -- only availeble from version V1.03

			CultureInfo ci = new CultureInfo("en-US");

			// The decrypted header is split on '_' and read by position; a null header, a missing
			// field or an unparsable number throws and is reported as a file read failure.
			string result = DecryptUpgradeFileTargetInformation(fileData);
			string[] splits;

			char[] trimchars = {'_'};

			try 
			{							
				splits=result.Split(trimchars);
				// Processor and power are parsed as decimals and truncated, so "5.0" gives 5.
				file_drvProcessor= (int)(decimal.Parse(splits[1],ci.NumberFormat));
				file_drvPowerUnit=  (int)(decimal.Parse(splits[2],ci.NumberFormat));			
				// A nonzero field 3 ties the file to a serial number, which is returned as fields
				// 3 and 4 concatenated.
				if (int.Parse(splits[3]) !=0)
				{
					fileSerialNumber += splits[3];
					fileSerialNumber += splits[4];
				}
				
				// Versions are scaled by 100, so "1.03" becomes 103 and compares directly with the
				// drive's integer version.
				fileNewVersion =  (int)(decimal.Parse(splits[5],ci.NumberFormat)*100);
				fileMinimumAllowedVersion = (int)(decimal.Parse(splits[6],ci.NumberFormat)*100);
				// With downgrade allowed and version checking on, the maximum covers the whole
				// major version: "2.15" floors to 2 and gives 299, so any 2.xx drive passes. With
				// checking off the maximum is 0, which disables the maximum test below.
				if (allowDowngrade)
				{
					if (checkVersionNumber)
					{
						fileMaximumAllowedVersion= (int)(Math.Floor(decimal.Parse(splits[7],ci.NumberFormat))*100+99);
					}
					else
					{
						fileMaximumAllowedVersion=0;
					}

				}
				else
				{
					fileMaximumAllowedVersion =  (int)(decimal.Parse(splits[7],ci.NumberFormat)*100);
				}
				file_drvOEM= splits[8];
				file_drvID=int.Parse(splits[9]);
				// Field 10 holds two hex digits of drive type, compared with drvID below.
				file_drvType = ReadHexValueFromMessage(splits[10],0,2);
				ReadHexValueFromMessage(splits[11],0,2);

			} 
			catch 
			{
				errors=errors + Notification.GetFormattedString("UpdateGetDriveInfoFromFileFailed");					
				return false;
			}
			
			// Check information mis match
			if (drvOneRow && GetDriveBadgeNo(file_drvOEM) != drvOEM)
			{
				errors=errors+Notification.GetFormattedString("UpdateDriveTypeMatchFailed");
				return false;
			}
			// The drive type decoded from DriveIDAndInfo must equal the file's field 10.
			if (drvID != file_drvType)
			{
				errors=errors+Notification.GetFormattedString("UpdateDriveTypeMatchFailed");
				return false;
			}
			
			// Field 9 must be 1; any other value is reported as a type mismatch.
			if (file_drvID !=1)
			{
				errors=errors+Notification.GetFormattedString("UpdateDriveTypeMatchFailed");
				return false;
			}

			if (drvOneRow && drvProcessor != file_drvProcessor)
			{
				errors=errors+Notification.GetFormattedString("UpdateDriveProcessorMatchFailed");
				return false;
			}

			if (drvPowerUnit !=file_drvPowerUnit)
			{
				errors=errors+Notification.GetFormattedString("UpdateDriveSizeMatchFailed");
				return false;
			}

			// A zero minimum or maximum means no limit; both bounds are inclusive.
			if (drvSoftVer < fileMinimumAllowedVersion && fileMinimumAllowedVersion!=0)
			{
				errors=errors + Notification.GetFormattedString("UpdateDriveMinimumFirmwareMatchFailed",((decimal)fileMinimumAllowedVersion)/100,((decimal)drvSoftVer)/100) + "\r\n";															
				return false;
			}
			
			if (drvSoftVer > fileMaximumAllowedVersion  && fileMaximumAllowedVersion!= 0)
			{
				errors=errors + Notification.GetFormattedString("UpdateDriveMaximumFirmwareMatchFailed",((decimal)fileMaximumAllowedVersion)/100,((decimal)drvSoftVer)/100) + "\r\n";															
				return false;
			}

			if (powerSoftVer != 0) // if the power board supports that, it means we need to check it
			{
				bool isVersionConflicted = false;

				// if the file version is in between C's vssmin and VSSmax (if VSSmax<VSSMin, then it indicates version overflow
				// between C's VSSmin and 255.99 and between 0 and VSSMax)
				
				int temp_vssmin = maxAllowedVersion, temp_vssmax =0;
				// maxAllowedVersion and the power board version are ordered so temp_vssmin holds
				// the larger and temp_vssmax the smaller, and the file version must lie between
				// them inclusive. Example: 150 and 120 give the window 120 to 150; a file at 130
				// passes, while 160 or 110 fails. A zero maxAllowedVersion skips the test.
				if (temp_vssmin!=0)
				{
					if  (temp_vssmin >= powerSoftVer)
					{
						temp_vssmax = powerSoftVer;
					}
					else
					{
						temp_vssmax = temp_vssmin;
						temp_vssmin = powerSoftVer;
					}

					if (fileNewVersion>temp_vssmin || fileNewVersion < temp_vssmax)
						isVersionConflicted=true;
				}

				if (isVersionConflicted)
				{
					errors=errors+ Notification.GetFormattedString("UpdateE2DriveVersionMismatch");
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Motor firmware check for Modbus data, with the same early-return style as the I/O
		/// variant; here the motor fields sit at indexes 8 to 16 and versions stay decimal.
		/// splitFileValues goes back to the caller as split, and is null when decryption yields
		/// null, so the indexing throws and the catch returns false.
		/// </summary>
		public override bool CheckMotorFileDataMatchDriveModbus(bool autoManual, int mode, InfoMessage driveData, int hwID, string fileData, bool allowDowngrade, bool checkVerNumber,  out string errors, out decimal fileCurrentVersion, out string[] splitFileValues, out string fileSN)
		{	
			errors="";
			fileCurrentVersion = -1;
			fileSN = "";

			bool oneRowDrive;

			// PARSE DRIVE DATA
			oneRowDrive = (driveData.DriveIDAndInfo & 61440) == 8192;

			// PARSE FILE INFO			
			char[] trimchars = {'_'};
			string result = DecryptUpgradeFileTargetInformation(fileData);

			splitFileValues = (result != null) ? result.Split(trimchars) : null;
			try 
			{
				CultureInfo ci = new CultureInfo("en-US");

				// Fields 10, 11 and 12 are the current, minimum and maximum versions, scaled by
				// 100 as in the I/O check; the maximum follows the same downgrade rule.
				fileCurrentVersion = (decimal.Parse(splitFileValues[10],ci.NumberFormat))*100;
				
				decimal fileMinimumAllowedVersion = (decimal.Parse(splitFileValues[11],ci.NumberFormat))*100;				
				decimal fileMaximumAllowedVersion = -1;
				if (allowDowngrade)
				{
					if (checkVerNumber)
					{
						fileMaximumAllowedVersion= Math.Floor(decimal.Parse(splitFileValues[12],ci.NumberFormat))*100+99;
					}
					else
					{
						fileMaximumAllowedVersion=0;
					}

				}
				else
				{
					fileMaximumAllowedVersion =  (decimal.Parse(splitFileValues[12],ci.NumberFormat))*100;
				}

				string file_drvOEM = splitFileValues[13];

				int file_drvSwVer = int.Parse(splitFileValues[14]);
				int file_drvType = ReadHexValueFromMessage(splitFileValues[15],0,2);
				// Field 16 gives the highest hardware ID this file supports.
				int maximumHWID = ReadIntValueFromMessage(splitFileValues[16],0,2);

				// Fields 8 and 9 carry the serial flag and the rest of the serial number, joined
				// when the flag is nonzero.
				if (int.Parse(splitFileValues[8]) !=0)
				{
					fileSN += splitFileValues[8];
					fileSN += splitFileValues[9];
				}	
			
				// Power unit size is read from bits 8-11 whatever the layout, and the power
				// board's software version is what the file's version window is checked against.
				int drv_powerUnitSize = (driveData.DriveIDAndInfo >> 8) & 15;
				int drv_powerFileID = driveData.PowerSoftVer;
				int drv_badgeNo= oneRowDrive? driveData.DriveIDAndInfo & 15 : (driveData.DriveIDAndInfo & 3840) / 256;

				// check hardware ID match
				if (hwID > maximumHWID && hwID !=65535)
				{
					errors=Notification.GetFormattedString("UpdateDriveHWIDMatchFailed");
					return false;
				}

				// check drv and file sizes match
				if (!DriveAndFileTypeMatched(drv_powerUnitSize, file_drvType <<4 , false, autoManual, mode, -1, -1))
				{
					errors=errors+Notification.GetFormattedString("UpdateDriveTypeMatchFailed") + "\r\n";
					return false;
				}
				if (oneRowDrive && drv_badgeNo != GetDriveBadgeNo(file_drvOEM) )
				{
					errors=errors+Notification.GetFormattedString("UpdateDriveTypeMatchFailed");
					return false;
				}

				// check file type and version match
				if (file_drvSwVer !=1)
				{
					errors=errors+Notification.GetFormattedString("UpdateDriveTypeMatchFailed");
					return false;
				}

				// Unlike the I/O check, a zero minimum is not treated specially here; it simply
				// passes every non-negative version.
				if (drv_powerFileID < fileMinimumAllowedVersion)
				{
					errors=errors + Notification.GetFormattedString("UpdateDriveMinimumFirmwareMatchFailed",
														fileMinimumAllowedVersion/100,
														((decimal)drv_powerFileID)/100) + "\r\n";															
					return false;
				}
			
				if (drv_powerFileID > fileMaximumAllowedVersion && fileMaximumAllowedVersion !=0)
				{
					errors=errors + Notification.GetFormattedString("UpdateDriveMaximumFirmwareMatchFailed",
														fileMaximumAllowedVersion /100 ,
														((decimal)drv_powerFileID)/100) + "\r\n";															
					return false;
				}

			}
			catch
			{
				errors=errors+"\r\n"+Notification.GetFormattedString("UpdateReadDriveInfoFailed");
				return false;
			}

			return true;
		}

		/// <summary>
		/// I/O check for a text reply: reads fixed-width hex fields by character offset, and needs
		/// at least 47 characters because the last field ends there. Mismatches are appended one
		/// per line and the result is true only when none was found. A wrong field 9 is the
		/// exception: it replaces all messages and returns at once.
		/// </summary>
		public override bool CheckIOFileDataMatchDrive(string driveData, string fileData , bool allowDowngrade, bool checkVerNumber, bool autoManual, int mode, out string errors, out int fileNewVersion)
		{			
			errors="";
			if (driveData.Length< 47)
			{
				errors=Notification.GetFormattedString("UpdateUnknownReply");
				fileNewVersion=-1;
				return false;
			}

			int drvCtrlType = ReadHexValueFromMessage(driveData,11,2);
			int drvPowerSize= ReadHexValueFromMessage(driveData,13,2);
			int drvBadgeNumber= ReadHexValueFromMessage(driveData,15,4);
			int drvSoftVer= ReadHexValueFromMessage(driveData,23,4);
			int drvBootloaderVer= ReadHexValueFromMessage(driveData,27,4);
			int drvSN_od2= ReadHexValueFromMessage(driveData,31,4);			
			int drvSN_sn2= ReadHexValueFromMessage(driveData,35,4);
			int drvSN_sn1= ReadHexValueFromMessage(driveData,39,4);
			// The serial number puts three fields into decimal positions: sn1 5, sn2 12 and od2 3
			// give 5 + 1200 + 3000000 = 3001205.
			int drvSN= drvSN_sn1 + drvSN_sn2*100 + drvSN_od2*1000000 ;
			
			int drvDSPType = ReadHexValueFromMessage(driveData,43,4); // new fro CLS S10 & S28

			// The layout flag comes from the top nibble of the badge field, as with DriveIDAndInfo
			// in the Modbus checks.
			bool drvOneRow = (drvBadgeNumber & 61440) == 8192;

			int file_drvType=-1;
			int file_badgeNum=-1;
			int file_serialNumFlag=-1;		
			int file_drv_format=-1;
			fileNewVersion=-1;
			int fileMinimumAllowedVersion=-1;
			int fileMaximumAllowedVersion=-1;
			int file_drvSwVer=-1;
			int file_drvCode=-1;
			string file_drvOEM="";

			// Get the drive and file information
				// Parse the information from the file 
			// the format of the first line is :
			// CRC_processor_power_badge_xxxx_drvid_hasserialnum_sn1_sn2_od1_od2_format -- only availeble from version V1.03

			CultureInfo ci = new CultureInfo("en-US");

			string result = DecryptUpgradeFileTargetInformation(fileData);
			string[] splits;
		
			try 
			{
				splits=result.Split('_');
				// In this header layout, fields 1 to 4 are drive type, badge, serial number flag
				// and format, all decimal integers; field 10 holds two hex digits of drive code.
				file_drvType= int.Parse(splits[1]);
				file_badgeNum=  int.Parse(splits[2]);
				file_serialNumFlag=  int.Parse(splits[3]); // indicate whether the file has serial number data
				file_drv_format = int.Parse(splits[4]); // indicate whther the controllerID is M4, because only m4 supports that
				fileNewVersion =  (int)(decimal.Parse(splits[5],ci.NumberFormat)*100);
				fileMinimumAllowedVersion = (int)(decimal.Parse(splits[6],ci.NumberFormat)*100);
				if (allowDowngrade)
				{
					if (checkVerNumber)
					{
						fileMaximumAllowedVersion= (int)(Math.Floor(decimal.Parse(splits[7],ci.NumberFormat))*100+99);
					}
					else
					{
						fileMaximumAllowedVersion=0;
					}

				}
				else
				{
					fileMaximumAllowedVersion =  (int)(decimal.Parse(splits[7],ci.NumberFormat)*100);
				}
				
				file_drvOEM= splits[8];
				file_drvSwVer=  int.Parse(splits[9]);
				file_drvCode = ReadHexValueFromMessage(splits[10],0,2);
				int file_hash2 = ReadHexValueFromMessage(splits[11],0,2);

			} 
			catch 
			{
				errors=errors + Notification.GetFormattedString("UpdateGetDriveInfoFromFileFailed");				
				return false;
			}

			// check drive mis-match
			if (file_drvType != drvCtrlType) errors=errors+Notification.GetFormattedString("UpdateDriveProcessorMatchFailed") + "\r\n";
			if (file_badgeNum != drvPowerSize) errors=errors+Notification.GetFormattedString("UpdateDriveBadgeMatchFailed") + "\r\n";

			// The else pairs with the inner if, so the format test against drvDSPType runs only
			// when the serial flag is nonzero and equals the drive's serial number; a zero format
			// field skips it.
			if (file_serialNumFlag!=0)  // this means that the file contains serial number information
				if (file_serialNumFlag != drvSN)  // this means that the drive is valid, hence serial number should match
				{
					errors=errors+Notification.GetFormattedString("UpdateFileSerialNumMatchFailed") + "\r\n";
				}
				else
					if ((file_drv_format!=0) && (file_drv_format!=drvDSPType))  //  if  the module type is not CLSM4, don't bother
					{
						errors=errors+Notification.GetFormattedString("UpdateFileSerialNumMatchFailed") + "\r\n";
					}


			// Check version mis match
			if (drvSoftVer < fileMinimumAllowedVersion && fileMinimumAllowedVersion!=0)
				errors=errors + Notification.GetFormattedString("UpdateDriveMinimumFirmwareMatchFailed",((decimal)fileMinimumAllowedVersion)/100,((decimal)drvSoftVer)/100) + "\r\n";
				
			// Limits work as in the Modbus I/O check: zero means no bound.
			if (drvSoftVer > fileMaximumAllowedVersion && fileMaximumAllowedVersion !=0)
				errors=errors + Notification.GetFormattedString("UpdateDriveMaximumFirmwareMatchFailed",((decimal)fileMaximumAllowedVersion)/100,((decimal)drvSoftVer)/100) + "\r\n";

			// Check information mis match
			if (file_drvSwVer !=1)
			{
				// This assignment discards any messages already gathered, so only the type
				// mismatch is reported.
				errors=Notification.GetFormattedString("UpdateDriveTypeMatchFailed");	
				return false;
			}

			// One-row drives compare the whole upper byte of the badge with the drive code, and
			// the low nibble with the OEM's badge number.
			if (drvOneRow)
			{
				if (drvBadgeNumber >> 8 != file_drvCode)
					errors=errors+Notification.GetFormattedString("UpdateDriveTypeMatchFailed") + "\r\n";
				if ((drvBadgeNumber & 15) != GetDriveBadgeNo(file_drvOEM))
					errors=errors+Notification.GetFormattedString("UpdateDriveBadgeMatchFailed") + "\r\n";
			}
			else
			{
				// Other drives compare only bits 8-11. When the codes differ only in their lowest
				// bit, for example 4 and 5, they are one family and a type mismatch is reported; 4
				// against 6 reports a badge mismatch instead.
				if (((drvBadgeNumber >> 8) & 15) != file_drvCode)  // if it's not same
				{
					if (((drvBadgeNumber >> 8) & 15) >> 1 == file_drvCode>>1) // if control type is within same families (ie, CLM-Regen, CLM-non-regen)
					{
						errors=errors+Notification.GetFormattedString("UpdateDriveTypeMatchFailed") + "\r\n";
					}
					else // otherwise different manufacturers which are incompatible
					{
						errors=errors+Notification.GetFormattedString("UpdateDriveBadgeMatchFailed") + "\r\n";
					}
				}
			}

			

			return errors=="";
		}

		/// <summary>
		/// Motor text reply variant. It needs at least 60 characters, and the micro hardware ID at
		/// offset 60 is read only when there are 64 or more. The split happens outside the try, and
		/// the indexing of the fields happens inside it.
		/// </summary>
		public override bool CheckMotorFileDataMatchDrive(string driveData, string fileData , bool allowDowngrade, bool checkVerNumber, bool autoManual, int mode,  out string errors, out decimal fileCurrentVersion)
		{	
			errors="";
			fileCurrentVersion = -1;
			
			// The motor reply has its own offsets: badge at 16, software version at 24 and serial
			// fields at 32, 36 and 40.
			if (driveData.Length< 60)
			{
				errors=Notification.GetFormattedString("UpdateUnknownReply");	
				fileCurrentVersion = -1;
				return false;
			}

			// PARSE FILE INFO
			string result = DecryptUpgradeFileTargetInformation(fileData);

			char[] trimchars = {'_'};
			string[] splits;
			splits = (result != null) ? result.Split(trimchars) : null;

			try 
			{
				CultureInfo ci = new CultureInfo("en-US");

				string file_drvOEM = splits[13];
				int file_drvType= ReadHexValueFromMessage(splits[15],0,2);
				int maximumHWID = ReadHexValueFromMessage(splits[16],0,2);
				fileCurrentVersion =  (decimal.Parse(splits[10],ci.NumberFormat))*100 ;				
				decimal file_minimumAllowedVersion = (decimal.Parse(splits[11],ci.NumberFormat))*100;				
				decimal file_maximumAllowedVersion = -1;
				if (allowDowngrade)
				{
					if (checkVerNumber)
					{
						file_maximumAllowedVersion= Math.Floor(decimal.Parse(splits[12],ci.NumberFormat))*100+99;
					}
					else
					{
						file_maximumAllowedVersion=0;
					}

				}
				else
				{
					file_maximumAllowedVersion =  (decimal.Parse(splits[12],ci.NumberFormat))*100;
				}
				
				// maximumHWID is read again here as an integer field, and this later value is the
				// one compared below.
				maximumHWID = ReadIntValueFromMessage(splits[16],0,2);
				int file_serialNumFlag=  int.Parse(splits[8]);
				int file_drv_format = int.Parse(splits[9]);
				int file_drvSwVer = int.Parse(splits[14]);

				// Get drive information	
			
				int drv_drvFormat= ReadHexValueFromMessage(driveData,12,1);;
				int drv_drvVersion = ReadHexValueFromMessage(driveData,14,1);
				int motorHWID = ReadHexValueFromMessage(driveData,13,1);
				int comVerNumber = ReadHexValueFromMessage(driveData,15,1);			
				int drv_drvBadgeNum = ReadHexValueFromMessage(driveData,16,4);
				int drv_drvBootVer = ReadHexValueFromMessage(driveData,20,4);
				// The software version is held as a decimal so it compares directly with the
				// file's decimal bounds.
				decimal drv_drvSoftVer = ReadHexValueFromMessage(driveData,24,4);
				int drv_drvSN_od2= ReadHexValueFromMessage(driveData,32,4);			
				int drv_drvSN_sn2= ReadHexValueFromMessage(driveData,36,4);
				int drv_drvSN_sn1= ReadHexValueFromMessage(driveData,40,4);
				int drv_drvSN= drv_drvSN_sn1 + drv_drvSN_sn2*100 + drv_drvSN_od2*1000000 ;
				
				int drv_dsptype = ReadHexValueFromMessage(driveData,44,4); // this exists only if the drivedata has the format bit 
				int drv_microHWID = 0;
				if (driveData.Length >= 64) // looks like it is possible for old drives to come up short
				{
					drv_microHWID= ReadHexValueFromMessage(driveData,60,4); // this exists only if the driver data is too long to be a Hiperface drvFormat==0
				}
				bool drvOneRow = (drv_drvBadgeNum & 61440) == 8192;

				// check mis matches

				if (drv_microHWID > maximumHWID && drv_microHWID!= 65535)
				{
					errors=Notification.GetFormattedString("UpdateDriveHWIDMatchFailed");
					return false;
				}

				if (file_drvSwVer !=1)
				{
					errors=Notification.GetFormattedString("UpdateDriveTypeMatchFailed");
					return false;
				}

				if (drvOneRow)
				{
					if (drv_drvBadgeNum >> 8 != file_drvType)
					{
						errors=errors+Notification.GetFormattedString("UpdateDriveTypeMatchFailed") + "\r\n";
					}
					if ((drv_drvBadgeNum & 15) != GetDriveBadgeNo(file_drvOEM))						
					{
						errors=errors+Notification.GetFormattedString("UpdateDriveBadgeMatchFailed") + "\r\n";
					}
				}
				else
				{
					if (drv_drvBadgeNum >> 8 != file_drvType)  // if it's not same
					{
						// Shifting by 9 drops the lowest bit of the code, so codes that differ
						// only in that bit count as one family.
						if (drv_drvBadgeNum >> 9 == file_drvType >> 1) // if control type is within same families (ie, CLM-Regen, CLM-non-regen)
						{
							errors=errors+Notification.GetFormattedString("UpdateDriveTypeMatchFailed") + "\r\n";
						}
						else // otherwise different manufacturers which are incompatible
						{
							errors=errors+Notification.GetFormattedString("UpdateDriveBadgeMatchFailed") + "\r\n";
						}
					}
				}
			

				// check serialnumber only when it's asked
				if (file_serialNumFlag !=0)
				{
					if (file_serialNumFlag != drv_drvSN)
					{
						errors=errors+Notification.GetFormattedString("UpdateFileSerialNumMatchFailed") + "\r\n";
					}
					else
						if ((file_drv_format !=0 ) && ( file_drv_format != drv_dsptype))  //  if  the module type is not CLSM4 , don't bother
						{
							errors=errors+Notification.GetFormattedString("UpdateFileSerialNumMatchFailed") + "\r\n";
						}
				}
			
				// Unlike the text I/O check, the minimum is enforced even when it is 0.
				if (drv_drvSoftVer < file_minimumAllowedVersion)
				{
					errors=errors + Notification.GetFormattedString("UpdateDriveMinimumFirmwareMatchFailed",file_minimumAllowedVersion/100,((decimal)drv_drvSoftVer)/100) + "\r\n";															
				}
			
				if (drv_drvSoftVer > file_maximumAllowedVersion  && file_maximumAllowedVersion !=0)
				{
					errors=errors + Notification.GetFormattedString("UpdateDriveMaximumFirmwareMatchFailed",
														file_maximumAllowedVersion /100 ,
														((decimal)drv_drvSoftVer)/100) + "\r\n";															
				}
			}
			catch
			{
				// Any parse failure adds a message, so the method returns false; messages gathered
				// before the failure are kept.
				errors=errors+"\r\n"+Notification.GetFormattedString("UpdateParseDataFailed");
			}

			return errors=="";
		}

		/// <summary>
		/// Maps each of five three-letter codes to an even badge number from 2 to 10. Any other
		/// string, including null, gives 0, which fails to match any nonzero drive badge.
		/// </summary>
		private int GetDriveBadgeNo(string driveOEM)
		{
			int badgeNo = 0;
			switch (driveOEM)
			{
				case "SEW":
					badgeNo = 2;
					break;
				case "XYL":
					badgeNo = 4;
					break;
				case "EAT":
					badgeNo = 6;
					break;
				case "ABB":
					badgeNo = 8;
					break;
				case "BEI":
					badgeNo = 10;
					break;
			}
			return badgeNo;
		}

		/// <summary>
		/// E3 drives never show this warning and are never reported as VSS; both outputs are
		/// constant.
		/// </summary>
		public override bool ShowVSSWarning(InfoMessage drive, string driveInfo, int fileVersion, out bool isVSS)
		{
			isVSS = false;
			return false;
		}
	}
}
