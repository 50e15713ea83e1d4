using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Windows.Forms;
using System.Globalization;

namespace DriveSupport
{
	/// <summary>
	/// Drive Description
	/// This class descript the drive
	/// including drive definition, drive code, drive monitoring parametrt set, parameter set,
	/// etc.
	/// </summary>
	public partial class Drive
	{
		#region Private class constant

		private const int E2_BULK_TRANSFER_SIZE = 85;
		private const int BULK_TRANSFER_SIZE = 303;
		private const int E3_BULK_TRANSFER_SIZE = 112;
		private const int E3_VISIBILITY_START = 81;
		/// <summary>
		/// Five past E3_VISIBILITY_START, which is 86.
		/// </summary>
		private const int E3_VISIBILITY_GROUP0_START = 81 + 5;
		private const int E3_NAME_START = 91;
		private const int OPTISTICK_MEM_OFFSET = 10;
		private const int BULK_TRANSFER_VISIBILITY_START = 256;
		private const int BULK_TRANSFER_VISIBILITY_GROUP0_START = 272;
		private const int BULK_TRANSFER_NAME_START = 280;
        private const int USER_PARAM_LENGTH = 11;

		#endregion

		#region Private and Protected Data Members

		protected DriveDefinition definition;
        protected int driveTypeCode = -1;
		protected int driveCode;
		protected int driveSubCode;
		private string currentLang = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

		/// <summary>
		/// Used as a bit mask on the drive code (64 = 0x40) when the rating text decides between
		/// one and three input phases.
		/// </summary>
		private const int totalCommsTime = 64;

		//The digital input parameter index, used for display in Drive Monitor
		private int DigitalInputParamIndex = 13;

		private const int minSpeedReadThreshold = 10;
		private int CommsErrorCounter = 0;

		/// <summary>
		/// Flat list of pairs: a Unicode code point followed by the display code for that
		/// character. The length must stay even so that every code point keeps its partner.
		/// </summary>
		private int[] OLEDCodes = new int[] {
         0x410, 0x41,	//	А 
         0x430, 0x61,	//	а  
         0x411, 0x82,	//	Б  
         0x431, 0x83,	//	б  
         0x412, 0x42,	//	В  
         0x432, 0x84,	//	в  
         0x413, 0x85,	//	Г 
         0x433, 0x72,	//	г 
         0x414, 0x86,	//	Д 
         0x434, 0x87,	//	д 
         0x415, 0x45,	//	Е 
         0x435, 0x65,	//	е 
         0x416, 0x88,	//	Ж 
         0x436, 0x89,	//	ж 
         0x417, 0x8A,	//	З 
         0x437, 0x8B,	//	з 
         0x418, 0x91,	//	И 
         0x438, 0x92,	//	и
         0x419, 0x93,	//	Й 
         0x439, 0x94,	//	й 
         0x41a, 0x4b,	//	К 
         0x43a, 0x95,	//	к 
         0x41b, 0x96,	//	Л 
         0x43b, 0x97,	//	л
         0x41c, 0x4d,	//	М 
         0x43c, 0x98,	//	м
         0x41d, 0x48,	//	Н 
         0x43d, 0x99,	//	н 
         0x41e, 0x4f,	//	О 
         0x43e, 0x6f,	//	о 
         0x41f, 0x9a,	//	П 
         0x43f, 0x9b,	//	п 
         0x420, 0x50,	//	Р 
         0x440, 0x70,	//	р 
         0x421, 0x43,	//	С 
         0x441, 0x63,	//	с 
         0x422, 0x54,	//	Т 
         0x442, 0x9c,	//	т 
         0x443, 0x79,	//	у 
         0x423, 0x79,	//	У 
         0x424, 0xa1,	//	Ф  
         0x444, 0xa2,	//	ф  
         0x425, 0x58,	//	Х 
         0x445, 0x78,	//	х  
         0x426, 0xa3,	//	Ц 
         0x446, 0xa4,	//	ц 
         0x427, 0xa5,	//	Ч 
         0x447, 0xa6,	//	ч  
         0x428, 0xa7,	//	Ш  
         0x448, 0xa8,	//	ш 
         0x429, 0xa9,	//	Щ  
         0x449, 0xaa,	//	щ  
         0x44a, 0xab,	//	ъ
         0x42a, 0xab,	//	Ъ
         0x44b, 0xac,	//	ы
         0x42b, 0xac,	//	Ы 
         0x42c, 0x62,	//	Ь 
         0x44c, 0xd0,	//	ь  
         0x42d, 0xae,	//	Э  
         0x44d, 0xaf,	//	э  
         0x42e, 0x8e,	//	Ю 
         0x44e, 0x9e,	//	ю  
         0x42f, 0xd7,	//	Я  
         0x44f, 0xf7,	//	я   
         0x401, 0x45,	//	Ё  
         0x451, 0x65,	//	ё   
         0x11e, 0xba,	//	Ğ  
         0x11f, 0xbb,	//	ğ  
         0x130, 0xbd,	//	İ  
         0x131, 0xbc,	//	ı  
         0x15e, 0xbe,	//	Ş  
         0x15f, 0xbf,	//	ş  
         0x104, 0xb0,	//	Ą  
         0x105, 0xb1,	//	ą  
         0x106, 0xb2,	//	Ć  
         0x107, 0xb3,	//	ć  
         0x118, 0xb4,	//	Ę  
         0x119, 0xb5,	//	ę  
         0x141, 0xb6,	//	Ł  
         0x142, 0xb7,	//	ł  
         0x143, 0xb8,	//	Ń  
         0x144, 0xb9,	//	ń  
         0x15a, 0xba,	//	Ś  
         0x15b, 0xbb,	//	ś  
         0x179, 0xbc,	//	Ź  
         0x17a, 0xbd,	//	ź  
         0x17b, 0xbe,	//	Ż  
         0x17c, 0xbf,	//	ż  
         };

