/*
 * Wraps a plcRegisterEntry for the UI, keeping a current value beside it and exposing the
 * register's flags, name, address, limits and resolution. setValue clamps a new value to the
 * register limits scaled by ten to the power of the resolution, stores it and raises ValueChange;
 * ForceInitialHighlight raises the same event with the stored value. Limits are copied from the
 * register only by the constructor that takes one. The parameterless constructor leaves the
 * register null: RegisterName, RegisterTooltip and IsValid handle that, while the other
 * register-backed members dereference it.
 */
using System;

namespace DriveSupport
{
    /// <summary>
    /// This class supports the access of the PLC Program from the UI point of view
    /// </summary>

    public class PlcRegisterEntryWrapper
    {
        plcRegisterEntry register;
        /// <summary>
        /// Kept apart from the register; the register-based constructor starts it at 0, the
        /// parameterless one at -1.
        /// </summary>
        int storedValue;
        int decimalValue;
        bool isLinked;

        int registerMaximum;
        int registerMinimum;

        public delegate void onValueChange(PlcRegisterEntryWrapper wrapper, int newValue);

        public event onValueChange ValueChange;

        public PlcRegisterEntryWrapper()
        {
            this.register = null;
            this.storedValue = -1;
            this.isLinked = false;

            // These defaults are the unsigned 16-bit maximum and the signed 16-bit minimum.
            this.registerMaximum = 65535;
            this.registerMinimum = -32768;
        }

        public PlcRegisterEntryWrapper(int value, int decimalvalue)
        {
            this.register = new plcRegisterEntry();
            this.storedValue = value;
            this.decimalValue = decimalvalue;
            this.isLinked = false;
            // This constructor leaves registerMaximum and registerMinimum at their default of 0.
            this.register.address = -1;
        }

        public PlcRegisterEntryWrapper(plcRegisterEntry reg)
        {
            this.register = reg;
            this.storedValue = 0;
            this.isLinked = false;

            this.registerMaximum = reg.maximum;
            this.registerMinimum = reg.minimum;
        }

        public plcRegisterEntry EntryRegister
        {
            set
            {
                // Only the register changes; the limits stay those set at construction.
                this.register = value;
            }
        }
        public int getValue()
        {
            return storedValue;
        }

        public int getDecimalValue()
        {
            return decimalValue;
        }

        public void setValue(int value)
        {
            // Writable data registers with a minimum of 0 are compared as unsigned: value -1
            // becomes 65535, so with maximum 500 and resolution 1 it exceeds 5000 and is clamped
            // to 5000.
            if (this.register.isData && this.register.writeable && RegisterMinimum == 0)
            {
                if ((ushort)value > RegisterMaximum * Math.Pow(10, this.Resolution))
                {
                    value = (int)(RegisterMaximum * Math.Pow(10, this.Resolution));
                }
                else if ((ushort)value < RegisterMinimum*Math.Pow(10, this.Resolution))
                {
                    value = (int)(RegisterMinimum * Math.Pow(10, this.Resolution));
                }
            }
            else
            {
                // Other registers compare the signed value; with minimum -100 and resolution 2,
                // -20000 is below -10000 and becomes -10000.
                if (value > RegisterMaximum * Math.Pow(10, this.Resolution))
                {
                    value = (int)(RegisterMaximum * Math.Pow(10, this.Resolution));
                }
                else if (value < RegisterMinimum *Math.Pow(10, this.Resolution))
                {
                    value = (int)(RegisterMinimum * Math.Pow(10, this.Resolution));
                }
            }

            this.storedValue = value;

            // Subscribers receive the clamped value, not the one passed in.
            if (ValueChange != null)
                ValueChange(this, value);
        }

        public void ForceInitialHighlight()
        {
            // Raises the event without changing or re-clamping the stored value.
            if (ValueChange != null)
                ValueChange(this, storedValue);
        }

        public bool isData
        {
            get
            {
                return this.register.isData;
            }
        }

        public bool isWriteable
        {
            get
            {
                return this.register.writeable;
            }
        }

        public bool isReadable
        {
            get
            {
                return this.register.readable;
            }
        }

        public bool IsLinked
        {
            get
            {
                return this.isLinked;
            }
            set
            {
                this.isLinked = value;
            }
        }

        public string RegisterName
        {
            get
            {
                if (register != null)
                    return register.description;
                else return "Undefined";
            }
        }

        public string RegisterTooltip
        {
            get
            {
                if (register != null)
                    return register.tooltips;
                else return "";
            }
        }

        public int RegisterAddress
        {
            get
            {
                return this.register.address;
            }
            set
            {
                this.register.address = value;
            }
        }

        public bool IsValid
        {
            get
            {
                if (register == null)
                    return false;
                else return true;
            }
        }

        public int RegisterMaximum
        {
            get
            {
                return this.registerMaximum;
            }
        }

        public int RegisterMinimum
        {
            get
            {
                return this.registerMinimum;
            }
        }

        public bool ShowAsPercentage
        {
            get
            {
                return register.showAsPercentage;
            }
        }

        public bool ShowAsSpeed
        {
            get
            {
                return register.showAsSpeed;
            }
        }

        public int Resolution
        {
            get
            {
                return register.resolution;
            }
        }


    }
}
