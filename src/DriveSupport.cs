using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Threading;
using System.Globalization;

namespace DriveSupport
{
	/// <summary>
	/// Main class for drive support.  Used to create Drive instances, search for connectable drives and connect and update parameters.
	/// </summary>
	public partial class DriveSupport
	{
		#region Constructors

		/// <summary>
		/// Constructor default
		/// </summary>
		public DriveSupport()
		{
            // One list is kept per DriveActiveMode, indexed by the enum value. The Drives property
            // picks one of them, so the array needs DRIVE_MODE_MAX slots and each mode used by
            // Drives needs its own list.
            drives = new List<Drive>[(int)DriveActiveMode.DRIVE_MODE_MAX];
			drives[(int)DriveActiveMode.DRIVE_OFFLINE] = new List<Drive>();
			drives[(int)DriveActiveMode.DRIVE_ONLINE] = new List<Drive>();
			drives[(int)DriveActiveMode.DRIVE_PLC] = new List<Drive>();
			drives[(int)DriveActiveMode.DRIVE_MONITOR] = new List<Drive>();
            drives[(int)DriveActiveMode.DRIVE_SCOPE] = new List<Drive>();

			// setup serial port to last port used
			this.CommunicationType = global::DriveSupport.Properties.Settings.Default.CommsType;            
			// The last comms type and port are restored from user settings. CommunicationType is
			// set first because GetNewCommsObject below chooses its class from it.
			string port = global::DriveSupport.Properties.Settings.Default.SerialPort;

            // With no saved port, COM1 is used, so a port object is created before the first comms
            // object is built.
            if (port != null)
                this.SetCommPort(port);
            else
                this.SetCommPort("COM1");

            // A comms object is built and closed at once so that comms holds an object before any
            // later method calls comms.Close().
            comms = GetNewCommsObject("P2");
             
			try
			{
				comms.Close();
			}
			catch { }

            try
            {
                // SUPPORT_P_DRIVE is static and may already have been set through SupportPDrive.
                // Only the three listed spellings enable P drives; any other text, or null,
                // disables them.
                if (SUPPORT_P_DRIVE == "True" || SUPPORT_P_DRIVE == "true" || SUPPORT_P_DRIVE == "TRUE")
                    this.IsPDriveSupported = true;
                else
                    this.IsPDriveSupported = false;
            }
            catch { this.IsPDriveSupported = false; }
        }

        #endregion Constructors
        #region Delegates

        /// <summary>
        /// used to provide event handling
        /// </summary>
        /// <param name="isOnline">state of the connection</param>
        public delegate void OnlineStateChangedEventHandler(bool isOnline);
        /// <summary>
        /// used to provide event handling
        /// </summary>
        /// <param name="isScanningFinished">state of finding all drives</param>
        public delegate void ScanningStateChangedEventHandler(bool isScanningFinished);

        #endregion Delegates

        #region Event Handlers

        /// <summary>
        /// Event handler for when the drive generation is changed due to finding a drive of a higher generation (e1 < e2)
        /// </summary>
        public event DriveGenerationChangedEventHandler DriveGenerationChanged
        {
            // Custom accessors keep the handlers in private delegate fields, so this class can
            // null-check and invoke them directly when raising the events.
            add { _driveGenerationChanged += value; }
            remove { _driveGenerationChanged -= value; }
        }
        /// <summary>
        /// Event handler for when the connection to a range of drives is opened
        /// </summary>
        public event OnlineStateChangedEventHandler OnlineStateChanged
        {
            add { _onlineStateChanged += value; }
            remove { _onlineStateChanged -= value; }
        }
        /// <summary>
        /// Event handler for the finding of a range of connectable drives is completed
        /// </summary>
        public event ScanningStateChangedEventHandler ScanningStateChanged
        {
            add { _scanningStateChanged += value; }
            remove { _scanningStateChanged -= value; }
        }
        /// <summary>
        /// Event handler for when a range of connectable drives changes, or a search for drives starts/stops
        /// </summary>
        public event DriveListChangedHandler DriveListChanged
        {
            add { _driveListChanged += value; }
            remove { _driveListChanged -= value; }
        }
        /// <summary>
        /// Event handler for when a connectable drive changes, or a search for drives starts/stops
        /// </summary>
        public event ScopeDriveListChangedHandler ScopeDriveListChanged
        {
            add { _ScopeDriveListChanged += value; }
            remove { _ScopeDriveListChanged -= value; }
        }

        #endregion Event Handlers

        #region Private Member Data

        /// <summary>
        /// These statics are written through instance setters but are shared by every DriveSupport
        /// instance in the process. The badge values feed the drive type checks.
        /// </summary>
        public static string APP_NAME;
        public static string DEFAULT_DRIVE_TYPE;
        public static string SUPPORT_P_DRIVE;
        public static int FIRMWARE_BADGE;
        public static int FIRMWARE_BADGE_E2_MIN;
        public static int FIRMWARE_BADGE_E2_MAX;
        public static int FIRMWARE_BADGE_C2;
        public static string FIRMWARE_MANF;

        protected List<Drive>[] drives;
        private List<string> portNames;
        private int currentSelectedGroup = 1;
        private CommsType communicationType = CommsType.WIRED;
        /// <summary>
        /// Timer period in milliseconds. With threadMaxAliveDuration of 8, a comms thread counts as
        /// lost after more than 8 ticks, about 4.5 s.
        /// </summary>
        private int realTimeTimerInterval = 500;
        private int threadMaxAliveDuration = 8;
        private int threadTimerCount;
        private bool monitorIsRunning;
        private Thread UpdateUserControlThread;
        /// <summary>
        /// Start times of the last two passes of the monitor loop, as Environment.TickCount values.
        /// </summary>
        private long lastTime0;
        private long lastTime1;

        private DriveGenerationChangedEventHandler _driveGenerationChanged;
        private OnlineStateChangedEventHandler _onlineStateChanged;
        private ScanningStateChangedEventHandler _scanningStateChanged;
        private DriveListChangedHandler _driveListChanged;
        private ScopeDriveListChangedHandler _ScopeDriveListChanged;

        #endregion Private Member Data

        #region Public Member Data

        /// <summary>
        /// port that the drives are connected to
        /// </summary>
        public SerialPortWrapper serialPort;

        /// <summary>
        /// timer used to update the parameters of the connected drives
        /// </summary>
        public System.Windows.Forms.Timer realTimeTimer;

        /// <summary>
        /// current communications object
        /// </summary>
        public DriveComms comms;

        #endregion Public Member Data

        #region Property Accessors

        /// <summary>
        /// Name of the application using the Drive Support DLL
        /// </summary>
        public string AppName
        {
            set
            {
                APP_NAME = value;
            }
        }
        /// <summary>
        /// set or get the default drive type shipped with the users current firmware
        /// Example: 0x1011
        /// </summary>
        public string DefaultDriveType
        {
            set
            {
                DEFAULT_DRIVE_TYPE = value;
            }
        }
        /// <summary>
        /// retrieve the drives currently in use
        /// </summary>
        protected List<Drive> Drives
        {
            // The flags are checked in this order, so PLC mode wins over online, online over
            // monitor, and monitor over scope. Changing a flag switches the list that every helper
            // below works on.
            get
            {
                if (this.IsPlcMode)
                    return drives[(int)DriveActiveMode.DRIVE_PLC];
                else if (this.IsOnline)
                    return drives[(int)DriveActiveMode.DRIVE_ONLINE];
                else if (this.IsMonitorMode)
                    return drives[(int)DriveActiveMode.DRIVE_MONITOR];
                else if (this.IsScopeMode)
                    return drives[(int)DriveActiveMode.DRIVE_SCOPE];
                else
                    return drives[(int)DriveActiveMode.DRIVE_OFFLINE];
            }
        }