		// Comms between PC and drive (connected thru Ethernet/ USB/ RS232 by OptiStick etc)
		protected bool sendParamFlag;//whether it is the first time accessing parameters
		

		protected bool isUpdateGroup0Ongoing;
		/// <summary>
		/// A new drive has no group update running, so both "finished" flags start true.
		/// </summary>
		protected bool isUpdateGroup0Finished = true;
		protected bool isUpdateCurrentGroupOngoing;
		protected bool isUpdateCurrentGroupFinished = true;
		protected bool commsThreadOngoing;

		protected bool isRealtimeCommsOngoing = true;
		
		protected bool isOnline;
		
		//read parameters
		protected bool readGroup1To9;
		protected bool readGroup0;//update group0 or other groups
		protected bool updateValueToDrive;//true if value is to be updated rather than read
		protected int currentParamValue;
		protected int currentParamSubIndex = 1;
		protected int currentGroupIndex = 1;//current group to be read either continously or on interval
		protected int currentUpdateGroupIndex = 1;//current group to be updated
		
		protected Parameter currentParam;

		protected bool isDefaultOnlineData = true;//Drive address, plc lock-----Platform Data-----e.g. all data are "255"
		protected bool isDriveStatusChecked;//true if drive status is transfered from drive to online		
		

		protected string driveName = "";//drive name
		protected bool isDriveInExt24V;//true if drive is in Ext24V and false if drive is in full power		
		
		protected int numThreadsReadingFromDrive;
		protected bool isConnected;//hide/show message on Drive selection window
		protected int terminalStatus;
		protected bool isOffConnected;


		private string errorMessage = "";//error message for drive paramters
		protected bool cancelTriggerDataRead;//cancel the trigger data read if dialog is cancelled
		
		
		#endregion


		#region Public Event Members

		// Event:	DriveNameChanged - fires when the drive or network name has changed, either
		//			as a user request or through scanning. The code is listening on this event in order
		//			for the xml meta data to be updated if the drive's name has changed.
        private DriveNameChangeHandler driveNameChanged;
        public event DriveNameChangeHandler DriveNameChanged { add { driveNameChanged += value; } remove { driveNameChanged -= value; } }


		// Event:	AddressChanged - fires when the drive's address has changed, either
		//			as a user request or through a change in e.g. the DIP switches.
		// Notifier: Drive.Address
        private AddressChangeHandler addressChanged;
        public event AddressChangeHandler AddressChanged { add { addressChanged += value; } remove { addressChanged -= value; } }


		// Event:	Ex24VModeChanged - fires when the drive goes into EX24V mode or changes back
		//			from EX24V mode. Usign External Polarity devices when the drive is NOT in EX24V mode
		//			will cause a wiring incompatibility => use this event to get a warning -
		//			must be displayed in another way?
        private Ex24VModeChangeHandler ex24VModeChanged;
        public event Ex24VModeChangeHandler Ex24VModeChanged { add { ex24VModeChanged += value; } remove { ex24VModeChanged -= value; } }


