/*
 * Models a drive parameter whose single integer value is built from several list or range
 * sub-parameters, one per component of the definition. Pack combines the parts' values using each
 * component's bitShift and bitWidth, and Unpack splits a value back. The composite's value,
 * default and user default are therefore computed from the parts, not stored. Its texts are the
 * parts' texts, one line each. When a part is edited on a connected drive, or the composite's own
 * value is set while being edited, the packed value is sent through UpdateParamValueInConnectMode.
 */
using System;

namespace DriveSupport
{
    /// <summary>
    /// One drive parameter whose value packs several sub-parameters, each at the bitShift and
    /// bitWidth of its component in the definition.
    /// </summary>
    public class CompositeParameter : Parameter
    {
        /// <summary>
        /// The source of each component's shift and width as well as the flags. Replacing it
        /// through ParamDefinition changes Pack and Unpack, which index its components by the same
        /// position as subParams.
        /// </summary>
        private compositeParameterType compositeDefinition;
        private Parameter[] subParams;
        private bool isVisible = true;
        private bool userEditParam;
        private bool hasEdited;
        /// <summary>
        /// Starts true, so a true isHidden condition hides the parameter until SetAsHidden turns
        /// this off.
        /// </summary>
        private bool setAsHidden = true;

        public CompositeParameter(compositeParameterType definition, int driveCode, ParameterGroup owningGroup, int driveSubCode)
            : base(definition, driveCode, owningGroup, driveSubCode)
        {
            compositeDefinition = definition;
            isVisible = definition.isVisible;
            // subParams[i] belongs to components[i]; Pack, Unpack and Mask rely on that shared
            // index.
            subParams = new Parameter[definition.components.Length];
            for (int i = 0; i < subParams.Length; i++)
            {
                parameterType item = definition.components[i].Item;
                if (item is listType)
                {
                    subParams[i] = new ListParameter(item as listType, driveCode, this, driveSubCode);
                }
                else if (item is rangeType)
                {
                    subParams[i] = new RangeParameter(item as rangeType, driveCode, this, driveSubCode);
                }
                else
                {
                    // Any component that is neither a list nor a range makes construction fail.
                    throw new ParameterException("Unknown parameter type");
                }
                // Every part reports its changes to the composite, which may write the packed
                // value and always raises its own change event.
                subParams[i].ParameterDataChanged += new ParameterUpdatedHandler(SubParameter_ParameterDataChanged);
            }
        }

        /// <summary>
        /// A part edited on a connected drive sends the composite's packed value, as an edit of
        /// the whole composite does.
        /// </summary>
        void SubParameter_ParameterDataChanged(object sender, EventArgs e)
        {
            Parameter part = (Parameter)sender;
            // The whole packed value, not the part's own, is written at index 0. This happens only
            // while the part is being edited, the drive is connected and the group number is not
            // 0, and the part's editing flag is cleared first.
            if (part.ParamEditing && owningGroup != null && owningGroup.OwningDrive != null
                && owningGroup.OwningDrive.IsConnected && owningGroup.GroupNumber != 0)
            {
                part.ParamEditing = false;
                owningGroup.OwningDrive.UpdateParamValueInConnectMode(this, 0, Pack(p => p.InternalValue));
            }
            NotifyParameterChanged();
        }

        public Parameter[] SubParams
        {
            get { return subParams; }
        }

        public compositeParameterType ParamDefinition
        {
            set { compositeDefinition = value; }
        }

        private int Mask(int i)
        {
            // All ones in the low bitWidth bits, so width 4 gives 15.
            return (1 << compositeDefinition.components[i].bitWidth) - 1;
        }

        /// <summary>
        /// Packs one value of each sub-parameter (current, default or user default) into the
        /// composite's value.
        /// </summary>
        private int Pack(Func<Parameter, int> part)
        {
            int value = 0;
            for (int i = 0; i < subParams.Length; i++)
            {
                // Each part is masked to its width and shifted into place. Parts 5 and 3 at shifts
                // 0 and 4, both width 4, give 5 | (3 << 4) = 53, and a part value of 20 would be
                // cut to 4.
                value |= (part(subParams[i]) & Mask(i)) << compositeDefinition.components[i].bitShift;
            }
            return value;
        }

        private void Unpack(int value, Action<Parameter, int> part)
        {
            for (int i = 0; i < subParams.Length; i++)
            {
                // The reverse of Pack: 53 gives (53 >> 0) & 15 = 5 and (53 >> 4) & 15 = 3.
                part(subParams[i], (value >> compositeDefinition.components[i].bitShift) & Mask(i));
            }
        }

        /// <summary>
        /// One text of each sub-parameter, a line each.
        /// </summary>
        private string Lines(Func<Parameter, string> part)
        {
            string retVal = "";
            foreach (Parameter p in subParams)
            {
                // Lines are joined with "\r\n" and no trailing separator; with no parts the result
                // is an empty string.
                if (retVal != "") retVal += "\r\n";
                retVal += part(p);
            }
            return retVal;
        }

        private bool Flag(bool[] flags, bool otherwise)
        {
            // Uses the first element of an optional boolean array from the definition, or the
            // given value when the array is null or empty.
            return flags != null && flags.Length > 0 ? flags[0] : otherwise;
        }

        public override void SetToDefault()
        {
            // Defaults are applied part by part; the composite itself makes no drive call here.
            foreach (Parameter p in subParams) p.SetToDefault();
        }