        /// <summary>
        /// A lists of files saved on the computer
        /// </summary>
        protected List<DriveDefinition> definitionList;
        /// <summary>
        /// list of supported drive definitions
        /// </summary>
        protected List<DriveDefinition> supportedDrives;
        /// <summary>
        /// name of the input enable pin
        /// </summary>
        public static readonly string INPUT_ENABLE_PIN_NAME = "Input_Enable";

        /// <summary>
        /// key A shared value used to check the validity of the ddf file.
        /// </summary>
        private string key;
        /// <summary>
        /// key A shared value used to check the validity of the ddf file.
        /// </summary>
        public string Key
        {
            get { return key; }
            // Setting the key reloads every definition file and checks its signature against the
            // new key. AppName must already be set, because it names the folder that is searched.
            set
            {
                key = value;
                UpdateSupportedDriveList();
            }
        }

        private bool driveDisplayPlcID = false;

        /// <summary>
        /// boolean value to indentify if edrive displays PLC ID information or not
        /// this is for some P2eco drives that do not support PLC ID display, these PLC Mode param location is "FF"
        /// </summary>
        public bool DriveDisplayPlcID
        {
            set { driveDisplayPlcID = value; }
            get { return driveDisplayPlcID; }
        }

        /// <summary>
        /// The currently selected drive group, for multi drive comms
        /// </summary>
        public int CurrentSelectedGroup
        {
            get { return currentSelectedGroup; }
            set { currentSelectedGroup = value; }
        }