		// Event:	DriveCommsLossChanged - fires when connection with the drive is lost/back
        private DriveCommsLossHandler driveCommsLossChanged;
        public event DriveCommsLossHandler DriveCommsLossChanged { add { driveCommsLossChanged += value; } remove { driveCommsLossChanged -= value; } }

		//speed unit changes
        public event SpeedUnitChangeHandler SpeedUnitChanged;

		//error message changes
        private ErrorMsgChangeHandler errorMsgChanged;
        public event ErrorMsgChangeHandler ErrorMsgChanged { add { errorMsgChanged += value; } remove { errorMsgChanged -= value; } }

		//trigger data is available;
        private TriggerDataReadyChangedHandler triggerDataValidChanged;
        public event TriggerDataReadyChangedHandler TriggerDataValidChanged { add { triggerDataValidChanged += value; } remove { triggerDataValidChanged -= value; } }

		// Event:	ConnectionStateChanged - fires when connection with drive changed
		//			in the driveSelection, then used to update the connection state in driveModel
        private ConnectionStateChangedEventHandler connectionStateChanged;
        public event ConnectionStateChangedEventHandler ConnectionStateChanged { add { connectionStateChanged += value; } remove { connectionStateChanged -= value; } }

		// Event:	OnlineStateChanged - fires when go online/offline in the driveSelection
		//			then used to update the UI
        private OnlineStateChangedEventHandler onlineStateChanged;
        public event OnlineStateChangedEventHandler OnlineStateChanged { add { onlineStateChanged += value; } remove { onlineStateChanged -= value; } }

		//Event: ParameterSetUpdated - fires when any parameter value is updated
        private ParameterSetUpdatedHandler parameterSetDataChanged;
        public event ParameterSetUpdatedHandler ParameterSetDataChanged { add { parameterSetDataChanged += value; } remove { parameterSetDataChanged -= value; } }

		//Event: VisibilityParamChanged - fires when data read complete and the data plays an important role for updating other groups
        private VisibilityParamChangeHandler groupVisibilityChanged;
        public event VisibilityParamChangeHandler GroupVisibilityChanged { add { groupVisibilityChanged += value; } remove { groupVisibilityChanged -= value; } }

        public event ReadUserParameterStateChangedEventHandler UserParamStateChanged;

		#endregion

		#region Private and Protected Property Members.

		private bool dummyDrive = true;

        private bool readUserParam;

        private bool showUserParam;
        private bool isCopiedParam;

        private int userPLCParam;

        protected ReadParameterValue[] paramListFromDrive;
        protected ReadParameterValue[] paramFromDriveE2, paramFromDriveE3;

		public List<ParameterGroup> driveParams;

		protected Parameter addressParam;

		private parameterSet pSet;

		/// <summary>
		/// The default source is NonNetwork, so a drive with no PLC gets the "no PLC" line in its
		/// description.
		/// </summary>
		private DriveDataSource driveDataSource = DriveDataSource.NonNetwork;

		private PowerType drivePowerUnits;
		/// <summary>
		/// Setting DriveSpeedUnit to the value it already holds raises no event.
		/// </summary>
		private int driveSpeedUnit = -1;	//drive speed unit, -1 is undefined, 0 is rpm, 1 is Hz

		/// <summary>
		/// optistick version
		/// </summary>
		private int optistickVersion = 0;

		private DriveSupport driveSupport;

		

		#endregion


