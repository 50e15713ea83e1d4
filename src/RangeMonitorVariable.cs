using System;
using Antlr.Runtime;
using System.Windows.Forms;

namespace DriveSupport
{
    /// <summary>
    /// This class provides all information for generic monitor variable, which need to be constructed based on drive
    /// model information
    /// </summary>
    public class RangeMonitorVariable:MonitorVariable,IMonitorEvaluator
    {
        /// <summary>
        /// Cached from the definition in the constructor. UpdateDefinition does not refresh these
        /// fields.
        /// </summary>
        rangeMonitorType rangeDefinition;

        int internalVal;

        bool isVisible;
        bool isEnable;

        int internalMax;
        int internalMin;
        int decimalPlace;
        int boundary;

        public RangeMonitorVariable(rangeMonitorType definition,int driveCode):base(definition,driveCode)
        {            
            this.rangeDefinition = definition;
            internalMax = rangeDefinition.maxValue;
            internalMin = rangeDefinition.minValue;
            decimalPlace = rangeDefinition.@decimal;
            boundary = rangeDefinition.boundary;
        }

        /// <summary>
        /// This method updates the internal definition of the monitor variable
        /// </summary>
        /// <param name="definition">The definition of the monitor variable</param>
        public void UpdateDefinition(rangeMonitorType definition)
        {
            // Only the definition is replaced. Max, min, decimal place and boundary keep their
            // values from construction, while description, unit and the flags follow the new
            // definition.
            this.rangeDefinition = definition;
        }

        /// <summary>
        /// The description of the variable
        /// </summary>
        public override string VariableDescription
        {
            get
            {
                return this.rangeDefinition.description;
            }
        }

        /// <summary>
        /// The tooltips relevant to the variable
        /// </summary>
        public override string VariableTooltip
        {
            get
            {
                return this.rangeDefinition.toolTips;
            }
        }

        /// <summary>
        /// the variable index for this variable to be saved
        /// </summary>
        public override int VariableIndex
        {
            get
            {
                return this.rangeDefinition.monitorVariableIndex;
            }
        }

        /// <summary>
        /// Related to protocol e.g. Modbus, Profibus ect.
        /// </summary>
        public override int ProtocolType
        {
            get
            {
                return  this.rangeDefinition.protocolType;
            }
        }


        public override bool IsUserConfigurable
        {
            get
            {
                return this.rangeDefinition.isUserConfigure;
            }
        }


        public override bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
            set
            {
                this.isVisible = value;
            }
        }

        public override bool IsEnabled
        {
            get
            {
                return this.isEnable;
            }
            set
            {
                this.isEnable = value;
            }
        }

        /// <summary>
        /// The stored int is read as 16 bits: signed, 65535 reads as -1; unsigned, -1 reads as
        /// 65535.
        /// </summary>
        public override int InternalValue
        {
            get
            {
                if (IsSigned)
                {
                    return (short)internalVal;
                }
                else
                {
                    return (ushort)internalVal;
                }
            }
            set
            {
                // The compare uses the raw int, so -1 and 65535 count as a change even though both
                // read the same.
                if (internalVal != value)
                {
                    this.internalVal = value;
                    this.NotifyMonitorVariableChanged();
                }
            }
        }

        /// <summary>
        /// This method is implemented in derived class to display the value of this in 
        /// string format
        /// </summary>
        public override string DisplayValue
        {
            get
            {
                return this.GetDisplayString();
            }
        }

        /// <summary>
        /// This method provides grouping number for this variable
        /// </summary>
        public override int GroupNum
        {
            get
            {
                return rangeDefinition.groupNumber;
            }
        }

        /// <summary>
        /// This method provides the parameter number in the group for this variable
        /// </summary>
        public override int ParamNum
        {
            get
            {
                return rangeDefinition.paramNumber;
            }
        }

        /// <summary>
        /// This method indicates whether this is a drive status variable or not
        /// </summary>
        public override bool IsDriveStatus
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// This method defines maximum value readable for this variable
        /// </summary>
        public override int InternalMax
        {
            // Same 16-bit reading as InternalValue.
            get
            {
                if (IsSigned)
                {
                    return (short)internalMax;
                }
                else
                {
                    return (ushort)internalMax;
                }
            }
            set
            {
                internalMax = value;
            }
        }

