/*
 * Presents a monitored value whose number is shown as text chosen from a list of options in its
 * definition. Descriptive metadata is read live from the current definition, so UpdateDefinition
 * changes it immediately. Visibility, enablement, and the minimum and maximum are copied once in
 * the constructor and are not refreshed by UpdateDefinition. Setting InternalValue raises the base
 * class change notification only when the value actually changes.
 */
namespace DriveSupport
{
    public class ListMonitorVariable : MonitorVariable
    {        
        public override string VariableDescription
        {
            get
            {
                return this.listDefinition.description;
            }
        }

        public override string VariableTooltip
        {
            get
            {
                return this.listDefinition.toolTips;
            }
        }

        public override int VariableIndex
        {
            get
            {
                return this.listDefinition.monitorVariableIndex;
            }
        }

        public override int ProtocolType
        {
            get
            {
                return this.listDefinition.protocolType;
            }
        }

        public override bool IsUserConfigurable
        {
            get
            {
                return this.listDefinition.isUserConfigure;
            }
        }

        private bool isVisible;
        public override bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
            }
        }

        private bool isEnable;
        public override bool IsEnabled
        {
            get
            {
                return isEnable;
            }
            set
            {
                isEnable = value;
            }
        }

        private int internalValue;
        public override int InternalValue
        {
            get
            {
                return internalValue;
            }
            set
            {
                // Equal values are ignored, so subscribers are not notified of repeated readings.
                if (internalValue != value)
                {
                    internalValue = value;
                    NotifyMonitorVariableChanged();
                }
            }
        }

        public override string DisplayValue
        {
            get
            {
                // Search for the displayed enum
                foreach (listOptionMonitorType option in listDefinition.option)
                {
                    // The first option whose value equals InternalValue wins. Without a display
                    // format, that option's own text is shown. With a display format, the text
                    // comes from looking up TripCode, not InternalValue, in the format's table. No
                    // matching option gives ERROR.
                    if (option.optionValue == this.InternalValue)
                    {
                        if (option.displayFormat == null)
                            return option.optionText;
                        else
                            return LookupTripCode(this.TripCode, option.displayFormat);
                    }
                }
                return "ERROR";
            }
        }

        public override int GroupNum
        {
            get
            {
                return this.listDefinition.groupNumber;
            }
        }

        public override int ParamNum
        {
            get
            {
                return this.listDefinition.paramNumber;
            }
        }

        public override bool IsDriveStatus
        {
            get
            {
                return this.listDefinition.isDriveStatus;
            }
        }

        public override int InternalMax
        {
            get
            {
                return this.internalMax;
            }
            set
            {
                this.internalMax = value;
            }
        }

        public override int InternalMin
        {
            get
            {
                return this.internalMin;
            }
            set
            {
                this.internalMin = value;
            }
        }

        public override int DefaultColumnWidth
        {
            get
            {
                return this.listDefinition.maxLettersLength;
            }
        }

        public override int Boundary
        {
            get
            {
                return boundary;
            }
            set
            {
                boundary = value;
            }
        }

        /// <summary>
        /// The minimum and maximum start from the definition and can be overwritten by callers;
        /// boundary and decimal place start at zero.
        /// </summary>
        private int internalMax;
        private int internalMin;
        private int boundary;
        private int decimalPlace;

        private listMonitorType listDefinition;

        /// <summary>
        /// The definition also goes to the base constructor. The copies taken here are the only
        /// point where these four values are read from the definition.
        /// </summary>
        public ListMonitorVariable(listMonitorType definition, int driveCode)
            : base(definition, driveCode)
        {
            listDefinition = definition;
            this.isVisible = listDefinition.isVisible;
            this.isEnable = listDefinition.isEnable;
            this.internalMax = listDefinition.maxValue;
            this.internalMin = listDefinition.minValue;
        }

        public void UpdateDefinition(listMonitorType definition)
        {
            this.listDefinition = definition;
        }

        public override bool IsSpeedRelated
        {
            get { return false; }
        }

        public override bool IsPowerUnitChangable
        {
            get { return false; }
        }

        /// <summary>
        /// These are fixed answers: list values are treated as signed, never as speed or power-unit
        /// related, and carry no unit.
        /// </summary>
        public override bool IsSigned
        {
            get { return true; }
        }

        public override int DecimalPlace
        {
            get { return decimalPlace; }
            set { decimalPlace = value; }
        }

        public override string Unit
        {
            get { return ""; }
        }

        /// <summary>
        /// Returns the text of the first lookup entry whose key equals index. A format with no
        /// lookup table gives ERROR, while a table without the key gives INDEX NOT FOUND, so the
        /// two cases look different on screen.
        /// </summary>
        private string LookupTripCode(int index, displayFormatSpecification displayFormat)
        {
            if (displayFormat != null && displayFormat.lookup != null)
            {
                foreach (displayFormatLookupEntry entry in displayFormat.lookup.lookupEntry)
                {
                    if (entry.key == index)
                    {
                        return entry.text;
                    }
                }
                return "INDEX NOT FOUND";
            }
            else
                return "ERROR";
        }
    }
}