		#region Constructor
		/// <summary>
		/// Sets the power units and loads the parameter set first. The PLC, monitor and scope parts
		/// are then built only for the sections the definition provides.
		/// </summary>
		public Drive(DriveDefinition driveDef, int driveCode, DriveSupport driveSupport, PowerType units, int subCode)
		{
			
			definition = driveDef;
			this.driveCode = driveCode;
			this.driveSubCode = subCode;
			this.driveSupport = driveSupport;
			DrivePowerUnits = units;			
			LoadParameterSetDefintion();
			
			if (definition.plcDescriptions != null)
			{
				// Created only when the definition has PLC descriptions, so container stays null
				// for drives without them.
				container = new PlcContainer(definition, OLEDCodes);
			}

			if (definition.monitor != null)
			{
				LoadMonitorDefinition();
			}
			if (definition.scope != null)
			{
				// Must run before ScopeProperty is built, because the property object takes
				// scopeSet.
				LoadScopeDefinition();
				scopeProperties = new ScopeProperty(scopeSet);
				// The item and trip code lists exist only when the definition has a scope section.
				// The reload path checks the same condition before touching them.
				scopeItemList = new LoggableItemList(this);
				scopeTripCodeList = new LoggingTripCodeList(this);

			}

			// A one-character name holding 0xFF, the same 255 placeholder described for default
			// online data.
			driveName = '\x00FF' + "";

			// Replaces the default of 13 with a value from the text resources. Convert.ToInt16
			// throws if that text is not a number that fits in an Int16.
			DigitalInputParamIndex = Convert.ToInt16(Notification.GetFormattedString("DriveMonitorDigitalParamIndex"));
		}

		#endregion


		public void ReloadDriveSupportFile()
		{			
			// Record the culture now in effect before the texts are reloaded.
			this.currentLang = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
			//parameters
			ReLoadParameterSetDefintion();
			//monitor
			if (definition.monitor != null)
			{
				ReLoadMonitorDefinition();
			}
			//scope
			if (definition.scope != null)
			{
				// scopeSet is reloaded before the lists copy their descriptions from it, so the
				// lists get the new texts.
				ReLoadScopeDefinition();
				scopeItemList.UpdateItemDefinitionDescription(scopeSet);
				scopeTripCodeList.UpdateItemDefinitionDescription(scopeSet);
			}			
		}

		public void ReloadDriveSupportFileForPLC()
		{
			this.currentLang = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
			if (definition.plcDescriptions != null)
			{
				ReloadPLCDefinition();
			}
		}

		public int DriveSpeedUnit
		{
			get
			{
				return driveSpeedUnit;
			}

			set
			{
				// The event fires only on an actual change. Values are -1 undefined, 0 rpm and 1
				// Hz.
				if (driveSpeedUnit != value)
				{
					driveSpeedUnit = value;
					if (SpeedUnitChanged != null)
					{
						SpeedUnitChanged(driveSpeedUnit);
					}
				}
			}
		}

		public PowerType DrivePowerUnits
		{
			get
			{
				return drivePowerUnits;
			}

			set
			{
				drivePowerUnits = value;
			}
		}

		public int OptiStickVersion
		{
			get
			{
				return optistickVersion;
			}

			set
			{
				optistickVersion = value;
			}
		}

		public DriveSupport DriveSupport
		{
			get { return driveSupport; }
		}
		
		public DriveDefinition Definition
		{
			get
			{
				return definition;
			}
		}
		
		public string DriveType
		{
			get
			{
				if (definition != null)
				{
					return definition.driveID;
				}
				else
				{
					// Any access through the type name throws when no definition is set, instead
					// of returning null.
					throw new Exception("no drive definition");
				}
			}
		}

		public int DriveCode
		{
			get
			{
				return driveCode;
			}
		}

		public int DriveSubCode
		{
			get
			{
				return driveSubCode;
			}
		}

		public bool IsDriveCtrlModeHandled { get; set; }

		public int DriveTypeCode
		{
			get
			{
				// The parsed code is cached only when it is positive. -1 means not yet parsed, and
				// a result of 0 or below is parsed again on every read.
				if (driveTypeCode > 0)
				{
					return driveTypeCode;

				}
				else
				{
					driveTypeCode = DriveSupport.ParseHexValue(this.Definition.driveTypeCode);
					return driveTypeCode;
				}
			}
		}

		public string DriveCommsProtocol
		{
			get
			{
				if (definition != null)
				{
					return definition.driveCommsProtocol;
				}
				else
				{
					throw new Exception("no drive definition");
				}
			}
		}

		public object DriveIcon()
		{
			driveCodeType driveCodeSet = null;
			// The formatted code is compared as an exact string against the definition's entries.
			string driveCode = Notification.GetFormattedString("DriveDescriptionCode", this.driveCode);
            // Matches on the code only and ignores driveSubCode. Only paramSet[0] is searched, and
            // the first matching entry wins.
            foreach (driveCodeType driveCodeType in definition.paramSet[0].driveCode)
            {
                if (driveCodeType.code == driveCode)
				{
					driveCodeSet = driveCodeType;
					break;
				}
			}