        /// <summary>
        /// This method defines the minimum value for this variable
        /// </summary>
        public override int InternalMin
        {
            get
            {
                if (IsSigned)
                {
                    return (short)internalMin;
                }
                else
                {
                    return (ushort)internalMin;
                }
            }
            set
            {
                internalMin = value;
            }
        }

        public override int DefaultColumnWidth
        {
            get
            {
                return rangeDefinition.maxLettersLength;
            }
        }

        /// <summary>
        /// For speed variables the definition's decimal place is ignored, and the setter has no
        /// visible effect.
        /// </summary>
        public override int DecimalPlace
        {
            get
            {
                //if it is speed related, we ignore value inside range parameter
                if (IsSpeedRelated)
                {
                    //if in vector control mode, which mean drive pole is not zero, we set decimal place
                    if (DrivePolarPairs != 0)
                    {
                        //for vector control
                        return 0;
                    }
                    else
                    {
                        //for V/f control
                        return 1;
                    }
                }
                else
                {
                    //for other cases, we just follow drive parameter file.
                    return decimalPlace;
                }
            }
            set
            {
                this.decimalPlace = value;
            }
        }

        /// <summary>
        /// For speed variables the unit depends only on DrivePolarPairs being zero or not.
        /// </summary>
        public override string Unit
        {
            get
            {
                //if it is speed related, we ignore value inside range parameter
                if (IsSpeedRelated)
                {
                    //if in vector control mode, which mean drive pole is not zero, we set decimal place
                    if (DrivePolarPairs != 0)
                    {
                        //for vector control
                        return "rpm";
                    }
                    else
                    {
                        //for V/f control
                        return "Hz";
                    }
                }
                else if (IsPowerUnitChangable)
                {
                    //if unit can be changed by power unit, we display unit properly.
                    if (DrivePowerUnit == 1)
                    {
                        // Only DrivePowerUnit 1 selects HP. Any other value shows kW.
                        return "HP";
                    }
                    else
                    {
                        return "kW";
                    }
                }
                else
                {
                    //for other cases, we just follow drive parameter file.
                    return rangeDefinition.unit;
                }
            }
        }

        /// <summary>
        /// This method specifies the point point value which can change the way variable is displayed.
        /// In Optidrive, this is used to control how to display the value.
        /// </summary>
        public override int Boundary
        {
            get
            {
                return this.boundary;
            }
            set
            {
                this.boundary = value;
            }
        }

        public override bool IsSpeedRelated
        {
            get
            {
                return this.rangeDefinition.isSpeedRelated;
            }
        }

        public override bool IsPowerUnitChangable
        {
            get
            {
                return this.rangeDefinition.isPowerUnitChanged;
            }
        }

        public override bool IsSigned
        {
            get
            {
                return this.rangeDefinition.isSigned;
            }
        }

