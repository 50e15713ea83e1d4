namespace DriveSupport {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using Antlr.Runtime;

    /// <summary>
    /// Range Parameter Implemenation supporting all functionality reqiured by a Range Parameters
    /// </summary>
    public class RangeParameter : Parameter, IParamFormatEvaluator
    {
        #region Constants

        private const string RANGE_EXT_SEPERATOR = ",";

        private const string RANGE_INT_SEPERATOR = " .. ";
        #endregion
        #region Private

        List<int> specialValues = new List<int>();
        private rangeType rangeDefinition;
        /// <summary>
        /// All three per-sub-parameter arrays are sized from numberOfSubParams in the constructor,
        /// so every index argument below must be less than NumSubParams.
        /// </summary>
        private int[] internalMin;
        private int[] internalMax;
        private int internalDef;
        private int userDef;
        private int[] internalVal;
        private byte[] internalBoundary;
        private byte[] internalSymbol;
        private short tempVal;
        /// <summary>
        /// Number of decimal places in the stored integer; display and parse both scale by 10 to
        /// this power.
        /// </summary>
        private int internalResolution = 0;
        List<resolutionDefinition> internalResolutionDefinitions = new List<resolutionDefinition>();
        private string rangeInUse;
        private int displayDivisor;
        private int multiplier;
        private string units;
        private bool userEditParam = false;
        private plcParamUnitList plcUnits;
        protected bool isVisible = true;
        private bool hasEdited = false;
        private bool showPLCParam;
        private bool setAsHidden = true;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructs a rangeParameter belonging to a composite parameter
        /// </summary>
        /// <param name="definition">The definition of the parameter created in the modules XML file</param>
        public RangeParameter(rangeType definition, int driveCode, CompositeParameter parent, int driveSubCode)
            : this(definition, driveCode, parent.OwningGroup, driveSubCode)
        {
            this.compositeParent = parent;
        }

        /// <summary>
        /// Constructs a rangeParameter with a drive code
        /// </summary>
        /// <param name="definition">The definition of the parameter created in the modules XML file</param>
        /// <param name="driveCode">The Drive EEPROM Code for the parameter</param>
        public RangeParameter(rangeType definition, int driveCode, ParameterGroup owningGroup, int driveSubCode)
            : base(definition, driveCode, owningGroup, driveSubCode)
        {

            // The definition object is kept and shared, so the IsSigned and RealTimeUpdate setters
            // write back into it.
            rangeDefinition = definition;
            string defValue = rangeDefinition.defaultValue;
            plcUnits = rangeDefinition.plcUnits;
            this.isVisible = definition.isVisible;
  
            // initialise the arrays
            internalMax = new int[definition.numberOfSubParams];
            internalMin = new int[definition.numberOfSubParams];
            internalVal = new int[definition.numberOfSubParams];
            internalBoundary = new byte[definition.numberOfSubParams];
            internalSymbol = new byte[definition.numberOfSubParams];

            // For unsigned parameters the default is truncated to 16 bits here, so for example an
            // expression giving -1 is stored as 65535.
            if (definition.signed) internalDef = ProcessParamAntlr(defValue);
            else internalDef = (ushort)ProcessParamAntlr(defValue);

            internalResolution = ProcessParamAntlr(definition.internalResolution);

            displayDivisor = rangeDefinition.displayDivisor;
            multiplier = rangeDefinition.multiplier;

            // A units string containing braces is treated as a selection expression; if evaluating
            // it throws, the units fall back to an empty string rather than failing construction.
            try
            {
                if (rangeDefinition.units.Contains("{") || rangeDefinition.units.Contains("}"))
                            units = ( ProcessUnitSelectionAntlr(rangeDefinition.units));
                else
                            units = rangeDefinition.units;
            }
            catch
            {
                units = "";
            }
            // populate internal resolution structures
            foreach (resolutionDefinition temp in rangeDefinition.displayResolution)
            {
                internalResolutionDefinitions.Add(temp);
            }

            // ValidRanges is first tried as a literal range list; if parsing throws, it is
            // evaluated as a selection expression and the result is parsed instead. If both fail,
            // rangeInUse stays empty and IsValidValue then accepts only values inside the current
            // min and max.
            try
            {
                // check if its already a range i.e. does it already exist?
                ProcessRange(rangeDefinition.validRanges);
                rangeInUse = rangeDefinition.validRanges;
            }
            catch (Exception)
            {
                // no so it must be a selection formula
                // select based on current state of drive etc

                try
                {
                    string tmp = ProcessRangeSelectionAntlr(rangeDefinition.validRanges);
                    ProcessRange(tmp);
                    rangeInUse = tmp;
                }
                catch (Exception)
                {
                    // still no failed set the range as empty
                    rangeInUse = "";
                }
            }

            // This runs after the ranges are set, so each sub-value starts at the default; it may
            // also trigger propagation and change notifications during construction.
            SetToDefault();

        }
        #endregion
        #region Implementation of abstract Paramater

        /// <summary>
        /// Only sub-values that differ from the default are written, and the change is notified
        /// once per changed entry, not once per call.
        /// </summary>
        public override void SetToDefault()
        {
            for (int i = 0; i < NumSubParams; i++)
			{
                // InternalDefaultValue is cast to 16 bits, so a raw stored value that differs only
                // in its upper bits still counts as different and is rewritten.
                if (internalVal[i] != InternalDefaultValue)
                {
                    SetInternalValue(i, InternalDefaultValue);
                    NotifyParameterChanged();
                }
			}
        }
        public override void SetToUserDefault()
        {
            for (int i = 0; i < NumSubParams; i++)
            {
                if (internalVal[i] != UserDefaultValue)
                {
                    SetInternalValue(i, UserDefaultValue);
                    NotifyParameterChanged();
                }
            }
        }
        /// <summary>
        /// Gets the display value string of the parameter
        /// </summary>
        public override string DisplayValue
        {
            get { return GetDisplayCurrent(); }
        }

        public override string DefaultValue
        {
            get { return GetDisplayDef(); }
        }

        public override string UserDefaultDisplayValue
        {
            get { return GetDisplayUserDef(); }
        }

        /// <summary>
        /// Indicates whether the parameter is an address parameter (COMMS)
        /// </summary>
        public bool IsAddressParam
        {
            get { return rangeDefinition.isAddressParam; }
        }

        /// <summary>
        /// Indicates whether the parameter affects visiblity of other parameters
        /// </summary>
        public bool AffectsVisibilty
        {
            get { return rangeDefinition.affectsGroupVisibility; }
        }

        public override bool IsSigned
        {
            get { return rangeDefinition.signed; }
            set { rangeDefinition.signed = value; }
        }

        public override bool HasEdited
        {
            get { return hasEdited; }
            set { hasEdited = value; }
        }

        /// <summary>
        /// Gives the decimal places of the parameter
        /// </summary>
        public override int DecimalPlaces
        {
            get { return internalResolution; }
            set { internalResolution = value; }
        }

        /// <summary>
        /// Gets the Plc parameter unit from index
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>The plc unit</returns>
        public override string GetPlcParamUnit(int index)
        {
            int i = 0;
            if (plcUnits != null)
            {                
                // Text and index are parallel arrays: the text at the same position as the first
                // matching index is returned, and an unmatched index gives an empty string.
                List<string> temp = new List<string>(this.plcUnits.text);
                List<int> tempInt = new List<int>(this.plcUnits.index);
                foreach (int val in tempInt)
                {
                    if (val == index)
                    {
                        return temp[i];
                    }
                    i++;
                }
            }
            return "";
        }
        #endregion
        #region Public Functions

        /// <summary>
        /// Returns a display string for the given internal value including resolution
        /// </summary>
        /// <param name="internalValue">The Internal value to use</param>
        /// <param name="type">The type of the value i.e. Current, Default or Max values are stored differently</param>
        /// <returns>The display value</returns>
        protected string GetDisplayString(int internalValue, int type)
        {
            int tempRes = 0;
            if (type == 3)
            {
                tempRes = this.internalResolution;
            }
            else
            {
                // check the resolution table for the correct multiplier
                foreach (resolutionDefinition res in internalResolutionDefinitions)
                {
                    // Resolution entries are checked in order and the first one whose condition
                    // holds and whose internal range covers the value wins; with no match the
                    // value is shown with no decimals.
                    if ((res.condition == null) || (res.condition == "") || ProcessConditionAntlr(res.condition))
                    {
                        if ((internalValue >= res.internalValueMin) && (internalValue <= res.internalValueMax))
                        {
                            tempRes = res.displayResolution;
                            break;
                        }
                    }
                }
            }

            double d;
            // are we dealing with the max?
            if (type == 1)
            {
                // yes so we need to ensure we divide by the actual resolution that the parameter has so multiply by
                // the factor in the spec then divide again by the display change resolution to convert to display resolution. 
                // Convert comms units to actual units from specification
                double tmp = (internalValue * this.rangeDefinition.multiplier / Math.Pow(10, internalResolution))
                    / this.rangeDefinition.displayDivisor;

                // the units are same as in XML file
                if (this.Units == this.rangeDefinition.units)
                {
                    // no conversion needed
                    d = tmp;
                }
                else if (this.Units == "Hz")
                {
                    // frequency display changes between Hz and rpm
                    // Apply conversion
                    d = tmp * this.rangeDefinition.displayDivisor / 60;
                }
                else if (this.Units == "rpm")
                {
                    d = tmp * 60 / this.DisplayDivisor;
                }
                else
                {
                    // Worked example: internal 1500, multiplier 1, resolution 1, divisor 1 gives
                    // 1500 / 10 = 150.0.
                    d = (internalValue * this.Multiplier / Math.Pow(10, this.internalResolution)) / this.DisplayDivisor;
                }

            }
            else
            {
                d = (internalValue * this.Multiplier / Math.Pow(10, this.internalResolution)) / this.DisplayDivisor;
            }

            // if the value is signed and has a lookup table entry for auto then process that first
            // otherwise show the standard display number
            if ((this.ShowAuto) && (d < 0))
            {
               return "Auto";
            }
            else if (0 >= tempRes)
            {
                // F0 rounds to a whole number, so any fraction left after scaling is hidden when
                // no resolution applies.
                return String.Format("{0:F0}", d);
            }
            else
            {
                string res = "{0:F" + tempRes + "}";
                return String.Format(res, d);
            }
        }
        
        /// <summary>
        /// Sets the current value
        /// </summary>
        /// <param name="index">The sub index to set the vlaue of</param>
        /// <param name="value">The value</param>
        public override void SetInternalValue(int index, int value)
        {

            // ensure we are connected to the drive etc
            // there are various CASES to consider here
            if (internalVal[index] != value)
            {
                // CASE - Drive Details
                if (compositeParent == null)
                {
                    // is the parent null?
                    // yes ok process to next evaluation to see if we are connected or not
                    if (OwningGroup != null && OwningGroup.OwningDrive != null)
                    {
                        // While connected, only edited parameters outside group 0 are forwarded to
                        // the drive. The local store is then updated as well by the shared call
                        // below.
                        if (OwningGroup.OwningDrive.IsConnected)
                        {
                            // CASE - check if address parameter as not allowed to change
                            if (IsAddressParam == true)
                            {
                                // Address parameters cannot be changed while connected or online;
                                // returning here leaves the local value and ParamEditing
                                // untouched.
                                Notification.ShowMessage("CannotChangeInConnectMode"); return;
                            }
                            // CASE - Connected so need to write direct to drive
                            else if (OwningGroup.GroupNumber != 0 && ParamEditing == true)
                            {
                                // The flag is cleared before the drive call so that any re-entrant
                                // set triggered by it is not sent to the drive a second time.
                                ParamEditing = false;
                                OwningGroup.OwningDrive.UpdateParamValueInConnectMode(this, index, value);
                            }
                        }
                        else if (OwningGroup.OwningDrive.IsOnline)
                        {
                            if (IsAddressParam == true)
                            {
                                Notification.ShowMessage("CannotChangeInConnectMode"); return;
                            }
                        }
                        else
                        {
                            // CASE - for signed parameters that have a -1=AUTO setting need to check value is correct 
                            // at drive so overwrite here
                            if (this.ShowAuto && (short)value < 0)
                            {
                                value = -10;
                            }

                            if (this.OwningGroup.GroupNumber == 6 && this.ParamNum == 18)
                            {
                                if ((short)value < 0)
                                {
                                    value = -10;
                                }
                            }
                            else if (this.OwningGroup.GroupNumber == 1 && this.ParamNum == 11
                                  && (short)value < 0)
                            {
                                value = -10;
                            }
                        }
                        // CASE - Default if not connected then param can be changed so 
                        // drop down to next case to set value fully.
                    }
                }
                else
                {
                    // CASE - Composite Details
                    // if the owning composite is connected then we need to prevent parameter changes 
                    // similar to what is done above.
                    if (OwningGroup != null && OwningGroup.OwningDrive != null)
                    {
                        // CASE - composite but connected 
                        // -- Block PLC params from being changed in this case.
                        if (OwningGroup.OwningDrive.IsConnected)
                        {
                            if (IsAddressParam == true)
                            {
                                Notification.ShowMessage("CannotChangeInConnectMode"); return;
                            }
                        }
                        else if (OwningGroup.OwningDrive.IsOnline)
                        {
                            if (IsAddressParam == true)
                            {
                                Notification.ShowMessage("CannotChangeInConnectMode"); return;
                            }
                        }

                        // CASE - Default if not connected then param can be changed so 
                        // drop down to next case to set value fully.
                    }
                }

                // set the value in the sub class.
                SetInternalValueNoWriteToDrive(index, value);
            }
            if (ParamEditing)
            {
                ParamEditing = false;
            }
        }

        /// <summary>
        /// This updates the local copy, notifies listeners and runs any propagation expression,
        /// which may set other parameters; it never contacts the drive.
        /// </summary>
        public override void SetInternalValueNoWriteToDrive(int index, int value)
        {
            if (internalVal[index] != value)
            {
                internalVal[index] = value;

                // notify the listeners that the parameter has changed.
                NotifyParameterChanged();

                // Process any propagation that is etc
                if (rangeDefinition.propagationDefinition != null)
                {
                    ProcessParamAntlr(rangeDefinition.propagationDefinition);
                }
            }
        }

        /// <summary>
        /// The stored int is narrowed to 16 bits on read, so for example a raw value of 65535 reads
        /// as -1 when signed and as 65535 when unsigned.
        /// </summary>
        public override int GetInternalValue(int index)
        {
            if (IsSigned)
                return (Int16)internalVal[index];
            else
                return (UInt16)internalVal[index];
        }

        public override int InternalValue
        {
            get
            {
                return GetInternalValue(0);
            }
            set
            {
                SetInternalValue(0, value);
            }
        }

        public override int InternalDefaultValue
        {
            get
            {
                if (IsSigned)
                    return (Int16)internalDef;
                else
                    return (UInt16)internalDef;
            }
            set
            {
                if (internalDef != value)
                {
                    internalDef = value;
                    NotifyParameterChanged();
                }
            }
        }

        public override int UserDefaultValue
        {
            get
            {
                if (IsSigned)
                    return (Int16)userDef;
                else
                    return (UInt16)userDef;
            }
            set
            {
                if (userDef != value)
                {
                    userDef = value;
                    NotifyParameterChanged();
                }
            }
        }

        public int GetInternalMax(int index)
        {
            if (IsSigned)
                return (Int16)internalMax[index];
            else
                return (UInt16)internalMax[index];
        }

        public override bool ParamEditing
        {
            get
            {
                return userEditParam;
            }
            set
            {
                this.userEditParam = value;
            }
        }
        public void SetInternalMax(int index, int value)
        {
            // Lowering the max clamps the current value down only when the group shows range
            // columns; otherwise an out-of-range value is left as it is.
            if (internalMax[index] != value)
            {
                internalMax[index] = value;

                // if you want the max and min viewable as columns in the monitor display
                if (OwningGroup.ShowRangeColumn)
                {
                    // if the value is now less than the max adjust for that max
                    if (internalVal[index] > internalMax[index])
                    {
                        SetInternalValue(index, GetInternalMax(index));
                    }
                    // otherwise let it keep its value
                    else
                    {
                        NotifyParameterChanged();
                    }
                }
                else
                {
                    NotifyParameterChanged();
                }
            }
        }

        public int InternalMax
        {
            get
            {
                return GetInternalMax(0);
            }
            set
            {
                SetInternalMax(0, value);
            }
        }

        public int GetInternalMin(int index)
        {
            if (IsSigned)
                return (Int16)internalMin[index];
            else
                return (UInt16)internalMin[index];
        }

        public void SetInternalMin(int index, int value)
        {
            if (internalMin[index] != value)
            {
                internalMin[index] = value;

                // if you want the max and min viewable as columns in the monitor display
                if (OwningGroup.ShowRangeColumn)
                {
                    int specialValue = 0;
                    bool notIsSpecialValue = true;
                    // Only the first special value in rangeInUse is checked, so a current value
                    // matching any later special value can still be clamped up to the min.
                    if (HasSpecialValue(out specialValue))
                    {
                        if (internalVal[index] == specialValue)
                        {
                            notIsSpecialValue = false;
                        }
                    }
                    // if the value is greater than the min adjust else leave it.
                    if (internalVal[index] < internalMin[index])
                    {
                        if (notIsSpecialValue == true)
                        {
                            SetInternalValue(index, GetInternalMin(index));
                        }
                        else
                        {
                            NotifyParameterChanged();
                        }
                    }
                    else
                    {
                        NotifyParameterChanged();
                    }
                }
                else
                {
                    NotifyParameterChanged();
                }
            }
        }

        public int InternalMin
        {
            get
            {
                return GetInternalMin(0);
            }
            set
            {
                SetInternalMin(0, value);
            }
        }

        public short DisplayDivisor
        {
            // The stored int is narrowed to a short on read.
            get { return (Int16)this.displayDivisor; }
            set
            {
                if (this.displayDivisor != value)
                {
                    this.displayDivisor = value;
                    NotifyParameterChanged();
                }
            }
        }

        public short Multiplier
        {
            get { return (Int16)this.multiplier; }
            set
            {
                if (this.multiplier != value)
                {
                    this.multiplier = value;
                    NotifyParameterChanged();
                }
            }
        }

        public short TempValue
        {
            get { return this.tempVal; }
            set { this.tempVal = value; }
        }

        public void SetBoundary(int subIndex, byte value)
        {
            internalBoundary[subIndex] = value;
        }

        public byte GetBoundary(int subIndex)
        {
            return internalBoundary[subIndex];
        }

        public void SetSymbol(int subIndex, byte value)
        {
            internalSymbol[subIndex] = value;
        }

        public byte GetSymbol(int subIndex)
        {
            return internalSymbol[subIndex];
        }

        public int GetMax(int subIndex)
        {
            return GetInternalMax(subIndex);
        }

        public int GetMin(int subIndex)
        {
            return GetInternalMin(subIndex);
        }

        public int GetCurrentValue(int subIndex)
        {
            return GetInternalValue(subIndex);
        }
        /// <summary>
        /// looks up the given index from the lookuptable and returns the text specified in the lookup table.
        /// </summary>
        /// <param name="index"></param>
        /// <returns>String as specified in the look up table or ERROR in case of parse issues</returns>
        public string Lookup(int index)
        {
            if (this.rangeDefinition.displayFormat != null && 
                this.rangeDefinition.displayFormat.lookup != null)
            {
                foreach (displayFormatLookupEntry val in this.rangeDefinition.displayFormat.lookup.lookupEntry)
                {
                    if (val.key == index)
                    {
                        return val.text;
                    }
                }
                return "INDEX NOT FOUND";
            }
            else
            {
                return "ERROR";
            }
        }

        /// <summary>
        /// Just returns the absolute value of an int
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public int GetAbsResult(int val)
        {
            if (val < 0)
                return -val;
            else
                return val;
        }

        /// <summary>
        /// Returns the string containing the display range of the parameter
        /// </summary>
        /// <returns>The display range</returns>
        public string GetDisplayRange()
        {
            string validVals = "";
            // Special values are listed first, each followed by ", ", then min ... max of
            // sub-parameter 0 only.
            foreach (int val in this.specialValues)
            {
                validVals += GetDisplayString(val, 2) + ", ";
            }
            if (this.IsPLCParam)
            {
                // build from components
                validVals += GetDisplayString(this.internalMin[0], 3) + " ... " + GetDisplayString(this.internalMax[0], 3);
            }
            else
            {
                validVals += GetDisplayString(this.internalMin[0], 0) + " ... " + GetDisplayString(this.internalMax[0], 0);
            }
            return validVals;
        }
        #endregion
        #region Private

        /// <summary>
        /// Every min..max pair parses into slot 0 of the min and max arrays, so a later pair
        /// overwrites an earlier one. Special values are appended to specialValues on every call
        /// and are never cleared.
        /// </summary>
        private void ProcessRange(string selectedRangeDefinition)
        {
            string[] sep = new string[1];
            sep[0] = RANGE_EXT_SEPERATOR;

            // A null definition sets min and max of every sub-parameter to 0.
            if (selectedRangeDefinition == null)
            {
                for (int i = 0; i < NumSubParams; i++)
                {
                    SetInternalMin(i, 0x0);
                    SetInternalMax(i, 0x0);
                }
            }
            else
            {
                string[] sections = selectedRangeDefinition.Split(sep,
                StringSplitOptions.RemoveEmptyEntries);

                foreach (string section in sections)
                {
                    string tempSection = section.Trim();

                    if (tempSection.Contains(RANGE_INT_SEPERATOR))
                    {
                        string[] formatSep = new string[1];
                        formatSep[0] = RANGE_INT_SEPERATOR;
                        string[] extSections = tempSection.Split(formatSep,
                            StringSplitOptions.RemoveEmptyEntries);

                        // Both bounds must use the exact " .. " separator; something like "1..5"
                        // falls through to the single-number path and throws.
                        if (extSections.Length != 2)
                        {
                            throw new ParameterException("Invalid number of parameters in sub range " + tempSection);
                        }

                        if (!Int32.TryParse(extSections[0], out this.internalMin[0]))
                        {
                            throw new ParameterException("Invalid Range value" + tempSection);
                        }

                        if (!Int32.TryParse(extSections[1], out this.internalMax[0]))
                        {
                            throw new ParameterException("Invalid Range value" + tempSection);
                        }

                    }
                    else
                    {
                        // is the complete value a number i.e. a special value just
                        // parameter rangeparameters can have many special values.
                        int tempVal = 0;
                        if (Int32.TryParse(tempSection, out tempVal))
                        {
                            this.specialValues.Add(tempVal);
                        }
                        else
                        {
                            throw new ParameterException("Invalid Range value" + tempSection);
                        }
                    }
                }
            }
        }

        public string GetDisplayDef()
        {
            
                    if (this.IsPLCParam)
                {
                    return GetDisplayString(internalDef, 3);
                }
                else
                {
                    return GetDisplayString(internalDef, 1);
                }
            }
          

        public string GetDisplayUserDef()
        {
            if (this.IsPLCParam)
            {
                return GetDisplayString(userDef, 3);
            }
            else
            {
                return GetDisplayString(userDef, 1);
            }
        }

        /// <summary>
        /// Finds the display value of the parameter
        /// </summary>
        /// <returns>The display current string</returns>
        public string GetDisplayCurrent()
        {
            if (this.rangeDefinition.displayFormat == null)
            {
                string retVal = "";
                // With no display format, each sub-value goes on its own line, separated by CRLF.
                for (int i = 0; i < this.internalVal.Length; i++)
                {
                    if (i > 0)
                    {
                        retVal += "\r\n";
                    }
                    if (this.IsPLCParam)
                    {
                        retVal += GetDisplayString(GetInternalValue(i), 3);
                    }
                    else
                    {
                        retVal += GetDisplayString(GetInternalValue(i), 0);
                    }
                }
                return retVal;
            }
            else
            {
                try
                {
                    object[] specArray = new object[this.rangeDefinition.displayFormat.specifier.Length];

                    for (int i = 0; i < specArray.Length; i++)
                    {
                        specArray[i] = ProcessParamDisplayAntlr(this.rangeDefinition.displayFormat.specifier[i]);
                    }

                    string tempFormatString = this.rangeDefinition.displayFormat.formatString;
                    // Escape sequences are written literally in the format string, so they are
                    // converted to control characters here before formatting.
                    tempFormatString = tempFormatString.Replace("\\r", "\r");
                    tempFormatString = tempFormatString.Replace("\\n", "\n");
                    tempFormatString = tempFormatString.Replace("\\t", "\t");

                    return String.Format(tempFormatString, specArray);
                }
                catch
                {
                    return "PARSE ERROR";
                }
            }
        }


        public void SetDisplayCurrent(string val)
        {
            if (ShowAuto)
            {
                if (val == "Auto" || val == "AUTO" || val == "auto")
                {
                    // Auto is entered as -1 in display units, which then goes through the normal
                    // scaling and range check.
                    SetDisplayCurrent(0, "-1");
                }
                else
                {
                    SetDisplayCurrent(0, val);
                }
            }
            else
            {
                SetDisplayCurrent(0, val);
            }
        }

        /// <summary>
        /// Sets the displayed value for a given sub index.
        /// </summary>
        /// <param name="subIndex"></param>
        /// <param name="val">The value to update</param>
        protected void SetDisplayCurrent(int subIndex, String val)
        {
            float d;

            if (IsReadOnly == false)
            {
                if (float.TryParse(val, out d))
                {
                    // This is the inverse of the display formula. Worked example: 12.5 with
                    // divisor 1, resolution 1 and multiplier 1 gives round(12.5 * 10) = 125. A
                    // zero Multiplier makes this divide by zero.
                    int newVal = (int)Math.Round(d * this.DisplayDivisor * Math.Pow(10, this.internalResolution) / this.Multiplier);
                    // Values that fail to parse or fall outside the range are ignored silently,
                    // with no message shown.
                    if (IsValidValue(newVal))
                    {
                        SetInternalValue(subIndex, newVal);
                    }
                }
            }
        }

        protected bool HasSpecialValue(out int specialValue)
        {
            specialValue = 0;
            // Without a comma in rangeInUse, no special value is reported, even when the range is
            // a single number.
            if (rangeInUse.Contains(","))
            {
                try
                {
                    string[] separator = new string[1];
                    separator[0] = RANGE_EXT_SEPERATOR;
                    string[] exSpecificValues = rangeInUse.Split(separator,
                        StringSplitOptions.RemoveEmptyEntries);
                    // Only the first plain number in the list is returned.
                    int intSpecificValue = Int32.MaxValue;
                    foreach (string specificValue in exSpecificValues)
                    {
                        if (!specificValue.Contains(RANGE_INT_SEPERATOR))
                        {
                            if (Int32.TryParse(specificValue, out intSpecificValue))
                            {

                                specialValue = intSpecificValue;
                                return true;
                            }
                            else
                            {
                                throw new ParameterException("Invalid Range value" + specificValue);
                            }
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        public bool IsValidValue(int testInternalVal)
        {
            try
            {
                string[] separator = new string[1];
                separator[0] = RANGE_EXT_SEPERATOR;
                string[] exSpecificValues = rangeInUse.Split(separator,
                StringSplitOptions.RemoveEmptyEntries);
                int intSpecificValue = Int32.MaxValue;


                // Only sub-parameter 0's bounds are checked, whatever sub-index is being edited.
                if ((testInternalVal >= GetInternalMin(0)) && (testInternalVal <= GetInternalMax(0)))
                {
                    return true;
                }

                foreach (string specificValue in exSpecificValues)
                {
                    if (!specificValue.Contains(RANGE_INT_SEPERATOR))
                    {
                        if (Int32.TryParse(specificValue, out intSpecificValue))
                        {
                            if (intSpecificValue == testInternalVal)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            throw new ParameterException("Invalid Range value" + specificValue);
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Gets or set the unit string.
        /// </summary>
        public string Units
        {
            get
            {
                return units;
            }
            set
            {
                if (value != units)
                {
                    units = value;
                    NotifyParameterChanged();
                }
            }
        }
        #endregion

        #region Overriden Members
        /// <summary>
        /// Indicates whether the parameter should show its plc of parameter visiblity
        /// </summary>
        public override bool ShowPLCParam
        {
            get
            {
                return this.showPLCParam;
            }
            set
            {
                this.showPLCParam = value;
                NotifyParameterChanged(); 
            }
        }

        public override int BulkTransferIndex
        {
            get { return rangeDefinition.bulkTransferIndex; }
        }

        public override bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
            set
            {
                // Writes are ignored unless the definition enables visibility control.
                if (IsVisibleControlEnabled)
                    this.isVisible = value;
            }
        }

        public override bool IsPLCParam
        {
            get { return rangeDefinition.isPLCParam; }
        }

        public override bool BulkTransferPriority
        {
            get { return rangeDefinition.bulkTransferPriorityValue; }
        }

        public override bool IsVisibleControlEnabled
        {
            get
            {
                return this.rangeDefinition.isVisibleEnabled;
            }
        }

        /// <summary>
        /// Returns if the parameter contains real time user interface controls
        /// </summary>
        public override bool RealTimeUpdate
        {
            get
            {
                return this.rangeDefinition.realTimeUpdate;
            }
            set
            {
                rangeDefinition.realTimeUpdate = value;
            }
        }

        /// <summary>
        /// Returns the number of sub parameter the parameter has or 1 for a parameter with no sub parameter
        /// </summary>
        public override int NumSubParams
        {
            get { return rangeDefinition.numberOfSubParams; }
        }

        /// <summary>
        /// Gets if the parameter is readonly
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return rangeDefinition.@readonly;
            }
        }

        /// <summary>
        /// Gets if the parameter is editable in control mode.
        /// </summary>
        public override bool IsEditableInConnectMode
        {
            get { return rangeDefinition.editableInConnectMode; }
        }

        /// <summary>
        /// Gets where this param prevents a control mode change in connect mode.
        /// </summary>
        public override bool NoCtrlModeChangeInConnectMode
        {
            get
            {
                return rangeDefinition.noCtrlModeChangeInConnectMode;
            }
        }

        /// <summary>
        /// Gets if the parameter is locked
        /// </summary>
        public override bool IsLocked
        {
            get
            {
                return (rangeDefinition.locked != null && ProcessConditionAntlr(rangeDefinition.locked));
            }
        }

        public override string LockedMessage
        {
            get { return rangeDefinition.lockmessage; }
        }

        public override bool IsHidden
        {
            get
            {
                if (rangeDefinition.isHidden == null) return false;
                else return ProcessConditionAntlr(rangeDefinition.isHidden)&setAsHidden;
                
            }
        }

        public override bool SetAsHidden
        {
            set { setAsHidden = value; }
        }
        #endregion

        /// <summary>
        /// Processes the param display string used in the display format tag in the definition of the parameter
        /// </summary>
        /// <param name="text">The text to process</param>
        /// <returns>The value of the processed antlr expression</returns>
        protected object ProcessParamDisplayAntlr(string text)
        {
            ANTLRStringStream stream = new ANTLRStringStream(text);
            ParameterDisplayAntlrLexer lexer = new ParameterDisplayAntlrLexer(stream);
            CommonTokenStream tokens = new CommonTokenStream(lexer);
            ParameterDisplayAntlrParser parser = new ParameterDisplayAntlrParser(tokens);
            // The parser calls back into this object to resolve names used in the display
            // expression.
            parser.SetEvaluator(this);
            ParameterDisplayAntlrParser.output_return ret = parser.output();
            return (ret.value);
        }
    }
}