			if (driveCodeSet != null && definition.driveIcons != null)
			{
				foreach (driveIconImage driveIconImage in definition.driveIcons)
				{
					// A driveSize of -1 matches any size. Icons are tried in list order, so an
					// earlier -1 entry hides a later size-specific one.
					if (driveIconImage.driveSize == -1 || driveIconImage.driveSize == driveCodeSet.size)
					{
						return driveIconImage.icon;
					}
				}
			}
			
			// Fallback when the code is not listed, when no icon list exists, or when no icon
			// matches the size.
			return definition.driveIcon;
		}

		public string DriveTypeText()
		{
			driveCodeType driveCodeSet = null;
			string driveCode = Notification.GetFormattedString("DriveDescriptionCode", this.driveCode);
            foreach (driveCodeType driveCodeType in definition.paramSet[0].driveCode)
            {
                if (driveCodeType.code == driveCode && driveCodeType.subCode == driveSubCode)
				{
					driveCodeSet = driveCodeType;
					break;
				}
			}

			// Returns the text "ERROR" rather than null when no entry matches both code and
			// subcode, so callers always get a string.
			if (driveCodeSet == null)
			{
				return "ERROR";
			}
			
			return (Notification.GetFormattedString("driveSizeName") + " " + driveCodeSet.size + "  " + definition.driveID);
		}

		public string DriveRatingText()
		{
			driveCodeType driveCodeSet = null;
			string driveCode = Notification.GetFormattedString("DriveDescriptionCode", this.driveCode);
            foreach (driveCodeType driveCodeType in definition.paramSet[0].driveCode)
            {
                // Unlike the other lookups, this one compares parsed numeric values, so codes that
                // differ only in their hex spelling still match. The subcode must also be equal.
                if (DriveSupport.ParseHexValue(driveCodeType.code) == DriveSupport.ParseHexValue(driveCode) && driveCodeType.subCode == driveSubCode)
				{
					driveCodeSet = driveCodeType;
					break;
				}
			}

			if (driveCodeSet == null)
			{
				return "ERROR";
			}

			string numSelection = "";
			// Bit 0x40 (64) of the parsed drive code picks the phase count shown. For example,
			// 0x46 & 0x40 = 0x40 gives "1", and 0x26 & 0x40 = 0 gives "3". DriveRating applies the
			// same test, so the two texts must change together.
			if ((DriveSupport.ParseHexValue(driveCodeSet.code) & totalCommsTime) == totalCommsTime)
			{
				numSelection = "1" + Notification.GetFormattedString("newDriveInputPhaseTitle");
			}
			else
			{
				numSelection = "3" + Notification.GetFormattedString("newDriveInputPhaseTitle");
			}
			if (PowerType.kW == DrivePowerUnits)
			{
				return ((driveCodeSet.voltage_kW + "V " + numSelection + "  " + driveCodeSet.power_kW + Notification.GetFormattedString("newDrivePowerUnitKw")));
			}
			if (PowerType.HP == DrivePowerUnits)
			{
				return ((driveCodeSet.voltage_HP + "V " + numSelection + "  " + driveCodeSet.power_HP + Notification.GetFormattedString("newDrivePowerUnitHp")));
			}
			// Thrown when DrivePowerUnits is neither kW nor HP. The same rule holds in
			// DriveDescription and DriveRating.
			throw new ArgumentException();
		}

		/// <summary>
		/// Get drive description for DriveEditor Form's DriveSelection=>DriveIcon.ToolTip
		/// </summary>
		/// <returns>
		/// One stander way to describ the drive
		/// </returns>
		public string DriveDescription()
		{
			driveCodeType driveCodeSet = null;
			string driveCode = Notification.GetFormattedString("DriveDescriptionCode", this.driveCode);
            foreach (driveCodeType driveCodeType in definition.paramSet[0].driveCode)
            {
                if (driveCodeType.code == driveCode && driveCodeType.subCode == driveSubCode)
				{
					driveCodeSet = driveCodeType;
					break;
				}
			}

			if (driveCodeSet == null)
			{
				return "ERROR";
			}

			if (PowerType.kW == DrivePowerUnits)
			{
				return (definition.driveID + " " 
						+ Notification.GetFormattedString("driveSizeName") + " " 
						+ driveCodeSet.size + " " 
						+ driveCodeSet.voltage_kW + "V " 
						+ driveCodeSet.power_kW + Notification.GetFormattedString("newDrivePowerUnitKw") + " ");
			}
			if (PowerType.HP == DrivePowerUnits)
			{
				return (definition.driveID + " " 
						+ Notification.GetFormattedString("driveSizeName") + " " 
						+ driveCodeSet.size + " " 
						+ driveCodeSet.voltage_HP + "V " 
						+ driveCodeSet.power_HP + Notification.GetFormattedString("newDrivePowerUnitHp") + " ");
			}
			throw new ArgumentException();
		}