        /// <summary>
        /// Current comms type
        /// </summary>
        public CommsType CommunicationType
        {
            // The getter re-reads the saved setting each time, so the stored setting wins over the
            // field.
            get
            {
                communicationType = (CommsType)global::DriveSupport.Properties.Settings.Default.CommsType;
                return communicationType;
            }
            set
            {
                // Saved at once, so the choice survives a restart and the constructor restores it.
                communicationType = value;
                global::DriveSupport.Properties.Settings.Default.CommsType = value;
                global::DriveSupport.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// driveGeneration, the current drive generation found
        /// E1 = 1
        /// E2 = 2
        /// </summary>
        public int DriveGeneration
        {
            get { return driveGeneration; }
            // Raised only on a real change. StartRealTimeMode resets the value to 0 before each
            // scan, which raises the event if a generation had been set.
            set
            {
                if (driveGeneration != value)
                {
                    driveGeneration = value;
                    if (this._driveGenerationChanged != null)
                    {
                        _driveGenerationChanged(driveGeneration);
                    }
                }

            }
        }
        /// <summary>
        /// driveGeneration, the current drive generation found
        /// </summary>
        private int driveGeneration;


        /// <summary>
        /// set or get if the current mode is PLC mode
        /// </summary>
        public bool IsPlcMode
        {
            get { return isPlcMode; }
            set { isPlcMode = value; }
        }
        /// <summary>
        /// set or get if the current mode is monitor mode
        /// </summary>
        public bool IsMonitorMode
        {
            get { return isMonitorMode; }
            set
            {
                if (value != this.isMonitorMode)
                {
                    this.isMonitorMode = value;
                }
            }
        }

        /// <summary>
        /// set or get if the current mode is Scope mode
        /// </summary>
        public bool IsScopeMode
        {
            get { return isScopeMode; }
            set
            {
                if (value != this.isScopeMode)
                {
                    this.isScopeMode = value;
                }
            }
        }

        /// <summary>
        /// get or set if the current mode is connected to the drive or in manual offline mode
        /// </summary>
        public bool IsConnect
        {
            get { return isConnect; }
            set { isConnect = value; }
        }

        /// <summary>
        /// get or set if the current mode is online
        /// </summary>
        public bool IsOnline
        {
            get { return isOnline; }
            // Handlers run synchronously on the caller's thread, and only when the value really
            // changes.
            set
            {
                if (value != this.isOnline)
                {
                    this.isOnline = value;
                    if (_onlineStateChanged != null)
                        _onlineStateChanged(this.isOnline);
                }
            }
        }

        /// <summary>
        /// get or set if scanning all the addresses for available drives is finished
        /// </summary>
        public bool IsScanningFinished
        {
            get { return isScanningFinished; }
            set
            {
                if (value != this.isScanningFinished)
                {
                    this.isScanningFinished = value;
                    if (_scanningStateChanged != null)
                        _scanningStateChanged(this.isScanningFinished);
                }
            }
        }

        /// <summary>
        /// get or set if group 0 was selected
        /// </summary>
        public bool IsGroup0Selected
        {
            get { return isGroup0Selected; }
            set
            {
                if (value != this.isGroup0Selected)
                {
                    this.isGroup0Selected = value;
                }
            }
        }

        /// <summary>
        /// get or set if Group0 Parameters need to be updated
        /// </summary>
        public bool IsUpdateGroup0
        {
            get { return isUpdateGroup0; }
            set { isUpdateGroup0 = value; }
        }

        /// <summary>
        /// get or set whether support P drive or not
        /// </summary>
        public bool IsPDriveSupported { get; set; }

        /// <summary>
        /// get or set whether drive control mode function is handled outside of drive support
        /// </summary>
        public bool IsDriveCtrlModeHandled { get; set; }

        /// <summary>
        /// boolean value if multi drive comms are currently updating
        /// </summary>
        protected bool isPlcMode = false;
        /// <summary>
        /// boolean value if monitor mode has been selected
        /// required for this separate step, otherwise comms from scope/monitor mode is changed to "online"
        /// </summary>      
        protected bool isMonitorMode = false;
        /// <summary>
        /// boolean value if scope mode has been selected
        /// required for this separate step, otherwise comms from scope mode/monitor mode is changed to "online"
        /// </summary>      
        protected bool isScopeMode = false;
        /// <summary>
        /// boolean value if socket is connected to a device (false if in Manual Offline mode)
        /// </summary>
        protected bool isConnect = false;
        /// <summary>
        /// online/offline   
        /// </summary>
        protected bool isOnline = false;
        /// <summary>
        /// isScanningFinished  
        /// </summary>
        protected bool isScanningFinished = false;
        /// <summary>
        /// boolean value if group 0 is currently selected for editing
        /// </summary>
        protected bool isGroup0Selected = false;
        /// <summary>
        /// boolean value if group 0 params need to be updated
        /// </summary>
        protected bool isUpdateGroup0 = false;
        /// <summary>
        /// if a user control is pending to update drive setting
        /// </summary>
        private bool monitorUserControlPending = false;

        #endregion Property Accessors

        #region Drive List Helpers

        /// <summary>
        /// Removes every drive with the given address and data source from the drives in use
        /// </summary>
        /// <param name="address">drive address</param>
        /// <param name="source">data source</param>
        private void RemoveExistingDriveAtAddress(int address, DriveDataSource source)
        {
            // Removing from the list invalidates this enumerator. The search therefore restarts
            // through recursion, and the outer loop must stop at once. Together these remove every
            // match.
            foreach (Drive d in Drives)
            {
                if (d.Address == address && d.DriveDataSource == source)
                {
                    Drives.Remove(d);
                    RemoveExistingDriveAtAddress(address, source);
                    break;
                }
            }
        }

        /// <summary>
        /// Removes every drive with the given drive type and data source from the drives in use
        /// </summary>
        /// <param name="driveType">drive type</param>
        /// <param name="dataSource">data source</param>
        private void RemoveExistingDriveFromOptiStick(string driveType, DriveDataSource dataSource)
        {
            // Same restart pattern as RemoveExistingDriveAtAddress, matching on drive type and
            // source instead of address.
            foreach (Drive d in Drives)
            {
                if (d.DriveType == driveType && d.DriveDataSource == dataSource)
                {
                    Drives.Remove(d);
                    RemoveExistingDriveFromOptiStick(driveType, dataSource);
                    break;
                }
            }
        }

        /// <summary>
        /// Checks whether a drive with the given address is in use
        /// </summary>
        /// <param name="address">drive address</param>
        /// <returns>true if found</returns>
        public bool DriveListContainsAddress(int address)
        {
            // Only the list for the current mode is searched, whatever the data source.
            foreach (Drive d in Drives)
            {
                if (d.Address == address)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the drive in use with the given address
        /// </summary>
        /// <param name="address">drive address</param>
        /// <returns>the drive, or null if not found</returns>
        public Drive GetDriveByAddress(int address)
        {
            // Returns the first match in list order. Entries with the same address but different
            // data sources can coexist, because removal by address is limited to one source.
            foreach (Drive d in Drives)
            {
                if (d.Address == address)
                {
                    return d;
                }
            }
            return null;
        }

        #endregion Drive List Helpers

        #region Public Member Functions
        /// <summary>
        /// FirmwareBadge
        /// </summary>
        public int FirmwareBadge
        {
            // These setters write process-wide statics. FIRMWARE_BADGE is compared with type &
            // 0x0F00, so it must be given in that shifted form, e.g. 0xA00 rather than 0xA.
            set { FIRMWARE_BADGE = value; }
        }

        /// <summary>
        /// FirmwareBadge
        /// </summary>
        public int FirmwareBadgeE2Max
        {
            set { FIRMWARE_BADGE_E2_MAX = value; }
        }

        /// <summary>
        /// FirmwareBadge
        /// </summary>
        public int FirmwareBadgeE2Min
        {
            set { FIRMWARE_BADGE_E2_MIN = value; }
        }

        /// <summary>
        /// FirmwareBadgeC2
        /// </summary>
        public int FirmwareBadgeC2
        {
            set { FIRMWARE_BADGE_C2 = value; }
        }

        /// <summary>
        /// FirmwareManf
        /// </summary>
        public string FirmwareManf
        {
            set { FIRMWARE_MANF = value; }
        }

        /// <summary>
        /// Sets the "Opening Com Ports" text on the form.
        /// </summary>
        /// <param name="dialog">feedback display</param>
        public void SetOpeningCommPortMessage(IProgressFeedback dialog)
        {
            // Both dialog and serialPort must be non-null here. Every read and scan method calls
            // this first.
            dialog.Message = Notification.FormatString("OpeningComPort", serialPort.PortName);
        }

        /// <summary>
        /// Supporting P drive or not
        /// </summary>
        public string SupportPDrive
        {
            set
            {
                // Accepts the same three spellings as the constructor. The result is cached in
                // IsPDriveSupported, and the string is not read again.
                SUPPORT_P_DRIVE = value;
                try
                {
                    if (SUPPORT_P_DRIVE == "True" || SUPPORT_P_DRIVE == "true" || SUPPORT_P_DRIVE == "TRUE")
                        this.IsPDriveSupported = true;
                    else
                        this.IsPDriveSupported = false;
                }
                catch { this.IsPDriveSupported = false; }
            }
        }

        /// <summary>
        /// Checks that the selected communications port is valid
        /// gets the current serial port and checks it against a list of serial ports
        /// </summary>
        public bool IsCOMportSet
        {
            // Reading this property shows a message box whenever it returns false.
            get
            {
                string serialPortName = GetSelectedSerialPort();
                // When the fourth character is a digit, characters from index 3 onwards that are
                // not digits are removed. GetSerialPortList applies the same rule, so both sides of
                // the Contains test have the same form, e.g. "COM1x2" becomes "COM12".
                for (int i = serialPortName.Length - 1; i >= 3 && char.IsDigit(serialPortName[3]); i--)
                {
                    if (!char.IsDigit(serialPortName[i]))
                    {
                        if (i == serialPortName.Length - 1)
                            serialPortName = serialPortName.Substring(0, i);
                        else
                            serialPortName = serialPortName.Substring(0, i) + serialPortName.Substring(i + 1, serialPortName.Length - 1 - i);
                    }
                }

                // portNames is only filled by GetSerialPortList, so this property is false until
                // the port list has been fetched at least once.
                if (portNames == null)
                {
                    MessageBox.Show(Notification.GetFormattedString("DriveCommsNotSelectedMsgBox"),
                        "",
                        MessageBoxButtons.OK);
                    return false;
                }

                if (!portNames.Contains(serialPortName))
                {
                    // code to display message box
                    MessageBox.Show(Notification.GetFormattedString("DriveCommsNotSelectedMsgBox"),
                        "",
                        MessageBoxButtons.OK);
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// return a new comms object, this function will return a comms type based on what the user has selected and
        /// whther the user selected the correct drive type for the current drive
        /// </summary>
        /// <param name="driveCommsProtocol">current drives comms protocol, if null, use the current users selection only</param>
        /// <returns></returns>
        public DriveComms GetNewCommsObject(string driveCommsProtocol)
        {
            // With no protocol given, only the E2 classes are chosen, by link type alone, and null
            // is never returned.
            if (driveCommsProtocol == null) return CommunicationType == CommsType.BLUETOOTH ? (DriveComms)new DriveCommsE2BT(serialPort) : (DriveComms)new DriveCommsE2Wired(serialPort);
            try
            {
                // Any protocol text other than E2, E3 or P, including P2 itself, gets the P2
                // class. A link type that is neither Bluetooth nor wired gives null.
                if (CommunicationType == CommsType.BLUETOOTH)
                {
                    if (driveCommsProtocol == "E2")
                        return new DriveCommsE2BT(serialPort);
                    else if (driveCommsProtocol == "E3")
                        return new DriveCommsE3BT(serialPort);
                    else if (driveCommsProtocol == "P")
                        return new DriveCommsPBT(serialPort);
                    else
                        return new DriveCommsP2BT(serialPort);
                }
                else if (CommsType.WIRED == CommunicationType)
                {
                    if (driveCommsProtocol == "E2")
                        return new DriveCommsE2Wired(serialPort);
                    else if (driveCommsProtocol == "E3")
                        return new DriveCommsE3Wired(serialPort);
                    else if (driveCommsProtocol == "P")
                        return new DriveCommsPWired(serialPort);
                    else
                        return new DriveCommsP2Wired(serialPort);
                }
                else
                    return null;

            }
            catch
            {
                // Any exception from a comms constructor is replaced by this one, so callers see
                // the same message for every construction failure.
                throw new Exception("Unknown drive enumeration");
            }
        }


        /// <summary>
        /// return boolean whether there's P2 ECO DDFs available
        /// </summary>
        /// <returns>P2 ECO drive code or not</returns>
        public bool CheckP2EcoDDFs()
        {
            // The catch also covers a definition list that has not been loaded yet.
            try
            {
                foreach (DriveDefinition definition in GetSupportedDriveList())
                {
                    // The type code text is matched exactly, so a definition written as "1044h" or
                    // "0X1044" is not counted, even though ParseHexValue reads it as the same
                    // code.
                    if (definition.driveTypeCode != null && definition.driveTypeCode == "0x1044" && definition.firmwareVersion >= 2)
                    {
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// return drive type base on needs
        /// </summary>
        /// <param name="driveType">drive code</param>
        /// <param name="hasDriveSubCode">if drive has sub type code</param>
        /// <param name="errorCode">0 - normal; 1 - firmware badge matches but no drive definition found; 2 - not found</param>
        public string GetDriveTypeBaseOnCode(int driveType, out bool hasDriveSubCode, out int errorCode)
        {
            errorCode = 0;
            hasDriveSubCode = false;

            // A driveType of -1 skips all matching and gives errorCode 2. This loop has no try, so
            // it throws if the definition list has not been loaded.
            if (driveType != -1)
            {
                foreach (DriveDefinition definition in GetSupportedDriveList())
                {
                    if (definition.driveTypeCode != null)
                    {
                        // Codes whose first and last hex digits are both F need an exact match,
                        // e.g. 0xF12F matches only a definition coded 0xF12F.
                        if ((driveType & 0xF00F) == 0xF00F)
                        {
                            if (ParseHexValue(definition.driveTypeCode) != driveType)
                            {
                                continue;
                            }
                            hasDriveSubCode = definition.hasDriveSubCode;
                            return definition.driveID;
                        }
                        else if ((driveType & 0xF000) == 0x1000) // solve the ambiguous case and ignore version
                        {
                            if ((ParseHexValue(definition.driveTypeCode) & 0xFFF0) != (driveType & 0xFFF0))
                            {
                                continue;
                            }

                            hasDriveSubCode = definition.hasDriveSubCode;
                            return definition.driveID;
                        }
                        else if (ParseHexValue(definition.driveTypeCode) == driveType)
                        {
                            hasDriveSubCode = definition.hasDriveSubCode;
                            return definition.driveID;
                        }
                    }
                }

                // firmware and hardware validation check
                try
                {
                    // For codes below 0x1000 ending in F2, the third hex digit is checked against
                    // the E2 range, e.g. 0x03F2 gives 3.
                    if (driveType < 0x1000 && (driveType & 0xFF) == 0xF2)
                    {
                        if (((driveType >> 8) & 0x0F) >= FIRMWARE_BADGE_E2_MIN && ((driveType >> 8) & 0x0F) <= FIRMWARE_BADGE_E2_MAX)
                        {
                            errorCode = 1;
                            return null;
                        }
                    }
                    else if ((driveType & 0xF000) == 0x2000)
                    {
                        if ((driveType & 0x0F) == FIRMWARE_BADGE_C2)
                        {
                            errorCode = 1;
                            return null;
                        }
                    }
                    else if (driveType < 0x1000)
                    {
                        if ((driveType & 0xFF) >= FIRMWARE_BADGE_E2_MIN && (driveType & 0xFF) <= FIRMWARE_BADGE_E2_MAX)
                        {
                            errorCode = 1;
                            return null;
                        }
                    }
                    else if ((driveType & 0xF000) == 0x1000 && (driveType & 0x0F00) == FIRMWARE_BADGE)
                    {
                        errorCode = 1;
                        return null;
                    }
                }
                catch { }
            }

            errorCode = 2;
            return null;
        }

        /// <summary>
        /// get max allowed version by power stage firmware version
        /// if power stage version > max allowed version, drive will be treated as non-existant for safety reasons
        /// </summary>
        /// <param name="driveType">drive code</param>
        /// <param name="driveVersion">drive version number</param>
        /// <returns>max allowed power stage version</returns>
        public int GetMaxAllowedVersionByPowerStage(int driveType, int driveVersion)
        {
            // 0 is returned when nothing matches. This includes every type code outside the two
            // checked families.
            int maxVersion = 0;

            try
            {
                if (driveType != -1)
                {
                    foreach (DriveDefinition definition in GetSupportedDriveList())
                    {
                        if (definition.driveTypeCode != null)
                        {
                            if ((driveType < 0x1000) || ((driveType & 0xF000) == 0x2000)) // E2 Standard and Sleep Mode ID Checking
                            {
                                // Drive versions arrive in hundredths, e.g. a definition
                                // firmwareVersion of 1.05 matches a driveVersion of 105.
                                if (ParseHexValue(definition.driveTypeCode) == driveType && definition.firmwareVersion * 100 == driveVersion)
                                {
                                    maxVersion = definition.E2DSPMaxFirmwareVersion;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            return maxVersion;
        }

        /// <summary>
        /// support change drive unit or not based on drive type and version
        /// </summary>
        /// <param name="driveType">drive type</param>
        /// <param name="driveVersion">drive version</param>
        /// <returns>true - support; false - not support</returns>
        public bool SupportToChangeDriveUnit(int driveType, int driveVersion)
        {
            // Needs an exact type code and firmware version match. The rule of ignoring the last
            // digit for 0x1000 codes does not apply here.
            bool supportUnitChange = false;
            try
            {
                if (driveType != -1)
                {
                    foreach (DriveDefinition definition in GetSupportedDriveList())
                    {
                        if (definition.driveTypeCode != null && ParseHexValue(definition.driveTypeCode) == driveType &&
                            definition.firmwareVersion * 100 == driveVersion)
                        {
                            supportUnitChange = definition.allowChangeUnit;
                            break;
                        }
                    }
                }
            }
            catch { }

            return supportUnitChange;
        }

        /// <summary>
        /// support IO upgrade or not based on drive type
        /// </summary>
        /// <param name="driveType">drive type</param>
        /// <param name="driveVersion">drive version</param>
        /// <param name="supportIOUpgrade">support</param>
        /// <param name="supportDSPUpgrade">support</param>
        /// <param name="serialNoIndex">drive serial number character index</param>
        /// <param name="IOFirmwareExtension">IO firmware extension</param>
        /// <param name="DSPFirmwareExtension">DSP firmware extension</param>
        public void IsSupportIOUpgradeBaseOnCode(int driveType, int driveVersion, out bool supportIOUpgrade, out bool supportDSPUpgrade, out int serialNoIndex, out string IOFirmwareExtension, out string DSPFirmwareExtension)
        {
            supportIOUpgrade = false;
            supportDSPUpgrade = false;
            IOFirmwareExtension = "";
            DSPFirmwareExtension = "";
            // Defaults kept when nothing matches: no upgrade support, empty extensions and serial
            // number index 30.
            serialNoIndex = 30; //default

            try
            {
                if (driveType != -1)
                {
                    foreach (DriveDefinition definition in GetSupportedDriveList())
                    {
                        if (definition.driveTypeCode != null)
                        {
                            // Codes below 0x1000 and from 0x2000 to 0x2FFF need both the type and
                            // the firmware version (in hundredths) to match.
                            if ((driveType < 0x1000) || ((driveType & 0xF000) == 0x2000)) // E2 Standard and Sleep Mode ID Checking
                            {
                                if (ParseHexValue(definition.driveTypeCode) == driveType && definition.firmwareVersion * 100 == driveVersion)
                                {
                                    supportIOUpgrade = definition.supportIOUpgrade;
                                    supportDSPUpgrade = definition.supportDSPUpgrade;
                                    IOFirmwareExtension = definition.ioFirmwareExtName;
                                    DSPFirmwareExtension = definition.powerFirmwareExtName;
                                    serialNoIndex = definition.serialNoIndex;
                                    break;
                                }
                            }
                            else if ((driveType & 0xF00F) == 0xF00F)
                            {
                                supportIOUpgrade = false;
                                supportDSPUpgrade = false;
                                IOFirmwareExtension = definition.ioFirmwareExtName;
                                DSPFirmwareExtension = definition.powerFirmwareExtName;
                                serialNoIndex = definition.serialNoIndex;
                                break;
                            }
                            else if (ParseHexValue(definition.driveTypeCode) == driveType)
                            {
                                // For other codes, a matching type code reports both upgrades as
                                // supported whatever the definition says, with no version check.
                                supportIOUpgrade = true;
                                supportDSPUpgrade = true;
                                IOFirmwareExtension = definition.ioFirmwareExtName;
                                DSPFirmwareExtension = definition.powerFirmwareExtName;
                                serialNoIndex = definition.serialNoIndex;
                                break;
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// get comms type base on drive type
        /// </summary>
        /// <param name="driveType">driveType</param>
        /// <returns>E2 or E3 or P or P2</returns>
        public string GetCommsTypeBaseOnCode(int driveType)
        {
            // Uses the same matching as GetDriveTypeBaseOnCode. For any code, both methods return
            // data from the same first matching definition. Codes of the 0xF00F form reach the
            // exact match here, which gives the same result as the dedicated branch there.
            if (driveType != -1)
            {
                foreach (DriveDefinition definition in GetSupportedDriveList())
                {
                    if (definition.driveTypeCode != null)
                    {
                        if ((driveType & 0xF000) == 0x1000) // solve the ambiguous case and ignore version
                        {
                            if ((ParseHexValue(definition.driveTypeCode) & 0xFFF0) != (driveType & 0xFFF0))
                            {
                                continue;
                            }

                            return definition.driveCommsProtocol;
                        }
                        else if (ParseHexValue(definition.driveTypeCode) == driveType)
                        {
                            return definition.driveCommsProtocol;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// checking service parameter definition
        /// </summary>
        /// <param name="driveType">drive type</param>
        /// <param name="driveVersion">firmware version</param>
        /// <returns>null - don't exist</returns>
        public DriveDefinition GetServiceParamDefinition(int driveType, int driveVersion)
        {
            // Only definitions with a service parameter section are considered. The version is
            // compared in hundredths.
            if (driveType != -1)
            {
                foreach (DriveDefinition definition in GetSupportedDriveList())
                {
                    if (definition.driveTypeCode != null && definition.serviceParam != null && 
                        ParseHexValue(definition.driveTypeCode) == driveType && definition.firmwareVersion * 100 == driveVersion)
                    {
                        return definition;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the drive description given a drive code and power type.
        /// </summary>
        /// <param name="driveCode">drive type</param> 
        /// <param name="unit">and power unit</param>
        /// <param name="definition">a drive definition file in either HP or KW</param>
        /// <returns>drive description</returns>
        public string DriveDescription(int driveCode, PowerType unit, DriveDefinition definition)
        {
            driveCodeType code = null;
            // The code is formatted as text with DriveDescriptionCode and compared as a string
            // with the codes listed in the first parameter set.
            string driveCodeToCompare = Notification.GetFormattedString("DriveDescriptionCode", driveCode);
            foreach (driveCodeType c in definition.paramSet[0].driveCode)
            {
                if (c.code == driveCodeToCompare)
                {
                    code = c;
                    break;
                }
            }

            // "ERROR" is returned, not null, when the code is missing or the unit is neither kW
            // nor HP.
            if (code == null)
            {
                return "ERROR";
            }
            if (unit == PowerType.kW)
            {
                return definition.driveID + " " + Notification.GetFormattedString("driveSizeName") + " " + code.size +
                    " " + code.voltage_kW + "V " + code.power_kW + Notification.GetFormattedString("newDrivePowerUnitKw") + " ";
            }
            if (unit == PowerType.HP)
            {
                return definition.driveID + " " + Notification.GetFormattedString("driveSizeName") + " " + code.size +
                    " " + code.voltage_HP + "V " + code.power_HP + Notification.GetFormattedString("newDrivePowerUnitHp") + " ";
            }
            return "ERROR";
        }

        /// <summary>
        /// Gets a list of all the connections available
        /// </summary>
        /// <returns>A list of all the available serial ports </returns>
        public List<string> GetSerialPortList()
        {
            // portNames is replaced on every call, and IsCOMportSet also checks against it.
            portNames = new List<string>(SerialPort.GetPortNames());

            // remove the number on the COM port as we don't deal with that
            for (int i = 0; i < portNames.Count; i++)
            {
                string portName = portNames[i];
                // Only names whose fourth character is a digit are changed. Non-digit characters
                // after the third are removed, e.g. "COM4x" becomes "COM4".
                if (char.IsDigit(portName[3]))
                {
                    for (int j = portName.Length - 1; j >= 3; j--)
                    {
                        if (!char.IsDigit(portName[j]))
                        {
                            if (j == portName.Length - 1)
                                portName = portName.Substring(0, j);
                            else
                                portName =
                                    portName.Substring(0, j) + portName.Substring(j + 1, portName.Length - 1 - j);
                        }
                    }
                    portNames[i] = portName;
                }
            }

            return portNames;
        }

        /// <summary>
        /// Get the name of the selected serial port
        /// </summary>
        /// <returns>name of the current serial port</returns>
        public string GetSelectedSerialPort()
        {
            // An empty name is returned when no port object exists.
            if (serialPort != null)
            {
                return serialPort.PortName;
            }

            return "";
        }

        /// <summary>
        /// Set the selected communications port to the port given
        /// </summary>
        /// <param name="port">new serial port name</param>
        public void SetCommPort(string port)
        {
            // Selecting the current port again does nothing, so the setting is not re-saved and an
            // open port stays open.
            if (serialPort != null && serialPort.PortName == port)
                return;

            try
            {
                if (serialPort != null)
                {
                    // An open port is closed before it is renamed, so the new name takes effect on
                    // the next open.
                    if (serialPort.IsOpen)
                    {
                        serialPort.Close();
                    }
                    serialPort.PortName = port;

                }
                else
                {
                    // New ports use 115200 baud, no parity, 8 data bits, one stop bit and a 1000
                    // ms write timeout.
                    serialPort = new SerialPortWrapper(port, 115200, Parity.None, 8, StopBits.One);
                    serialPort.WriteTimeout = 1000;
                    serialPort.Dispose();
                }

                // The name is saved only when the port update raised no exception, so a failed
                // change keeps the previously saved port.
                global::DriveSupport.Properties.Settings.Default.SerialPort = port;
                global::DriveSupport.Properties.Settings.Default.Save();
            }
            catch
            {
                Notification.ShowMessage("CannotOpenSerialPort");
            }
        }

        /// <summary>
        /// Returns the list of all Drives, bother online and offline
        /// </summary>
        /// <returns>the current mode drives</returns>
        public List<Drive> GetDriveInstanceList()
        {
            // Returns the live list for the current mode, so changes made through it change this
            // instance's drives.
            return Drives;
        }

        /// <summary>
        /// Returns the supported drive list
        /// </summary>
        /// <returns>the list of supported drives from the file</returns>
        public List<DriveDefinition> GetSupportedDriveList()
        {
            // The list itself is returned. It is null until UpdateSupportedDriveList has run.
            return definitionList;
        }

        /// <summary>
        /// Create a drive instance which is added to the list of current drives
        /// Drive is created from the drive definition, and the given drive, power and data source
        /// </summary>
        /// <param name="def">drive definition</param>
        /// <param name="driveCode">drive type code</param>
        /// <param name="units">powerType</param>
        /// <param name="source">dataSource</param>
        /// <param name="address">drive address</param>
        /// <param name="driveSubCode">drive sub type code</param>
        /// <returns>drive</returns>
        public Drive CreateDriveInstance(DriveDefinition def, int driveCode, PowerType units, DriveDataSource source, int address, int driveSubCode)
        {
            return (CreateDriveInstance(def, driveCode, true, units, source, address, driveSubCode));
        }

        /// <summary>
        /// Create a drive instance which is added to the list of current drives
        /// Drive is created from the drive definition, and the given drive, power and data source
        /// </summary>
        /// <param name="def">drive definition</param>
        /// <param name="driveCode">drive type code</param>
        /// <param name="units">powerType</param>
        /// <param name="source">dataSource</param>
        /// <param name="driveSubCode">drive sub type code</param>
        /// <returns>drive</returns>
        public Drive CreateScopeDriveInstance(DriveDefinition def, int driveCode, PowerType units, DriveDataSource source, int driveSubCode)
        {
            return (CreateScopeDriveInstance(def, driveCode, true, units, source, driveSubCode));
        }

        /// <summary>
        /// Create a drive instance which may be added to the list of current drives
        /// Drive is created from the drive definition, and the given drive, power and data source
        /// </summary>
        /// <param name="def">drive definition</param>
        /// <param name="driveCode">drive type code</param>
        /// <param name="addToSelection">whether to add it to the lists of drives currently being used</param>
        /// <param name="units">powerType</param>
        /// <param name="source">dataSource</param>
        /// <param name="address">drive address</param>
        /// <param name="driveSubCode">drive sub type code</param>
        /// <returns>the drive created</returns>
        public Drive CreateDriveInstance(DriveDefinition def, int driveCode, bool addToSelection, PowerType units, DriveDataSource source, int address, int driveSubCode)
        {
            Drive d = new Drive(def, driveCode, this, units, driveSubCode);
            d.IsDriveCtrlModeHandled = this.IsDriveCtrlModeHandled;
            // A negative address keeps the drive's own default address.
            if (address >= 0)
                d.Address = address;
            // Only drives that are added get a data source. The list-changed event is raised even
            // when the drive is not added.
            if (addToSelection)
            {
                d.DriveDataSource = source;
                Drives.Add(d);
            }
            if (_driveListChanged != null)
            {
                _driveListChanged();
            }
            return d;
        }

        /// <summary>
        /// Create a drive instance which may be added to the list of current drives
        /// Drive is created from the drive definition, and the given drive, power and data source
        /// </summary>
        /// <param name="def">drive definition</param>
        /// <param name="driveCode">drive type code</param>
        /// <param name="addToSelection">whether to add it to the lists of drives currently being used</param>
        /// <param name="units">powerType</param>
        /// <param name="source">dataSource</param>
        /// <param name="driveSubCode">drive sub type code</param>
        /// <returns>the drive created</returns>
        public Drive CreateScopeDriveInstance(DriveDefinition def, int driveCode, bool addToSelection, PowerType units, DriveDataSource source, int driveSubCode)
        {
            Drive d = new Drive(def, driveCode, this, units, driveSubCode);
            d.IsDriveCtrlModeHandled = this.IsDriveCtrlModeHandled;
            // Scope drives get no address here and raise ScopeDriveListChanged instead of
            // DriveListChanged.
            if (addToSelection)
            {
                d.DriveDataSource = source;
                Drives.Add(d);
            }
            if (_ScopeDriveListChanged != null)
            {
                _ScopeDriveListChanged();
            }
            return d;
        }

        /// <summary>
        /// Create a drive instance which is added to the list of current drives
        /// Drive is read from the list of drive definitions based upon the comms type.
        /// </summary>
        /// <param name="type">the comms response type</param>
        /// <param name="driveCode">drive type code</param>
        /// <param name="driveSubCode">drive sub type code</param>
        /// <param name="version">firmware version</param>
        /// <param name="source">data source</param>
        /// <param name="unitType">powerType</param>
        /// <param name="addr">drive address</param>
        /// <param name="errorCode">return- error code</param>
        /// <returns>drive</returns>
        public Drive CreateDriveInstanceByCommType(int type, int driveCode, int driveSubCode, decimal version, DriveDataSource source, int unitType, int addr, out int errorCode)
        {
            // The longer overload takes driveSubCode after the address, so the arguments are
            // reordered here.
            return CreateDriveInstanceByCommType(type, driveCode, version, true, source, unitType, addr, driveSubCode, out errorCode);
        }

        /// <summary>
        /// Create a drive instance which may be added to the list of current drives
        /// Drive is read from the list of drive definitions based upon the comms type.
        /// </summary>
        /// <param name="type">the comms response type</param>
        /// <param name="driveCode">drive type code</param>
        /// <param name="version">firmware version</param>
        /// <param name="addToSelection">whether to add the drive to the list of drives currently being used</param>
        /// <param name="source">data source</param>
        /// <param name="unitType">powerType</param>
        /// <param name="address">drive address</param>
        /// <param name="driveSubCode">drive sub type code</param>
        /// <param name="errorCode">return - error code</param>
        /// <returns>the drive created</returns>
        public Drive CreateDriveInstanceByCommType(int type, int driveCode, decimal version, bool addToSelection, DriveDataSource source, int unitType, int address, int driveSubCode, out int errorCode)
        {
            errorCode = 0;

            // The badge checks below return errorCode 1 before any definition is searched.
            // errorCode 2 means no definition matched.
            bool enforceBadgeCheck = true;
            try
            {
                if (type < 0x1000 && (type & 0xFF) == 0xF2) // E2 with F2
                {
                    if (((type >> 8) & 0x0F) < FIRMWARE_BADGE_E2_MIN || ((type >> 8) & 0x0F) > FIRMWARE_BADGE_E2_MAX)
                    {
                        if (enforceBadgeCheck)
                        {
                            errorCode = 1;
                            return null;
                        }
                    }
                }
                else if ((type & 0xF000) == 0x2000)
                {
                    if ((type & 0x0F) != FIRMWARE_BADGE_C2)
                    {
                        if (enforceBadgeCheck)
                        {
                            errorCode = 1;
                            return null;
                        }
                    }
                }
                else if (type < 0x1000) // 0000 - 0FFF
                {
                    // With FIRMWARE_BADGE 0xA00, codes whose low byte is 0x00 or 0x01 (e.g.
                    // 0x0301) at firmware 1.1 or lower skip the badge check.
                    if (FIRMWARE_BADGE == 0xA00 && (type & 0xFE) == 0 && version <= 1.1m)
                    {
                        enforceBadgeCheck = false;
                    }
                    // Only the last hex digit is checked here, e.g. 0x0305 gives 5.
                    // GetDriveTypeBaseOnCode uses the whole low byte for this family.
                    if ((type & 0x0F) < FIRMWARE_BADGE_E2_MIN || (type & 0x0F) > FIRMWARE_BADGE_E2_MAX)
                    {
                        if (enforceBadgeCheck)
                        {
                            errorCode = 1;
                            return null;
                        }
                    }
                }
                else if ((type & 0xF000) == 0x1000) // 1000 - 1FFF
                {
                    // With FIRMWARE_BADGE 0xA00, codes 0x1000 to 0x10FF at firmware 1.2 or lower
                    // skip the badge check.
                    if (FIRMWARE_BADGE == 0xA00 && (type & 0x0F00) == 0x0 && version <= 1.2m)
                    {
                        enforceBadgeCheck = false;
                    }
                    if ((type & 0x0F00) != FIRMWARE_BADGE)
                    {
                        if (enforceBadgeCheck)
                        {
                            errorCode = 1;
                            return null;
                        }
                    }
                }
            }
            catch { }

            // First pass: the type code and firmware version must match exactly, and the first
            // parameter set must list the drive code. The highest fileVersion wins, and a tie
            // keeps the earlier definition.
            DriveDefinition match = null;
            foreach (DriveDefinition definition in GetSupportedDriveList())
            {
                if (ParseHexValue(definition.driveTypeCode) == type && version == definition.firmwareVersion)
                {
                    foreach (driveCodeType code in definition.paramSet[0].driveCode)
                    {
                        if (ParseHexValue(code.code) == driveCode)
                        {
                            if (match == null)
                            {
                                match = definition;
                            }
                            else if (definition.fileVersion > match.fileVersion)
                            {
                                match = definition;
                            }
                        }
                    }
                }
            }

            // The fallback accepts any newer firmware version, and fileVersion alone decides. For
            // a drive at 1.10, a definition 1.20 with file 3 beats 1.30 with file 2.
            if (match == null)
            {
                // fall back to a definition with a newer firmware version
                foreach (DriveDefinition definition in GetSupportedDriveList())
                {
                    if (ParseHexValue(definition.driveTypeCode) == type && version < definition.firmwareVersion)
                    {
                        foreach (driveCodeType code in definition.paramSet[0].driveCode)
                        {
                            if (ParseHexValue(code.code) == driveCode)
                            {
                                if (match == null)
                                {
                                    match = definition;
                                }
                                else if (definition.fileVersion > match.fileVersion)
                                {
                                    match = definition;
                                }
                            }
                        }
                    }
                }
            }

            if (match == null)
            {
                errorCode = 2;
                return null;
            }
            // Any unit value other than HP is treated as kW.
            PowerType unit = unitType == (int) PowerType.HP ? PowerType.HP : PowerType.kW;
            return CreateDriveInstance(match, driveCode, addToSelection, unit, source, address, driveSubCode);
        }

        /// <summary>
        /// Create a drive instance which is added to the list of current drives
        /// first check if the correct drive and version is available (based upon type)
        /// then second look for the default drive of that type
        /// </summary>
        /// <param name="driveType">instantiate the new drive with a drive equivalent to the "driveType"</param>
        /// <param name="selectedDriveCode">drive product code</param>
        /// <param name="selectedDriveUnit">power unit</param>
        /// <returns>drive</returns>
        public Drive CreateDefaultDriveInstance(string driveType, int selectedDriveCode, int selectedDriveUnit)
        {
            // Picks the highest firmware version for this drive ID, then the highest file version
            // within it.
            DriveDefinition match = null;
            foreach (DriveDefinition definition in GetSupportedDriveList())
            {
                if (definition.driveID == driveType)
                {
                    if (match == null)
                    {
                        match = definition;
                    }

                    // find the latest firmware version
                    if (definition.firmwareVersion > match.firmwareVersion)
                    {
                        match = definition;
                    }
                    else if (definition.firmwareVersion == match.firmwareVersion && definition.fileVersion > match.fileVersion)
                    {
                        match = definition;
                    }
                }
            }

            if (match != null)
            {
                // Starts from the first listed drive code. A non-zero selectedDriveCode is used as
                // given, without checking it against the definition. Otherwise the last entry
                // flagged as default wins, because the loop does not stop at the first.
                int code = ParseHexValue(match.paramSet[0].driveCode[0].code);

                if (selectedDriveCode != 0)
                {
                    code = selectedDriveCode;
                }
                else
                {
                    foreach (driveCodeType targetCode in match.paramSet[0].driveCode)
                    {
                        if (targetCode.isDefaultCode)
                        {
                            code = ParseHexValue(targetCode.code);
                        }
                    }
                }

                PowerType unit = selectedDriveUnit == (int)PowerType.HP ? PowerType.HP : PowerType.kW;

                //Return a new drive
                return CreateDriveInstance(match, code, unit, DriveDataSource.NonNetwork, -1, 0);
            }

            return null;
        }

        /// <summary>
        /// Create a default drive instance which is added to the list of current drives
        /// first check if the correct drive and version is available (based upon type)
        /// then second look for the default drive of that type
        /// </summary>
        /// <param name="driveType">instantiate the new drive with a drive equivalent to the "driveType"</param>
        /// <param name="selectedDriveCode">drive product code</param>
        /// <param name="driveSubCode">drive sub type code</param>
        /// <returns>drive</returns>
        public Drive CreateDefaultScopeDriveInstance(string driveType, int selectedDriveCode, int driveSubCode)
        {
            DriveDefinition match = null;
            foreach (DriveDefinition definition in GetSupportedDriveList())
            {
                if (definition.driveID == driveType)
                {
                    if (match == null)
                    {
                        match = definition;
                    }

                    //find the latest firmware version
                    if (definition.firmwareVersion > match.firmwareVersion)
                    {
                        match = definition;
                    }
                    else if (definition.firmwareVersion == match.firmwareVersion && definition.fileVersion > match.fileVersion)
                    {
                        match = definition;
                    }
                }
            }

            if (match != null)
            {
                // Uses the same code choice as CreateDefaultDriveInstance. Scope drives are always
                // created in kW.
                int code = ParseHexValue(match.paramSet[0].driveCode[0].code);

                if (selectedDriveCode != 0)
                {
                    code = selectedDriveCode;
                }
                else
                {
                    foreach (driveCodeType targetCode in match.paramSet[0].driveCode)
                    {
                        if (targetCode.isDefaultCode)
                        {
                            code = ParseHexValue(targetCode.code);
                        }
                    }
                }

                //Return a new drive
                return CreateScopeDriveInstance(match, code, PowerType.kW, DriveDataSource.NonNetwork, driveSubCode);
            }

            return null;
        }

        /// <summary>
        /// Create a drive instance which is added to the list of current drives
        /// first check if the correct drive and version is available (based upon type)
        /// then second look for the default drive of that type
        /// </summary>
        /// <param name="driveType">instantiate the new drive with a drive equivalent to the "driveType"</param>
        /// <param name="firmwareVersionField">firmware version</param>
        /// <returns>drive</returns>
        public Drive CreateDefaultDriveInstanceForPlc(string driveType, decimal? firmwareVersionField)
        {
            DriveDefinition match = null;
            foreach (DriveDefinition definition in GetSupportedDriveList())
            {
                if (definition.driveID == driveType)
                {
                    // With a firmware version given, only that exact version is accepted and the
                    // highest file version wins. Without one, the latest firmware wins, then the
                    // highest file version.
                    if (firmwareVersionField != null)
                    {
                        if (firmwareVersionField == definition.firmwareVersion)
                        {
                            if (match == null)
                            {
                                match = definition;
                            }

                            if (definition.fileVersion > match.fileVersion)
                            {
                                match = definition;
                            }
                        }
                    }
                    else
                    {
                        if (match == null)
                        {
                            match = definition;
                        }
                        else if (definition.firmwareVersion > match.firmwareVersion)
                        {
                            match = definition;
                        } //find the latest firmware version
                        else if (definition.firmwareVersion == match.firmwareVersion && definition.fileVersion > match.fileVersion)
                        {
                            match = definition;
                        }
                    }
                }
            }

            if (match != null)
            {
                int code = ParseHexValue(match.paramSet[0].driveCode[0].code);

                foreach (driveCodeType targetCode in match.paramSet[0].driveCode)
                {
                    if (targetCode.isDefaultCode)
                    {
                        code = ParseHexValue(targetCode.code);
                    }
                }

                // Unlike the other default creators, this drive is not added to any list and no
                // event is raised.
                Drive drive = new Drive(match, code, this, PowerType.kW, 0);
                drive.IsDriveCtrlModeHandled = this.IsDriveCtrlModeHandled;

                //Return a new drive
                return drive;
            }

            return null;
        }

        /// <summary>
        /// Remove a drive (from the list of drives in use) given the drive as a parameter
        /// </summary>
        /// <param name="d">drive to be removed</param>
        public void RemoveDriveInstance(ref Drive d)
        {
            // Throws when the drive is not in the current mode's list. No list-changed event is
            // raised here; callers raise it.
            if (Drives.Contains(d))
            {
                Drives.Remove(d);
            }
            else
            {
                throw new Exception("Attempt to remove non existant drive ");
            }
        }

        #endregion Public Member Functions

        #region Accessory Functions
        protected const string DDF_EXTENSION = ".ddfs";

        // The comms protocols a definition's driveCommsProtocol names (GetNewCommsObject).
        public const string COMMSPROTOCOL_P2 = "P2";
        public const string COMMSPROTOCOL_P = "P";
        public const string COMMSPROTOCOL_E2 = "E2";
        public const string COMMSPROTOCOL_E3 = "E3";
        protected readonly string DDF_NAMESPACE = "http://www.elrivia.co.uk/DriveDefinition.xsd";
        protected readonly string DDF_SCHEMA = "DriveSupport.DriveDefinition.xsd";

        /// <summary>
        /// Sets the newly available ddf files as the ones to be used
        /// </summary>
        /// <returns>success/failure</returns>
        public bool UpdateSupportedDriveList()
        {
            // The folder depends on APP_NAME, so AppName must be set first. A missing folder is
            // created, which gives an empty list instead of an error.
            string dir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\" + APP_NAME + "\\ddfs\\";
            DirectoryInfo dirInfo = new DirectoryInfo(dir);
            if (!dirInfo.Exists)
            {
                dirInfo.Create();
            }

            XmlUtils xUtil = new XmlUtils();
            // The list is replaced before loading starts. Files with an invalid signature, a
            // failed schema load or no type code are skipped without notice.
            definitionList = new List<DriveDefinition>();

            // Check the files are correct, and then extract the drive definition
            foreach (FileInfo i in dirInfo.GetFiles("*" + DDF_EXTENSION))
            {
                global::DriveSupport.Downloads.SignedDataTransfer sdt = global::DriveSupport.Downloads.SignedDataTransfer.Deserialize(i.FullName);
                if (sdt != null)
                {
                    // The signature is checked with the current Key before the content is parsed.
                    sdt.SetKey(Key);
                    if (sdt.ValidSignature())
                    {
                        DriveDefinition def = new DriveDefinition();
                        def = (DriveDefinition)xUtil.LoadXmlFromString(sdt.Data, DDF_NAMESPACE, DDF_SCHEMA,
                                                                        typeof(DriveDefinition));
                        if (def != null && def.driveTypeCode != null)
                        {
                            definitionList.Add(def);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Convert a string with a hex number in it to an int
        /// </summary>
        /// <param name="hex">hex string to be converted</param>
        /// <returns>converted value</returns>
        public static int ParseHexValue(string hex)
        {
            // Accepts a "0x" or "0X" prefix or a lowercase "h" suffix, e.g. "0x1044" and "1044h"
            // both give 4164. Null, text without a marker such as "1044" or "1044H", and invalid
            // digits give 0xFFFF.
            if (hex == null) return 0xFFFF;

            bool isHex = false;
            if (hex.EndsWith("h"))
            {
                isHex = true;
                hex = hex.Remove(hex.Length - 1);
            }
            else if (hex.StartsWith("0x"))
            {
                isHex = true;
                hex = hex.Remove(0, 2);
            }
            else if (hex.StartsWith("0X"))
            {
                isHex = true;
                hex = hex.Remove(0, 2);
            }
            if (!isHex)
            {
                return 0xFFFF;
            }

            int value = 0;
            if (!int.TryParse(hex, NumberStyles.HexNumber, null, out value))
            {
                return 0xFFFF;
            }
            return value;
        }

        /// <summary>
        /// check if a file is a file with correct key
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <returns>valid or not</returns>
        public bool CheckFileValidation(string fileName)
        {
            // Any exception while reading or checking the file gives false.
            try
            {
                global::DriveSupport.Downloads.SignedDataTransfer sdt = global::DriveSupport.Downloads.SignedDataTransfer.Deserialize(fileName);
                if (sdt == null)
                {
                    return false;
                }

                sdt.SetKey(Key);
                if (!sdt.ValidSignature())
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// check if a file is a file with VALID BADGE INFO
        /// </summary>
        /// <param name="fileBadgeName">badge name stored in the file</param>
        /// <returns>valid or not</returns>
        public static bool CheckFileBadgeInfo(string fileBadgeName)
        {
            try
            {
                // Names match when they are equal or when either contains the other. A null file
                // name throws inside Contains and ends as false.
                string currentBadge = Notification.GetFormattedString("companyNameInSavedFiles");
                if (fileBadgeName == currentBadge)
                    return true;
                if (fileBadgeName.Contains(currentBadge))
                    return true;
                if (currentBadge.Contains(fileBadgeName))
                    return true;
                // The four listed badge names are accepted for one another in both directions.
                if (currentBadge == "BRATATO" || currentBadge == "BRATATOTest" || currentBadge == "JaltelioTest" || currentBadge == "Jaltelio")
                {
                    if (fileBadgeName == "BRATATO" || fileBadgeName == "BRATATOTest" || fileBadgeName == "JaltelioTest" || fileBadgeName == "Jaltelio")
                        return true;
                }
            }
            catch { }
            return false;
        }

        #endregion Accessory

        #region Change Drive Unit
        /// <summary>
        /// change drive unit
        /// </summary>
        /// <param name="address">drive address</param>
        /// <param name="unit">units - 0: kW; 1: HP</param>
        public void ChangeDriveUnit(int address, ushort unit)
        {
            // The handshake tries the P2 protocol first. If nothing replies and P drives are
            // supported, it repeats with the P protocol.
            comms = GetNewCommsObject("P2");

            if (comms.CommsError)
                return;

            try
            {
                DriveComms.commResult res;

                int driveType = comms.IDHandshakeMessageWithDriveType(DriveComms.targetDevice.DRIVE, address, null, 1, out res);
                if (res == DriveComms.commResult.NO_REPLY)
                {
                    if (IsPDriveSupported)
                    {
                        comms.Close();
                        comms = GetNewCommsObject("P");
                        driveType = comms.IDHandshakeMessageWithDriveType(DriveComms.targetDevice.DRIVE, address, null, 0, out res);
                    }
                }

                int errCode = 0;
                bool driveSubCodeFlag = false;
                string driveCommsProtocol;
                string driveDefinitionName;
                driveCommsProtocol = GetCommsTypeBaseOnCode(driveType);
                driveDefinitionName = GetDriveTypeBaseOnCode(driveType, out driveSubCodeFlag, out errCode);
                // A negative drive type is reported as no reply. errCode 1 selects the DDF update
                // message.
                if (driveCommsProtocol == null || driveDefinitionName == null)
                {
                    if (driveType >= 0)
                    {
                        if (errCode == 1)
                        {
                            Notification.ShowMessage("DriveSupportNeedDDFUpdate");
                        }
                        else
                        {
                            Notification.ShowMessage("DriveSupportCannotSupportDrive", address);
                        }
                    }
                    else
                    {
                        Notification.ShowMessage("DriveSupportNoReplyFromDrive");
                    }
                    return;
                }
                // E2 and E3 drives need their own comms class for the reads that follow. P and P2
                // drives keep the handshake object.
                if (driveCommsProtocol == "E2" || driveCommsProtocol == "E3")
                {
                    comms.Close();
                    comms = GetNewCommsObject(driveCommsProtocol);
                }

                InfoMessage infoMessage;
                if (comms.ReadInfoMessage(DriveComms.targetDevice.DRIVE, address, out infoMessage, null) != DriveComms.commResult.SUCCESS)
                {
                    Notification.ShowMessage("DriveSupportCannotGetInfoMsg");
                    return;
                }

                int[] readValues = null;
                res = comms.ReadDriveStatusAndControlRegisters(DriveComms.targetDevice.DRIVE, address, out readValues, null);
                if (res != DriveComms.commResult.SUCCESS)
                {
                    Notification.ShowMessage("DriveCannotGetDriveInfoMsgBox");
                    return;
                }
                // The unit change is only allowed when the first status value reads 0 or 7.
                if (readValues[0] != 0 && readValues[0] != 7)
                {
                    Notification.ShowMessage("serviceChangeUnitWrongStatus");
                    return;
                }

                // IOSoftVer is passed in hundredths, to match firmwareVersion * 100 in
                // SupportToChangeDriveUnit.
                if (!SupportToChangeDriveUnit(driveType, infoMessage.IOSoftVer))
                {
                    Notification.ShowMessage("serviceNotSupportUnitChange");
                    return;
                }

                if (comms.UpdateDriveUnit(address, null, unit) != DriveComms.commResult.SUCCESS)
                {
                    Notification.ShowMessage("serviceChangeUnitFail");
                    return;
                }

                Notification.ShowMessage("serviceChangeUnitSuccess");
            }
            finally
            {
                // Closes whichever comms object is current at this point, including one swapped in
                // above.
                comms.Close();
            }
        }

        #endregion Change Drive Unit
    }
}