        /// <summary>
        /// Get display string for ths variable
        /// </summary>
        /// <returns>The string to be displayed</returns>
        protected string GetDisplayString()
        {
            // Each specifier becomes one format argument, so the format string must use indices
            // below the specifier count.
            if (rangeDefinition.displayFormat != null)
            {
                try
                {
                    object[] PassedParams = new object[rangeDefinition.displayFormat.specifier.Length];

                    //Loop through each specifier, and evaluate them
                    for (int i = 0; i < PassedParams.Length; i++)
                    {
                        // Each specifier runs through a new ANTLR lexer and parser that evaluates
                        // against this variable.
                        PassedParams[i] = this.ProcessMonitorAntlr(rangeDefinition.displayFormat.specifier[i]);
                    }

                    // Literal two-character sequences such as \n in the definition become real
                    // control characters before formatting.
                    string myFormatString = rangeDefinition.displayFormat.formatString;

                    //Perform replacements to format string with your character
                    myFormatString = myFormatString.Replace(@"\r", new string('\r', 1));
                    myFormatString = myFormatString.Replace(@"\n", new string('\n', 1));
                    myFormatString = myFormatString.Replace(@"\t", new string('\t', 1));
                    string.Format(myFormatString, PassedParams);
                    return string.Format(myFormatString, PassedParams);
                }
                catch
                {
                    //If any error occurs - we still return a result - aimed at letting manual users
                    //access low level, and as long as the parameter is driven into correct code, it will display it.
                    return "PARSE ERROR";
                }
            }
            else
            {
                //if format string is not provided, we just calculate this value by deduction.
                double doubleValue = 0;

                // The value is treated as signed 16-bit here, and the integer division truncates
                // before decimal scaling.
                if (IsSpeedRelated)
                {
                    int speedValue = 0;
                    if (DrivePolarPairs == 0)
                    {
                        // With no pole pairs, 6 is the divisor. For example, 300 shifted by 2
                        // gives 1200, 1200/6 = 200, and with DecimalPlace 1 that shows "20.0 Hz".
                        speedValue = ((short)InternalValue << this.SpeedScaledValue) / 6;
                    }
                    else
                    {
                        // With 2 pole pairs, 1200/2 = 600, and with DecimalPlace 0 that shows "600
                        // rpm".
                        speedValue = ((short)InternalValue << this.SpeedScaledValue) / DrivePolarPairs;
                    }

                    //In order to keep unit consistence, we have to convert it into HZ or RPM
                    doubleValue = speedValue / Math.Pow(10, DecimalPlace);
                }
                else
                {
                    //for non speed value, we just calulate it in the same way as speed value.
                    doubleValue = InternalValue / Math.Pow(10, DecimalPlace);
                }
                                        
                // Elsewhere the raw value is divided by 10^DecimalPlace, so 1234 with 2 decimals
                // becomes 12.34.
                if (DecimalPlace == 0)
                {
                    //if there is no decimal place.
                    return string.Format("{0:F0}", doubleValue) + " " + Unit;
                }
                else
                {
                    //In case we have decaimal value
                    //if point out value is null, we just print it according to decimal parameter
                    if (Boundary == 0)
                    {
                        // A Boundary of 0 turns the boundary check off.
                        string formatString = "{0:F" + DecimalPlace + "}";
                        return string.Format(formatString, doubleValue) + " " + Unit;
                    }
                    else
                    {
                        //otherwise, we need to judge current value against boundary value
                        if (InternalValue < Boundary)
                        {
                            //if it is in range in normal, we just show it as normal.
                            string formatString = "{0:F" + DecimalPlace + "}";
                            return string.Format(formatString, doubleValue)+ " " + Unit;
                        }
                        else
                        {
                            //otherwise, we need to subtract result by 1 for the reuslt of format.
                            //like optidrive P3.17, if it bigger than 100(setting in parameter file)
                            //, we should display it as x.x otherwise, x.xx,
                            string formatString = "{0:F" + (DecimalPlace-1)+ "}";
                            // The raw value, not the scaled one, is compared with Boundary. At or
                            // above it, one fewer decimal is shown, so 12345 with 2 decimals and
                            // Boundary 10000 shows "123.5" (F formats round). With DecimalPlace 1
                            // this gives F0.
                            return string.Format(formatString, doubleValue)+ " " + Unit;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Process the monitor variable and get the result.
        /// </summary>
        /// <param name="text">The format string to be processed</param>
        /// <returns></returns>
        protected object ProcessMonitorAntlr(string text)
        {
            // Builds the lexer, token stream and parser fresh for each call. Nothing is cached
            // between specifiers.
            ANTLRStringStream input = new ANTLRStringStream(text);
            MonitorAntlrLexer lexer = new MonitorAntlrLexer(input);
            CommonTokenStream tokens = new CommonTokenStream(lexer);
            MonitorAntlrParser parser = new MonitorAntlrParser(tokens);

            // The grammar reads values through this variable, which implements IMonitorEvaluator.
            parser.SetEvaluator(this);

            return parser.output().value;
        }
    }
}