		/// <summary>
		/// Get drive rating for DriveEditor Form's DriveSelection=>DriveIcon.ToolTip
		/// </summary>
		/// <returns>
		/// One stander way to descript the drive rating
		/// </returns>
		public string DriveRating()
		{
			driveCodeType driveCodeSet = null;
			string driveCode = Notification.GetFormattedString("DriveDescriptionCode", this.driveCode);
            foreach (driveCodeType driveCodeType in definition.paramSet[0].driveCode)
            {
                if (driveCodeType.code == driveCode && driveCodeType.subCode == driveSubCode)
				{
					driveCodeSet = driveCodeType;
					break;
				}
			}

			if (driveCodeSet == null)
			{
				return "ERROR";
			}

			string numSelection = "";
			if ((DriveSupport.ParseHexValue(driveCodeSet.code) & totalCommsTime) == totalCommsTime)
			{
				numSelection = "1" + Notification.GetFormattedString("newDriveInputPhaseTitle");
			}
			else
			{
				numSelection = "3" + Notification.GetFormattedString("newDriveInputPhaseTitle");
			}
			if (PowerType.kW == DrivePowerUnits)
			{
				return (driveCodeSet.voltage_kW + "V " + numSelection + " " + driveCodeSet.power_kW + Notification.GetFormattedString("newDrivePowerUnitKw"));
			}
			if (PowerType.HP == DrivePowerUnits)
			{
				return (driveCodeSet.voltage_HP + "V " + numSelection + " " + driveCodeSet.power_HP + Notification.GetFormattedString("newDrivePowerUnitHp"));
			}
			throw new ArgumentException();
		}

		/// <summary>
		/// String with drive description and version
		/// </summary>
		public string DriveDescriptionWithVersion()
		{
            string result = Notification.GetFormattedString("driveSelectionDriveType") + " " + definition.driveID + "\r\n"
                            + Notification.GetFormattedString("driveSelectionDriveRating") + " " + DriveRating() + "\r\n"
                            + Notification.GetFormattedString("driveSelectionDriveFirmware") + " " + definition.firmwareVersion;

			if (SupportsPlc)
			{
				// The two branches differ only in whether the PLC ID line follows the security
				// line.
				if (driveSupport.DriveDisplayPlcID)
				{
					if (DriveHasPlc)
					{
						result += "\r\n" + Notification.GetFormattedString("driveSelectionDrivePlcSecurity") + " "
                                + (DriveHasLockedPlc ? Notification.GetFormattedString("driveSelectionDrivePlcSecurityOn") : Notification.GetFormattedString("driveSelectionDrivePlcSecurityOff"))
						        + "\r\n" + Notification.GetFormattedString("driveSelectionDrivePlcId") + " " + string.Format("{0:D4}", DrivePlcID);
					}
					else if (driveDataSource == DriveDataSource.NonNetwork)
					{
						result += "\r\n" + Notification.GetFormattedString("driveSelectionDriveNoPlc");
					}
				}
				else
				{
					if (DriveHasPlc)
					{
                        result += "\r\n" + Notification.GetFormattedString("driveSelectionDrivePlcSecurity") + " "
                                + (DriveHasLockedPlc ? Notification.GetFormattedString("driveSelectionDrivePlcSecurityOn") : Notification.GetFormattedString("driveSelectionDrivePlcSecurityOff"));
					}
					else if (driveDataSource == DriveDataSource.NonNetwork)
					{
                        result += "\r\n" + Notification.GetFormattedString("driveSelectionDriveNoPlc");
					}
				}
			}
			// The scope state line needs both scope and trigger control support.
			if (SupportsScope && SupportsScopeTriggerControl)
			{
				if (DriveHasTriggerData)
				{
                    result += "\r\n" + Notification.GetFormattedString("driveSelectionDriveScopeReady");
				}
				else
				{
                    result += "\r\n" + Notification.GetFormattedString("driveSelectionDriveScopeNoData");
				}
			}
			if (DriveDataSource == DriveDataSource.OptiStick && OptiStickVersion > 0)
			{
                // The version is held in hundredths, so 123 is shown as "1.23". It is shown only
                // for an OptiStick source with a version above 0.
                result += "\r\n" + Notification.GetFormattedString("optistickVersion", Notification.GetFormattedString("optiStickName")) + " " + string.Format("{0:F2}", (OptiStickVersion / 100d));
			}
			return result;
		}

