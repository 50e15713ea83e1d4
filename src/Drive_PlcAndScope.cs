/*
 * Restores a drive's parameters from a deserialized parameter program, derives a default file name
 * and a power rating from the matching drive code entry, and reads, writes and erases the PLC
 * program on a drive or on the OPTISTICK target. Each PLC operation opens its own comms object
 * from driveSupport and returns false at once if CommsError is set. Drive operations first run the
 * ID handshake, then a status check, and transfer only when the drive is stopped, tripped or
 * inhibited; the comms object is closed in a finally block on every path. Language-dependent PLC
 * and scope definitions prefer the current language over English. Scope data and settings are
 * saved as compressed XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DriveSupport
{
    /// <summary>
    /// Units used by DrivePowerUnits; with DEFAULT, DefaultFilename returns "ERROR" and PowerRating
    /// returns 0.
    /// </summary>
    public enum PowerType
    {
        kW, HP, DEFAULT
    }

    public partial class Drive
    {
        /// <summary>
        /// Returns false and changes nothing when the set's drive type, drive code or firmware
        /// version differs from this drive. Otherwise it restores values in two passes and returns
        /// true. A ParameterException thrown partway through leaves every parameter restored before
        /// it in place.
        /// </summary>
        public bool OpenParamSetFromXml(ParamProgram pp)
        {
            if (pp.driveParameterSet.DriveType != definition.driveID)
                return false;

            if (pp.driveParameterSet.DriveCode != driveCode)
                return false;

            if (pp.driveParameterSet.DriveVersion != definition.firmwareVersion)
                return false;

            // A missing name becomes empty, so DefaultFilename's IsNullOrEmpty check then adds no
            // name prefix.
            if (pp.driveParameterSet.DriveName != null)
                DriveName = pp.driveParameterSet.DriveName;
            else
                DriveName = "";

            // The stored text must be a PowerType member name such as "kW"; when it is absent,
            // DrivePowerUnits keeps its current value.
            if (pp.driveParameterSet.DrivePowerUnits != null)
                DrivePowerUnits = (PowerType)Enum.Parse(typeof(PowerType), pp.driveParameterSet.DrivePowerUnits);

            // a special hack to force the priority bulk transfer range parameters at the top of the list to be visible when they were made visible before saving to PColdLib
            // based on the assumption that the index will remain constant, override and lock their visibility



            foreach (ParameterGroup pg in driveParams)
            {
                foreach (Parameter p in pg.Params)
                {
                    // The first pass handles only bulk-transfer priority parameters with a
                    // non-negative index. For each of them it scans every stored item and matches
                    // on group and parameter number. Priority parameters with a negative index are
                    // restored by neither pass.
                    if (p.BulkTransferPriority && p.BulkTransferIndex >= 0)
                    {
                        foreach (Object restoreObject in pp.driveParameterSet.Items)
                        {
                            if (restoreObject is RangeParam)
                            {
                                RangeParam restoreParam = restoreObject as RangeParam;
                                // Only subparameter 0 is restored here, whatever the stored arrays
                                // hold.
                                if (restoreParam.groupNum == p.OwningGroup.GroupNumber && restoreParam.paramNum == p.ParamNum)
                                {
                                    // if the chip is expecting an unsigned value but the dsfx file contained a signed value then
                                    // we need to bitmap the input values to make sure the decimal is correct, values were saved as signed ints in the dsfx rather than unsigned
                                    if ((p as RangeParameter).IsSigned)
                                    {
                                        (p as RangeParameter).SetInternalMax(0, (short)restoreParam.max[0]);
                                        (p as RangeParameter).SetInternalMin(0, (short)restoreParam.min[0]);
                                        // The cast reduces the stored number to the 16-bit signed
                                        // or unsigned form that the parameter's IsSigned flag
                                        // calls for.
                                        p.SetInternalValue(0, (short)restoreParam.currentValue[0]);
                                    }
                                    else
                                    {
                                        (p as RangeParameter).SetInternalMax(0, (ushort)restoreParam.max[0]);
                                        (p as RangeParameter).SetInternalMin(0, (ushort)restoreParam.min[0]);
                                        p.SetInternalValue(0, (ushort)restoreParam.currentValue[0]);
                                    }
                                    // Visibility comes from the file, so a priority parameter
                                    // saved as visible shows again after loading.
                                    p.IsVisible = restoreParam.visible;
                                }
                            }
                        }
                    }
                }
            }
            // End of special hack

            // continue as normal
            foreach (Object o in pp.driveParameterSet.Items)
            {
                // paramNum stays 0 when the stored number is not positive, so the lookup below
                // then uses parameter 0 of the group.
                int paramNum = 0;

                if (o is RangeParam)
                {
                    RangeParam rp = o as RangeParam;
                    if (rp.paramNum > 0)
                        paramNum = rp.paramNum;

                    // Stored items with no matching parameter on this drive are skipped without
                    // error.
                    Parameter p = GetSingleParameter(rp.groupNum, paramNum);
                    if (p != null)
                    {
                        // A kind mismatch between the stored item and the live parameter aborts
                        // the whole restore.
                        if (!(p is RangeParameter))
                            throw new ParameterException("Cannot restore a range to a non-range object");

                        // Priority parameters were set in the first pass and are left alone here,
                        // so this pass cannot overwrite them.
                        if (!p.BulkTransferPriority) // to preserve the meaning of the special hack dont mess with these parameters
                        {
                            // PLC parameters also take their description, display flag, decimals
                            // and sign from the file. The sign is set before the loop, so the
                            // signed or unsigned choice below uses the restored flag.
                            if ((p as RangeParameter).IsPLCParam)
                            {
                                (p as RangeParameter).ShortDescription = rp.description;
                                (p as RangeParameter).ShowPLCParam = rp.showPlcParam;
                                (p as RangeParameter).DecimalPlaces = rp.@decimal;
                                (p as RangeParameter).IsSigned = rp.signFlag;

                            }

                            // The loop runs to the shorter of the stored values and NumSubParams.
                            // For example, 3 stored values on a 2-subparameter parameter restore 2
                            // of them; subparameters with no stored value keep their current
                            // value. max, min, boundary and symbol are indexed by the same
                            // subparNum.
                            for (int subparNum = 0; subparNum < Math.Min(rp.currentValue.Length, p.NumSubParams); subparNum++)
                            {
                                // if the chip is expecting an unsigned but the dsfx contains a signed value we need to bitmap the dsfx numbers
                                if ((p as RangeParameter).IsSigned)
                                {
                                    (p as RangeParameter).SetInternalMax(subparNum, (short)rp.max[subparNum]);
                                    (p as RangeParameter).SetInternalMin(subparNum, (short)rp.min[subparNum]);
                                    p.SetInternalValue(subparNum, (short)rp.currentValue[subparNum]);
                                }
                                else
                                {
                                    (p as RangeParameter).SetInternalMax(subparNum, (ushort)rp.max[subparNum]);
                                    (p as RangeParameter).SetInternalMin(subparNum, (ushort)rp.min[subparNum]);
                                    p.SetInternalValue(subparNum, (ushort)rp.currentValue[subparNum]);
                                }
                                // Boundary and symbol arrays are optional in the file and are
                                // applied only when present.
                                if (rp.boundary != null)
                                    (p as RangeParameter).SetBoundary(subparNum, rp.boundary[subparNum]);
                                if (rp.symbol != null)
                                    (p as RangeParameter).SetSymbol(subparNum, rp.symbol[subparNum]);
                            }

                            (p as RangeParameter).Units = rp.units;
                            (p as RangeParameter).IsVisible = rp.visible;
                        }
                    }                    
                }
                else if (o is ListParam)
                {
                    ListParam lp = o as ListParam;
                    if (lp.paramNum > 0)
                        paramNum = lp.paramNum;

                    Parameter p = GetSingleParameter(lp.groupNum, paramNum);

                    if (p != null)
                    {
                        if (!(p is ListParameter))
                            throw new ParameterException("Cannot restore a list to a non-list object");

                        if (!p.BulkTransferPriority) // to preserve the meaning of the special hack dont mess with these parameters
                        {
                            // Lists restore only their whole value and visibility; there are no
                            // per-subparameter limits.
                            p.InternalValue = lp.currentValue;
                            p.IsVisible = lp.visible;
                        }
                    }
                }
                else if (o is CompositeParam)   //added a new datatype composite
                {
                    CompositeParam cp = o as CompositeParam;
                    if (cp.paramNum > 0)
                        paramNum = cp.paramNum;

                    Parameter p = GetSingleParameter(cp.groupNum, paramNum);

                    if (p != null)
                    {
                        if (!(p is CompositeParameter))
                            throw new ParameterException("Cannot restore a composite to a non-composite object");

                        if (!p.BulkTransferPriority) // to preserve the meaning of the special hack dont mess with these parameters
                        {
                            // Composites, like lists, take only their whole value and visibility.
                            p.InternalValue = cp.currentValue;
                            p.IsVisible = cp.visible;
                        }
                    }
                }
                else
                {
                    // Any stored item that is not a range, list or composite stops the restore
                    // here.
                    throw new ParameterException("Unsupported parameter type");
                }

            }
            // After a successful restore, changes may propagate, the data is no longer treated as
            // default online data, and it is marked as coming from a non-network source.
            allowPropagationOfChanges = true;
            this.isDefaultOnlineData = false;
            this.DriveDataSource = global::DriveSupport.DriveDataSource.NonNetwork;

            return true;
        }

        /// <summary>
        /// Builds a name from the optional drive name, the drive ID, the size, the voltage and
        /// power in the current units, and the firmware version. For example, a DriveName of "Pump
        /// 1" gives the prefix "Pump_1_", followed by driveID, "_S" + size, "_" + voltage + "V_",
        /// power + "kW_V", and the version formatted with two decimal places.
        /// </summary>
        public string DefaultFilename
        {
            get
            {
                driveCodeType driveCode = null;

                // The drive code is turned into its formatted description string and matched,
                // together with the sub code, against the driveCode entries of the first paramSet;
                // the first match wins.
                string driveDesc = Notification.GetFormattedString("DriveDescriptionCode", this.driveCode);


                foreach (driveCodeType dc in definition.paramSet[0].driveCode)
                {
                    if (dc.code == driveDesc && dc.subCode == this.driveSubCode)
                    {
                        driveCode = dc;
                        break;
                    }
                }
     

                // With no matching entry, the literal "ERROR" is returned instead of a name.
                if (driveCode == null)
                    return "ERROR";

                else
                {
                    
                    string driveAdditionalName = "";

                    // A name that contains char 255 adds no prefix. Otherwise spaces become
                    // underscores and a trailing underscore separates the name from the rest.
                    if (!String.IsNullOrEmpty(DriveName))
                        if (!DriveName.Contains(Convert.ToString((char)255)))
                            driveAdditionalName = DriveName.Replace(' ', '_') + "_";


                    // Voltage and power are taken from the kW or the HP fields of the entry,
                    // according to DrivePowerUnits.
                    if (DrivePowerUnits == PowerType.kW)
                        return driveAdditionalName + definition.driveID + "_S" + driveCode.size + "_" +
                                driveCode.voltage_kW + "V_" + driveCode.power_kW + "kW_V" +
                                string.Format("{0:F02}", definition.firmwareVersion);

                    else if (PowerType.HP == DrivePowerUnits)
                        return driveAdditionalName + definition.driveID + "_S" + driveCode.size +
                                "_" + driveCode.voltage_HP + "V_" + driveCode.power_HP + "HP_V" +
                                string.Format("{0:F02}", definition.firmwareVersion);

                    else
                        return "ERROR";
                }
            }
        }

        /// <summary>
        /// Gives the rated power in hundredths of the current unit, using the same drive code
        /// lookup as DefaultFilename. For example, a power_kW of "7.5" yields 750, and "0.375"
        /// yields 37, because the int cast truncates. It returns 0 when no entry matches or the
        /// units are DEFAULT.
        /// </summary>
        public int PowerRating
        {
            get
            {
                driveCodeType driveCode = null;
                // Parsing with en-US number rules keeps '.' as the decimal separator whatever the
                // user's culture is.
                System.Globalization.CultureInfo enUS = new System.Globalization.CultureInfo("en-US");

               string driveDesc = Notification.GetFormattedString("DriveDescriptionCode", this.driveCode);

                foreach (driveCodeType dc in definition.paramSet[0].driveCode)
                {
                    if (dc.code == driveDesc && dc.subCode == this.driveSubCode)
                    {
                        driveCode = dc;
                        break;
                    }
                }

                if (driveCode == null)
                    return 0;

                if (DrivePowerUnits == PowerType.kW)
                    return (int)(Decimal.Parse(driveCode.power_kW, enUS.NumberFormat) * 100);
                else if (PowerType.HP == DrivePowerUnits)
                    return (int)(Decimal.Parse(driveCode.power_HP, enUS.NumberFormat) * 100);

                return 0;
            }
        }

        #region Event handlers

        /// <summary>
        /// One of the parameters watched in address changed event has been changed
        /// </summary>
        private void AddressParamValueChanged(
            object sender,
            EventArgs e)
        {
            // Passes this drive to the addressChanged subscribers, if there are any.
            if (addressChanged != null)
                addressChanged(this);
        }


        #endregion

        #region PLC Code
        /// <summary>
        /// The accessors add or remove the handler with a compare-exchange loop. If another thread
        /// changed the field between the read and the swap, the loop retries with the new value, so
        /// concurrent subscriptions are not lost.
        /// </summary>
        public event PlcStateChangeHandler PlcStateChanged
        {
            add
            {
                PlcStateChangeHandler oldValue;
                PlcStateChangeHandler newValue;
                do
                {
                    oldValue = this.plcStateChanged;
                    newValue = (PlcStateChangeHandler)Delegate.Combine(oldValue, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange(ref this.plcStateChanged, newValue, oldValue) != (object)oldValue);
            }
            remove
            {
                PlcStateChangeHandler oldValue;
                PlcStateChangeHandler newValue;
                do
                {
                    oldValue = this.plcStateChanged;
                    newValue = (PlcStateChangeHandler)Delegate.Remove(oldValue, value);
                }
                while ((object)System.Threading.Interlocked.CompareExchange(ref this.plcStateChanged, newValue, oldValue) != (object)oldValue);
            }
        }

        /// <summary>
        /// Chooses the PLC description whose language is "en" or null, and lets one in the current
        /// language replace it. When several entries match, the last one wins. Each register in the
        /// container is then rebound by index, so the chosen definition needs at least as many
        /// internal registers as RegisterArray has entries.
        /// </summary>
        private void ReloadPLCDefinition()
        {
            PlcDefinition defCurrentLang = null;
            PlcDefinition defEnglish = null;
            PlcDefinition validDefinition = null;

            foreach (PlcDefinition pd in definition.plcDescriptions)
            {
                if (pd.language == "en" || pd.language == null)
                    defEnglish = pd;

                if (pd.language == currentLang)
                    defCurrentLang = pd;
            }

            validDefinition = null;

            if (defEnglish != null)
                validDefinition = defEnglish;

            // When the current language is English, both variables hold the same object and the
            // English choice stands.
            if (defCurrentLang != null && defCurrentLang != defEnglish)
                validDefinition = defCurrentLang;

            plcContainer.currentPlcDef = validDefinition;

            for (int i = 0; i < plcContainer.RegisterArray.Length; i++)
                plcContainer.RegisterArray[i].EntryRegister = validDefinition.internalRegisters[i];
        }

        #region Drive Definition

        /// <summary>
        /// Returns the whole drive definition object, not only its PLC part.
        /// </summary>
        public DriveDefinition GetSupportedPlcDefinitions()
        {
            return definition;
        }
        #endregion

        /// <summary>
        /// This class constructs the PLC grammar object and populates all the function blocks and registers
        /// with the options available from the drive.
        /// </summary>
        public PlcContainer plcContainer
        {
            get
            {
                return container;
            }
        }

        /// <summary>
        /// Returns true if this drive supports PLC (based on the drive definition XML file).
        /// </summary>
        public bool SupportsPlc
        {
            // True whenever the plcDescriptions array exists, even if it is empty.
            get { return (definition.plcDescriptions != null); }
        }

        public bool SupportsPlcParam
        {
            // Taken directly from the drive definition's supportPLCParam flag.
            get { return definition.supportPLCParam; }
        }

        /// <summary>
        /// Return if the drive has PLC with it
        /// </summary>
        public bool DriveHasPlc
        {
            get { return driveHasPlc; }
            // Every assignment raises PlcStateChanged, even when the value does not change.
            set
            {
                driveHasPlc = value;
                if (plcStateChanged != null)
                {
                    plcStateChanged(this);
                }
            }
        }

        /// <summary>
        /// Return PLC Id
        /// </summary>
        public int DrivePlcID
        {
            // Unlike the flags around it, changing the PLC ID raises no event.
            get { return drivePlcID; }
            set { drivePlcID = value; }
        }

        public bool DriveHasLockedPlc
        {
            get { return driveHasLockedPlc; }
            // Like DriveHasPlc, every assignment raises PlcStateChanged.
            set
            {
                driveHasLockedPlc = value;
                if (plcStateChanged != null)
                {
                    plcStateChanged(this);
                }
            }
        }

        /// <summary>
        /// Get Drive Serial Number (actually parameter.00.30 drive serial) from the drive connected
        /// To avoid misconnection for drive like Vector and Lift, which shares the same drive id and version number.
        /// </summary>
        /// <param name="targetAddress">address of the drive to communicate with</param>
        /// <param name="serialNumber">drive serial number</param>
        /// <param name="firmwareVersion">drive firmware version</param>
        /// <param name="driveType">drive type</param>
        /// <returns></returns>
        public bool GetSerialNumberFromDrive(int targetAddress, out string serialNumber, out int firmwareVersion, out string driveType)
        {
            // The outs are set first, so any false return leaves an empty serial number, version 0
            // and a null drive type, unless the drive type was already filled in.
            serialNumber = "";
            firmwareVersion = 0;
            driveType = null;

            // Reads parameter 0.30 subparameter 0, runs the drive-type handshake, maps the code to
            // a type name, and reads the info message for the firmware version, stopping at the
            // first failed step. Any exception falls through to the final return false.
            DriveComms drive = driveSupport.GetNewCommsObject(this.DriveCommsProtocol);

            if (drive.CommsError)
                return false;

            int driveIDInfo = -1;

            try
            {
                ReadParameterValue result;
                // The arguments 0, 30, 0 select group 0, parameter 30, subparameter 0.
                DriveComms.commResult commResult = drive.ReadSingleParam(DriveComms.targetDevice.DRIVE, targetAddress, 0, 30, 0, out result);

                if (commResult != DriveComms.commResult.SUCCESS)
                    return false;

                // read full six digit info - drive type and size, see Optidrive P2 communication protocol, page 21
                driveIDInfo = drive.IDHandshakeMessageWithDriveType(DriveComms.targetDevice.DRIVE, targetAddress, null, 0, out commResult);




                if (commResult != DriveComms.commResult.SUCCESS)
                    return false;
                

                int errorCode;
                bool validDriveID;
                //get drive type instead of the id                 
                driveType = this.DriveSupport.GetDriveTypeBaseOnCode(driveIDInfo, out validDriveID, out errorCode);

                InfoMessage driveInfoMessage;
                commResult = drive.ReadInfoMessage(DriveComms.targetDevice.DRIVE, targetAddress, out driveInfoMessage);

                if (commResult != DriveComms.commResult.SUCCESS)
                    return false;

                // The firmware version comes from the info message's IOSoftVer, not from the
                // parameter read.
                firmwareVersion = driveInfoMessage.IOSoftVer;

                // The serial is built from four fields of the 0.30 reply, each zero-padded. For
                // example, Value 5, Max 123, Min 7 and a
                // Boundary*BULK_TRANSFER_VISIBILITY_START+DisplaySymbol of 42 give "05" + "0123" +
                // "07" + "042" = "05012307042". Larger numbers are not truncated, so the length
                // can grow.
                string driveSerial = "";
                driveSerial += result.Value.ToString("D2");
                driveSerial += result.Max.ToString("D4");
                driveSerial += result.Min.ToString("D2");
                driveSerial += (result.Boundary * BULK_TRANSFER_VISIBILITY_START + result.DisplaySymbol).ToString("D3");

                serialNumber = driveSerial;
                return true;
            }
            catch
            { }
            finally
            {
                // Closing in finally releases the comms object on success, on failure and after a
                // swallowed exception.
                drive.Close();
            }
            return false;
        }

        /// <summary>
        /// Reads program code from the drive into the supplied byte array
        /// </summary>
        public bool ReadPlcFromDrive(IProgressFeedback progress, int targetAddress, out byte[] compiledCode)
        {         
            // Pending UI messages are handled before the blocking comms work starts.
            Application.DoEvents();
            // A zeroed 2048-byte buffer stays in the out parameter whenever the method returns
            // before the transfer call replaces it.
            compiledCode = new byte[2048];

            driveSupport.SetOpeningCommPortMessage(progress);

            DriveComms drive = driveSupport.GetNewCommsObject(DriveCommsProtocol);

            if (drive.CommsError)
                return false;

            try
            {

                progress.Message = Notification.GetFormattedString("DriveCheckingDriveStatusProgressMsg");

                DriveComms.commResult commResult;
                //read full six digit info - drive type and size, see Optidrive P2 communication protocol, page 21
                int id_info = drive.IDHandshakeMessageWithDriveType(DriveComms.targetDevice.DRIVE, targetAddress, null, 0, out commResult);

                //Error code -1, drive type and size information is not found in scaling parameter, e.g. Lift and Vector                
                if (id_info == -1)
                    {
                        Notification.ShowMessage("DriveCannotDetermineDriveTypeMsgBox");
                        return false;
                    }
                    

                    
                    // Only drives with comms type "P2" can hold a PLC. The bits kept by the 0x0F00
                    // mask must also equal FIRMWARE_BADGE; for example, an id_info of 0x1234 masks
                    // to 0x0200.
                    if (this.DriveSupport.GetCommsTypeBaseOnCode(id_info) != "P2")
                    {
                        Notification.ShowMessage("PlcNotSupport");
                        return false;
                    }
                    else if ((id_info & 0x0F00) != DriveSupport.FIRMWARE_BADGE)
                    {
                        Notification.ShowMessage("DriveSupportCannotSupportDrive", targetAddress);
                        return false;
                    }

                DriveComms.driveStatus status;
                int lastTrip;
                commResult = drive.GetDriveStatus(DriveComms.targetDevice.DRIVE, targetAddress, out status, out lastTrip);

                if (commResult != DriveComms.commResult.SUCCESS)
                {
                    Notification.ShowMessage("DriveCannotGetDriveStatusMsgBox");
                    return false;
                }

                // The program is read only when the drive is stopped, tripped or inhibited; in any
                // other state the user is asked to stop the drive.
                switch (status)
                {
                    case DriveComms.driveStatus.STOPPED:
                    case DriveComms.driveStatus.TRIPPED:
                    case DriveComms.driveStatus.DRIVE_INHIBIT:
                        bool hasPlc, locked;

                        progress.Message = Notification.GetFormattedString("DriveStatusOk");

                        // A missing reply aborts. A drive with no PLC, or with a locked PLC, is
                        // refused before any transfer.
                        commResult = drive.HasPlc(DriveComms.targetDevice.DRIVE, targetAddress, out hasPlc, out locked);
                        if (commResult == DriveComms.commResult.NO_REPLY)
                        {
                            Notification.ShowMessage("DriveCommsLostMsgBox");
                            return false;
                        }
                        else if (hasPlc == false)
                        {
                            Notification.ShowMessage("NoPlcInDrive");
                            return false;
                        }
                        else if (locked == true)
                        {
                            Notification.ShowMessage("PlcLockedInDrive");
                            return false;
                        }

                        progress.Message = Notification.GetFormattedString("ReadingPlcFromDrive");

                        commResult = drive.ReadPlcFromDrive(DriveComms.targetDevice.DRIVE, targetAddress, out compiledCode, null, progress);
                        if (commResult != DriveComms.commResult.SUCCESS)
                        {
                            // On failure, the error-reply case is reported first, then user
                            // cancellation, and anything else is reported as lost comms.
                            if (commResult == DriveComms.commResult.ERROR_REPLY)
                                Notification.ShowMessage("DriveErrorReplyMsgBox");
                            else if (progress.Cancel)
                                Notification.ShowMessage("DriveTransferCancelledMsgBox");
                            else
                                Notification.ShowMessage("DriveCommsLostMsgBox");
                        }
                        return (commResult == DriveComms.commResult.SUCCESS);


                    default:
                        Notification.ShowMessage("DriveStopTheDriveMsgBox");
                        return false;
                }
            }
            finally
            {
                drive.Close();
            }
        }

        /// <summary>
        /// Writes compiled code from the supplied byte array or one generated from the Control Editor to the drive
        /// </summary>
        public bool WritePlcToDrive(IProgressFeedback progress, bool lockProgram, int targetAddress, byte[] compileResult, bool isDataFile)
        {
            Application.DoEvents();

            // The checks below always address the drive; only the final write switches to the
            // OPTISTICK target.
            DriveComms.targetDevice targetDevice = DriveComms.targetDevice.DRIVE;
            driveSupport.SetOpeningCommPortMessage(progress);

            DriveComms drive = driveSupport.GetNewCommsObject(DriveCommsProtocol);

            if (drive.CommsError)
                return false;

            try
            {
                progress.Message = Notification.GetFormattedString("DriveCheckingDriveStatusProgressMsg");

                DriveComms.commResult commResult;
                //read full six digit info - drive type and size, see Optidrive P2 communication protocol, page 21
                int id_info = drive.IDHandshakeMessageWithDriveType(targetDevice, targetAddress, null, 0, out commResult);
                
                if (id_info == -1)
                {                    
                    Notification.ShowMessage("DriveCannotDetermineDriveTypeMsgBox");
                    return false; 
                }
                    

                    if (this.DriveSupport.GetCommsTypeBaseOnCode(id_info) != "P2")
                    {
                        Notification.ShowMessage("PlcNotSupport");
                        return false;
                    }
                    else if ((id_info & 0x0F00) != DriveSupport.FIRMWARE_BADGE)
                    {
                        Notification.ShowMessage("DriveSupportCannotSupportDrive", targetAddress);
                        return false;
                    }

                InfoMessage driveInfoMessage;
                commResult = drive.ReadInfoMessage(targetDevice, targetAddress, out driveInfoMessage);

                if (commResult != DriveComms.commResult.SUCCESS)
                {
                    Notification.ShowMessage("DriveCannotGetDriveStatusMsgBox");
                    return false;
                }

                // Data files skip the version checks. Compiled programs must meet both the
                // compiler minimum and the requested minimum.
                if (isDataFile == false)
                {
                    // Masking off the low nibble groups the drive codes; for example, 0x1043 &
                    // 0xFFF0 gives 0x1040. Codes 0x1010 and 0x1040 are checked against the HVAC
                    // minimums and all other codes against the general ones.
                    int driveType = driveInfoMessage.DriveIDAndInfo & 0xFFF0;
                    if (driveInfoMessage.IOSoftVer < this.container.CompilerMinVersionHVAC())
                    {
                        if (driveType == 0x1010 || driveType == 0x1040)
                        {
                            Notification.ShowMessage("DriveVersionLowerThanCompilerMsgBox");
                            return false;
                        }

                    }

                    if (driveInfoMessage.IOSoftVer < this.container.CompilerMinVersion())
                    {
                        if (driveType != 0x1010 && driveType != 0x1040)
                        {
                            Notification.ShowMessage("DriveVersionLowerThanCompilerMsgBox");
                            return false;
                        }
                    }

                    // The compiler minimums are checked before the requested minimums, and each
                    // failure shows a different message.
                    if (driveInfoMessage.IOSoftVer < this.container.MinHVACVersionRequested())
                    {
                        if (driveType == 0x1010 || driveType == 0x1040)
                        {
                            Notification.ShowMessage("DriveVersionLowerMsgBox");
                            return false;
                        }
                    }

                    if (driveInfoMessage.IOSoftVer < this.container.MinVersionRequested())
                    {
                        if (driveType != 0x1010 && driveType != 0x1040)
                        {
                            Notification.ShowMessage("DriveVersionLowerMsgBox");
                            return false;
                        }
                    }
                }                  

                DriveComms.driveStatus status;
                int lastTrip;
                commResult = drive.GetDriveStatus(targetDevice, targetAddress, out status, out lastTrip);

                if (commResult != DriveComms.commResult.SUCCESS)
                {
                    Notification.ShowMessage("DriveCannotGetDriveStatusMsgBox");
                    return false;
                }

                switch (status)
                {
                    case DriveComms.driveStatus.STOPPED:
                    case DriveComms.driveStatus.TRIPPED:
                    case DriveComms.driveStatus.DRIVE_INHIBIT:
                        progress.Message = Notification.GetFormattedString("DriveStatusOk");

                        byte[] result;

                        // With no bytes supplied, the container's current program is compiled, the
                        // lock state is applied, and its CompiledCode is sent.
                        if (compileResult == null)
                        {
                            container.CompileProgram();

                            container.LockCurrentProgram(lockProgram);

                            result = container.CompiledCode;
                        }
                        else
                        {
                            // The supplied array is used directly, so any change below also alters
                            // the caller's array.
                            result = compileResult;

                            // Byte 2041 is read as the lock flag, where nonzero means locked. It
                            // is rewritten only when it differs from lockProgram, which also makes
                            // the checksum recomputation necessary.
                            if (lockProgram != ((result[2041] == 0) ? false : true))
                            {
                                result[2041] = Convert.ToByte(lockProgram ? 1 : 0);

                                // The sum covers 1023 two-byte words from bytes 0 to 2045. Each
                                // word is the first byte times BULK_TRANSFER_VISIBILITY_START plus
                                // the second byte, and the UInt16 total wraps on overflow. For
                                // example, a total of 0x0001 becomes 0xFFFE after the NOT below.
                                UInt16 checksum = 0;
                                for (int i = 0; i < 1023; i++)
                                {
                                    //calculate all the codes, every code contains two bytes
                                    UInt16 temp = 0;
                                    byte[] tempcode = new byte[2];
                                    tempcode[0] = result[i * 2];
                                    tempcode[1] = result[i * 2 + 1];
                                    temp = (UInt16)(tempcode[0] * BULK_TRANSFER_VISIBILITY_START + tempcode[1]);
                                    checksum += temp;
                                }

                                //additional NOT operation which is implemented in transferring plc in VSD
                                checksum = (UInt16)(~checksum);

                                //compute checksum is implemented in MMI while in downloadplc function, generatereplyMessage,
                                //it will do this to replace adding three dots operation in the circuit compiling
                                result[2046] = (byte)(checksum / BULK_TRANSFER_VISIBILITY_START);
                                // The complemented checksum is split back into two bytes at 2046
                                // and 2047, mirroring how each word was formed.
                                result[2047] = (byte)(checksum % BULK_TRANSFER_VISIBILITY_START);
                            }
                        }

                        progress.Message = Notification.GetFormattedString("WritingPlcToDrive");

                        // Addresses 255 and 254 send the program to the OPTISTICK target instead
                        // of the drive.
                        commResult = drive.WritePlcToDrive(((targetAddress != 255) && (targetAddress != 254)) ? DriveComms.targetDevice.DRIVE : DriveComms.targetDevice.OPTISTICK, targetAddress, result, null, progress);

                        if (commResult == DriveComms.commResult.SUCCESS)
                            Notification.ShowMessage("DrivePlcSentSuccessMsgBox");
                        else if (commResult == DriveComms.commResult.ERROR_REPLY)
                            Notification.ShowMessage("DriveErrorReplyMsgBox");
                        else
                        {
                            if (progress.Cancel)
                                Notification.ShowMessage("DriveTransferCancelledMsgBox");
                            else
                                Notification.ShowMessage("DriveCommsLostMsgBox");
                        }
                        // The result message has already been shown; the caller only learns
                        // success or failure.
                        return (commResult == DriveComms.commResult.SUCCESS);
                    default:
                        Notification.ShowMessage("DriveStopTheDriveMsgBox");
                        return false;
                }
            }
            finally
            {
                drive.Close();
            }
        }

        /// <summary>
        /// Erases the compiled code from the drive
        /// </summary>
        public bool ErasePlcInDrive(IProgressFeedback progress, int targetAddress)
        {
            // Follows the same handshake and status checks as the read and write methods before
            // erasing.
            Application.DoEvents();

            DriveComms drive = driveSupport.GetNewCommsObject(DriveCommsProtocol);

            if (drive.CommsError)
                return false;

            try
            {
                progress.Message = Notification.GetFormattedString("DriveCheckingDriveStatusProgressMsg");


                DriveComms.commResult commResult;
                //read full six digit info - drive type and size, see Optidrive P2 communication protocol, page 21
                int id_info = drive.IDHandshakeMessageWithDriveType(DriveComms.targetDevice.DRIVE, targetAddress, null, 0, out commResult);
                
                if (id_info == -1)
                {
                    Notification.ShowMessage("DriveCannotDetermineDriveTypeMsgBox");
                    return false;
                }
    

                if (this.DriveSupport.GetCommsTypeBaseOnCode(id_info) != "P2")
                {
                    Notification.ShowMessage("PlcNotSupport");
                    return false;
                }
                else if ((id_info & 0x0F00) != DriveSupport.FIRMWARE_BADGE)
                {
                    Notification.ShowMessage("DriveSupportCannotSupportDrive", targetAddress);
                    return false;
                }

                DriveComms.driveStatus status;
                int lastTrip;

                commResult = drive.GetDriveStatus(DriveComms.targetDevice.DRIVE, targetAddress, out status, out lastTrip);

                if (commResult != DriveComms.commResult.SUCCESS)
                {
                    Notification.ShowMessage("DriveCannotGetDriveStatusMsgBox");
                    return false;
                }

                switch (status)
                {
                    case DriveComms.driveStatus.STOPPED:
                    case DriveComms.driveStatus.TRIPPED:
                    case DriveComms.driveStatus.DRIVE_INHIBIT:
                        progress.Message = Notification.GetFormattedString("DriveStatusOk");

                        // The status-OK message is replaced at once by the erasing message.
                        progress.Message = Notification.GetFormattedString("ErasingPlcInDrive");

                        // No progress object is passed to the erase, but a failure still checks
                        // progress.Cancel to choose the message.
                        commResult = drive.ErasePlcInDrive(DriveComms.targetDevice.DRIVE, targetAddress);

                        if (commResult == DriveComms.commResult.SUCCESS)
                            Notification.ShowMessage("DrivePlcEraseSuccessMsgBox");
                        else if (commResult == DriveComms.commResult.ERROR_REPLY)
                            Notification.ShowMessage("DriveErrorReplyMsgBox");
                        else
                        {
                            if (progress.Cancel)
                                Notification.ShowMessage("DriveErasePlcCancelledMsgBox");
                            else
                                Notification.ShowMessage("DriveCommsLostMsgBox");
                        }
                        return (commResult == DriveComms.commResult.SUCCESS);

                    default:
                        Notification.ShowMessage("DriveStopTheDriveMsgBox");
                        return false;
                }
            }
            finally
            {
                drive.Close();
            }
        }

        /// <summary>
        /// Erases the program on the OPTISTICK target at address 255 without any handshake or drive
        /// status check.
        /// </summary>
        public bool ErasePlcInOptistick(IProgressFeedback progress)
        {
            Application.DoEvents();

            DriveComms targetDrive = driveSupport.GetNewCommsObject(DriveCommsProtocol);

            if (targetDrive.CommsError)
                return false;

            try
            {
                byte[] tmpCompiledCode = new byte[2048];
                for (int i = 0; i < 2046; i++)
                    tmpCompiledCode[i] = 0x00;

                tmpCompiledCode[2046] = 0xff;
                tmpCompiledCode[2047] = 0xff;

                progress.Message = Notification.GetFormattedString("ErasingPlcInOptistick", Notification.GetFormattedString("optiStickName"));

                // The result decides which message is shown: success, error reply, cancellation,
                // or lost comms.
                DriveComms.commResult erasePlcResult = targetDrive.ErasePlcInDrive
                    (DriveComms.targetDevice.OPTISTICK, 255);

                if (erasePlcResult == DriveComms.commResult.SUCCESS)
                    Notification.ShowMessage("OptistickEraseSuccessMsgBox", Notification.GetFormattedString("optiStickName"));
                else if (erasePlcResult == DriveComms.commResult.ERROR_REPLY)
                    Notification.ShowMessage("DriveOptiStickErrorReplyMsgBox", Notification.GetFormattedString("optiStickName"));
                else
                {
                    if (progress.Cancel)
                        Notification.ShowMessage("DriveErasePlcCancelledMsgBox");
                    else
                        Notification.ShowMessage("DriveCommsLostMsgBox");
                }

                return (erasePlcResult == DriveComms.commResult.SUCCESS);
            }
            finally
            {
                targetDrive.Close();
            }
        }

        /// <summary>
        /// Writes currently compiled code to the OptiStick
        /// </summary>
        public bool WritePlcToOptistick(IProgressFeedback progress, bool lockProgram)
        {
            Application.DoEvents();

            // A program that does not compile raises an exception before any comms object is
            // opened.
            if (!container.isValid())
                throw new InvalidOperationException("Cannot write a PLC program that doesn't compile");

            driveSupport.SetOpeningCommPortMessage(progress);
            DriveComms targetDrive = driveSupport.GetNewCommsObject(DriveCommsProtocol);

            if (targetDrive.CommsError)
                return false;

            try
            {
                // The program is compiled afresh on each call, and the lock state is applied to
                // that compiled code before it is sent.
                container.CompileProgram();
                container.LockCurrentProgram(lockProgram);
                byte[] result = container.CompiledCode;


                progress.Message = Notification.GetFormattedString("WritingPlcToOptistick", Notification.GetFormattedString("optiStickName"));

                // The OPTISTICK target is always addressed as 255.
                DriveComms.commResult transferResult = targetDrive.WritePlcToDrive
                                         (DriveComms.targetDevice.OPTISTICK,
                                            255,
                                            result,
                                            null,
                                            progress);

                if (transferResult == DriveComms.commResult.SUCCESS)
                    Notification.ShowMessage("OptistickPlcTransferSuccessMsgBox", Notification.GetFormattedString("optiStickName"));
                else if (transferResult == DriveComms.commResult.ERROR_REPLY)
                    Notification.ShowMessage("DriveOptiStickErrorReplyMsgBox", Notification.GetFormattedString("optiStickName"));
                else
                {
                    if (progress.Cancel)
                        Notification.ShowMessage("DriveTransferCancelledMsgBox");
                    else
                        Notification.ShowMessage("DriveCommsLostMsgBox");
                }


                return (transferResult == DriveComms.commResult.SUCCESS);
            }
            finally
            {
                targetDrive.Close();
            }
        }
        #endregion PLC Code

        #region Scope and Data Logging Codes

        public bool SupportsScope
        {
            // True whenever the drive definition has a scope array.
            get { return (definition.scope != null); }
        }

        public bool SupportNewScopeProtocol
        {
            // Delegated to the loaded trip code list.
            get { return this.scopeTripCodeList.SupportNewProtocol; }
        }

        public bool SupportsScopeTriggerControl
        {
            // True for drive type codes from 0x1000 up to, but not including, 0xF00F, or for any
            // drive using the "E3" protocol. For example, 0x1040 qualifies, while 0x0F00 qualifies
            // only on "E3".
            get { return (DriveTypeCode >= 0x1000 && DriveTypeCode < 0xF00F) || definition.driveCommsProtocol == "E3"; }
        }

        /// <summary>
        /// Return status of Scope Data existance in MMI
        /// </summary>
        public bool DriveHasTriggerData
        {
            get { return driveHasTriggerData; }
            set
            {
                // The event is raised only on a real change. Its second argument is always true
                // here, whereas the setting setter below passes the current setting flag.
                if (driveHasTriggerData != value)
                {
                    driveHasTriggerData = value;
                    if (triggerDataValidChanged != null)
                    {
                        triggerDataValidChanged(driveHasTriggerData, true);
                    }
                }
            }
        }

        /// <summary>
        /// Return status of TriggerSetting Existence
        /// </summary>
        public bool DriveHasTriggerSetting
        {
            get { return driveHasTriggerSetting; }
            set
            {
                // Raises the same event as DriveHasTriggerData, passing the current data flag
                // together with the new setting flag.
                if (driveHasTriggerSetting != value)
                {
                    driveHasTriggerSetting = value;
                    if (triggerDataValidChanged != null)
                    {
                        triggerDataValidChanged(driveHasTriggerData, driveHasTriggerSetting);
                    }
                }
            }
        }

        public scopeDefinition ScopeDefinition
        {
            // Returns the definition chosen by LoadScopeDefinition or ReLoadScopeDefinition; it is
            // null until one of them has run.
            get { return scopeSet; }
        }

        public ScopeProperty ScopeProperty
        {
            get { return scopeProperties; }
            // Replacing this object also changes which buffers driveScopeBuffers returns.
            set { scopeProperties = value; }
        }

        public LoggableItemList ScopeItemList
        {
            get { return scopeItemList; }
        }

        public LoggingTripCodeList ScopeTripCodeList
        {
            get { return scopeTripCodeList; }
        }

        /// <summary>
        /// Picks the scope definition with the same language rule as the PLC definition: "en" or
        /// null first, then the current language if it is a different entry. It iterates
        /// definition.scope, so it needs a drive for which SupportsScope is true.
        /// </summary>
        private void LoadScopeDefinition()
        {
            scopeDefinition[] scs = definition.scope;

            scopeDefinition defCurrentLang = null;
            scopeDefinition defEnglish = null;

            foreach (scopeDefinition sc in scs)
            {
                if (sc.language == "en" || sc.language == null)
                    defEnglish = sc;

                if (sc.language == currentLang)
                    defCurrentLang = sc;
            }

            scopeSet = null;

            if (defEnglish != null)
                scopeSet = defEnglish;

            if (defCurrentLang != null && defCurrentLang != defEnglish)
                scopeSet = defCurrentLang;
        }

        /// <summary>
        /// Repeats the same selection as LoadScopeDefinition, so a language change can pick a
        /// different scope definition.
        /// </summary>
        private void ReLoadScopeDefinition()
        {
            scopeDefinition[] scs = definition.scope;

            scopeDefinition defCurrentLang = null;
            scopeDefinition defEnglish = null;

            foreach (scopeDefinition sc in scs)
            {
                if (sc.language == "en" || sc.language == null)
                    defEnglish = sc;

                if (sc.language == currentLang)
                    defCurrentLang = sc;
            }

            scopeSet = null;

            if (defEnglish != null)
                scopeSet = defEnglish;

            if (defCurrentLang != null && defCurrentLang != defEnglish)
                scopeSet = defCurrentLang;

        }

        /// <summary>
        /// Save Scope Data to file "filename"
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="interval"></param>
        /// <param name="maxTime"></param>
        /// <param name="isTrigger"></param>
        /// <param name="registerName"></param>
        /// <param name="channelSetting"></param>
        /// <param name="loggingControl"></param>
        /// <param name="data"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool SaveScopeData(string filename,
                                  double interval,
                                  double maxTime,
                                  bool isTrigger,
                                  string registerName,
                                  string channelSetting,
                                  string loggingControl,
                                  string data,
                                  out string errorMessage)
        {

            // The program object is built outside the try, so only errors raised while writing the
            // file are caught and turned into errorMessage.
            ScopeProgram sp = SaveScopeDataToXml(interval, maxTime, isTrigger, registerName, channelSetting, loggingControl, data);
            XmlUtils xmlUtils = new XmlUtils();
            try
            {
                xmlUtils.WriteCompressedXmlToFile(sp, typeof(ScopeProgram), filename);
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return false;
            }


            errorMessage = "";
            // On success errorMessage is empty, never null.
            return true;
        }

        /// <summary>
        /// Save Scope Settings to file "filename"
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="registerNames"></param>
        /// <param name="channelSetting"></param>
        /// <param name="logSetting"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool SaveScopeSetting(string filename,
                                     string registerNames,
                                     string channelSetting,
                                     string logSetting,
                                     out string errorMessage)
        {
            // Works like SaveScopeData: only errors raised while writing are reported through
            // errorMessage and a false result.
            ScopeSetting ss = SaveScopeSettingsToXml(registerNames,
                                                     channelSetting,
                                                     logSetting);
            XmlUtils xmlUtils = new XmlUtils();
            try
            {
                xmlUtils.WriteCompressedXmlToFile(ss, typeof(ScopeSetting), filename);
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return false;
            }
            errorMessage = "";
            return true;
        }
        #endregion

        #region MMI New Scope
        // Replace mmi.iscope file elements

        private List<List<double>> driveScopeBuffers
        {
            get
            {
                // Reads through the current ScopeProperty object on each access rather than
                // keeping its own copy of the buffers.
                return scopeProperties.DriveScopeBuffers;
            }
        }




        #endregion


    }
}