        public override void SetToUserDefault()
        {
            foreach (Parameter p in subParams) p.SetToUserDefault();
        }

        public override string GetPlcParamUnit(int index)
        {
            return "";
        }

        /// <summary>
        /// Sends the packed value to a connected drive while the user edits it, as the other
        /// parameters do, then unpacks it into the sub-parameters.
        /// </summary>
        public override void SetInternalValue(int index, int value)
        {
            // Nothing is written or unpacked when the packed value already equals the new one, but
            // the editing flag is cleared either way. When the value differs, the drive is written
            // before the parts are updated.
            if (Pack(p => p.InternalValue) != value)
            {
                if (owningGroup != null && owningGroup.OwningDrive != null
                    && owningGroup.OwningDrive.IsConnected
                    && owningGroup.GroupNumber != 0 && ParamEditing)
                {
                    ParamEditing = false;
                    owningGroup.OwningDrive.UpdateParamValueInConnectMode(this, index, value);
                }
                SetInternalValueNoWriteToDrive(index, value);
            }
            if (ParamEditing)
                ParamEditing = false;
        }

        public override void SetInternalValueNoWriteToDrive(int index, int value)
        {
            if (Pack(p => p.InternalValue) != value)
            {
                // Parts are set at index 0 without drive writes, and the definition's propagation
                // script runs only when the value actually changed.
                Unpack(value, (p, v) => p.SetInternalValueNoWriteToDrive(0, v));
                if (compositeDefinition.propagationDefinition != null)
                {
                    ProcessParamAntlr(compositeDefinition.propagationDefinition);
                }
            }
        }

        public override int GetInternalValue(int index)
        {
            // The index is ignored; the value is always packed from the parts.
            return Pack(p => p.InternalValue);
        }

        public override string DisplayValue
        {
            get { return Lines(p => p.DisplayValue); }
        }

        public override string DefaultValue
        {
            get { return Lines(p => p.DefaultValue); }
        }

        public override string UserDefaultDisplayValue
        {
            get { return Lines(p => p.UserDefaultDisplayValue); }
        }

        public override string LockedMessage
        {
            get { return compositeDefinition.lockmessage; }
        }

        public override int BulkTransferIndex
        {
            get { return compositeDefinition.bulkTransferIndex; }
        }

        public override int NumSubParams
        {
            // Reports 1 whatever the number of parts; the parts are reached through SubParams.
            get { return 1; }
        }

        public override bool IsPLCParam
        {
            get { return compositeDefinition.isPLCParam; }
        }

        public override bool BulkTransferPriority
        {
            get { return compositeDefinition.bulkTransferPriorityValue; }
        }

        public override bool IsVisibleControlEnabled
        {
            get { return compositeDefinition.isVisibleEnabled; }
        }

        public override bool IsReadOnly
        {
            get { return Flag(compositeDefinition.@readonly, false); }
        }

        public override bool IsEditableInConnectMode
        {
            get { return Flag(compositeDefinition.editableInConnectMode, false); }
        }

        public override bool NoCtrlModeChangeInConnectMode
        {
            get { return Flag(compositeDefinition.noCtrlModeChangeInConnectMode, false); }
        }

        public override bool IsLocked
        {
            get
            {
                if (compositeDefinition.locked != null)
                {
                    return ProcessConditionAntlr(compositeDefinition.locked);
                }
                return false;
            }
        }

        public override bool IsHidden
        {
            get
            {
                if (compositeDefinition.isHidden == null) return false;
                // Hidden only when the definition has a condition, that condition holds, and
                // setAsHidden is still true.
                return ProcessConditionAntlr(compositeDefinition.isHidden) && setAsHidden;
            }
        }

        public override bool IsSigned
        {
            get { return false; }
            set { }
        }

        public override bool HasEdited
        {
            get { return hasEdited; }
            set { hasEdited = value; }
        }

        public override bool ParamEditing
        {
            get { return userEditParam; }
            set { userEditParam = value; }
        }

        public override bool ShowPLCParam
        {
            get { return false; }
            set { }
        }

        public override bool IsVisible
        {
            get { return isVisible; }
            set
            {
                // Changes are ignored unless the definition enables the visible control.
                if (IsVisibleControlEnabled)
                {
                    isVisible = value;
                }
            }
        }

        public override bool RealTimeUpdate
        {
            get { return compositeDefinition.realTimeUpdate; }
            // Writes into the definition object itself, not into this instance.
            set { compositeDefinition.realTimeUpdate = value; }
        }

        public override int DecimalPlaces
        {
            get { return 0; }
            set { }
        }

        public override int InternalValue
        {
            // Goes through index 0, so setting it may write to a connected drive, as
            // SetInternalValue does.
            get { return GetInternalValue(0); }
            set { SetInternalValue(0, value); }
        }

        public override int InternalDefaultValue
        {
            get { return Pack(p => p.InternalDefaultValue); }
            // Splits the value into each part's default; unlike SetInternalValueNoWriteToDrive, no
            // propagation script runs.
            set { Unpack(value, (p, v) => p.InternalDefaultValue = v); }
        }

        public override int UserDefaultValue
        {
            get { return Pack(p => p.UserDefaultValue); }
            set { Unpack(value, (p, v) => p.UserDefaultValue = v); }
        }

        public override bool SetAsHidden
        {
            set { setAsHidden = value; }
        }
    }
}