		/// <summary>
		/// Same text as DriveDescription, including its trailing space.
		/// </summary>
		public string DriveDescriptionWithoutVersion()
		{
			return DriveDescription();
		}

		/// <summary>
		/// Firmware version of the drive
		/// </summary>
		public decimal DriveFirmwareVersion
		{
			get
			{
				return definition.firmwareVersion;
			}
		}

		/// <summary>
		/// Address of the drive
		/// </summary>
		public int Address
		{
			get
			{
				// Each read refreshes the cached address from the address parameter. Without that
				// parameter the address is reported as -1.
				if (addressParam != null)
				{
					address = addressParam.GetInternalValue(0);
					return this.address;
				}
				return -1;
			}
			set
			{
				// Without an address parameter the new value is dropped and no event fires.
				if (addressParam != null)
				{
					// Compared against the cached field, which is refreshed only by the getter.
					// AddressChanged fires only when the value differs.
					if (address != value)
					{
						address = value;
						addressParam.SetInternalValue(0, value);
						if (null != addressChanged)
                        {
							addressChanged(this);
                        }
					}
				}
			}
		}
        /// <summary>
        /// Value used until the address parameter is read.
        /// </summary>
        private int address = 1; // 1 is the default address
		
		public bool DummyDrive
		{
			get
			{
				return dummyDrive;
			}
			set
			{
				dummyDrive = value;
			}
		}
		
		public bool ReadUserParam
		{
			get { return readUserParam; }
			set
			{
				// UserParamStateChanged fires only on a change and passes this drive as sender.
				if (value != readUserParam)
				{
					readUserParam = value;
					if (UserParamStateChanged != null)
					{
						UserParamStateChanged(this, readUserParam);
					}
				}
			}
		}

		public bool ShowUserParam
		{
			get { return showUserParam; }
			set
			{
				if (value != showUserParam)
				{
					showUserParam = value;					
				}
			}
		}

		public bool IsCopiedParam
		{
			get { return isCopiedParam; }
			set
			{
				if (value != isCopiedParam)
				{
					isCopiedParam = value;
				}
			}
		}

		public int UserPLCParam
		{
			get { return userPLCParam; }
			set
			{
				if (value != userPLCParam)
				{
					userPLCParam = value;
				}
			}
		}

		public ReadParameterValue[] ParamListFromDrive
		{
			get
			{
				return paramListFromDrive;
			}
			set
			{
				paramListFromDrive = value;
			}
		}

		public ReadParameterValue[] ParamFromDriveE2
		{
			get
			{
				return paramFromDriveE2;
			}
		}

		public ReadParameterValue[] ParamFromDriveE3
		{
			get
			{
				return paramFromDriveE3;
			}
		}

		#region	PLC

        public event PlcStateChangeHandler ParamListFromDriveChanged;

		private bool allowPropagationOfChanges = false;

		private PlcContainer container;

		private bool driveHasPlc;

		private int drivePlcID;

		private bool driveHasLockedPlc;

		#endregion

		#region Scope

		public double driveScopeInterval;
		private DriveComms scopeComms;

		private bool driveHasTriggerData = false;
		private bool driveHasTriggerSetting = false;		
		private scopeDefinition scopeSet;
        private ScopeProperty scopeProperties;
		private LoggableItemList scopeItemList;
		private LoggingTripCodeList scopeTripCodeList;
		#endregion
		#region Monitor
        public event MonitorUpdatedHandler MonitorParamUpdated;

        private MonitorUpdatedHandler monitorDataChanged;
        private MonitorEnableHandler monitorEnableChanged;
        private PlcStateChangeHandler plcStateChanged;

		private monitorDefinition monitorSet;
		private MonitorVariable[] monitorVariables;	
		private MonitorDriveControl monitorDriveControl;
		private int minSpeedReadCount = 0;

		private bool isMonitorEnable = false;

		#endregion
	}
}
