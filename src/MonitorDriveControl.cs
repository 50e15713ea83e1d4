/*
 * Keeps the monitored state of one drive and converts raw integer speeds to displayed values and
 * back. Speed conversions depend on DrivePolarPairs, where 0 means Hz with one decimal and any
 * other count means rpm with none, and on SpeedScaledValue as a bit shift. Most setters store only
 * a changed value and then raise MonitorDriveControlChanged. The speed setting, control command
 * and manual-mode setters instead set NewRefSpeedSetting, NewDriveCtrlCmd or NewDriveCtrlMode, and
 * nothing here clears those flags. DriveControlMode saves the previous mode when entering mode 1
 * or 2, and a status change can cancel DriveStartRequest.
 */
using System;

namespace DriveSupport
{
    public class MonitorDriveControl
    {
        /// <summary>
        /// Raw maximum speed; the default 3000 reads back as 50 through RealMaxSpeed when
        /// DrivePolarPairs is 0 and SpeedScaledValue is 0.
        /// </summary>
        private int speedmaximumValue = 3000;

        private int digitalInputParam = -1;

        private bool supportKeypadSpeed = true;

        /// <summary>
        /// -1 marks that no mode is set; the DriveControlMode setter accepts it but raises no event
        /// for it.
        /// </summary>
        private int driveControlMode = -1;

        private int drivePreviousControlMode = -1;

        private int speedMinimumValue;

        private int actualDigitalInput;

        private bool hasSavedDriveControlMode;

        private int driveCurrentStatus; // overall drive status

        private int internalPresetSpeedValue;

        private double speedSettingValue;

        private int driveCtrlCmd;

        private bool driveStartRequest;

        private bool driveInManualMode;

        private int drivePolarPairs;

        private int speedScaledValue;

        protected int driveCode;
        /// <summary>
        /// Supplies the bipolar-speed, panel and user-variable settings that the matching
        /// properties below read through.
        /// </summary>
        protected monitorDefinition driveDefinition;

        public event MonitorDriveControlUpdatedHandler MonitorDriveControlChanged;

        public int DriveCode
        {
            get
            {
                return driveCode;
            }
        }

        public monitorDefinition DriveDefinition
        {
            get
            {
                return driveDefinition;
            }
        }

        public MonitorDriveControl(monitorDefinition definition, int driveCode)
        {
            this.driveCode = driveCode;
            this.driveDefinition = definition;
        }

        /// <summary>
        /// Passes null as the event arguments and fires only when a handler is attached.
        /// </summary>
        protected void NotifyMonitorVariableChanged()
        {
            if (MonitorDriveControlChanged != null)
            {
                MonitorDriveControlChanged.Invoke(this, null);
            }
        }

        public bool SupportBiPolarSpeed
        {
            get
            {
                return DriveDefinition.supportBiPolarSpeed;
            }
        }

        public bool ShowVariablesInPanel
        {
            get
            {
                return DriveDefinition.showVariableinPanel;
            }
        }

        public int MaximumUserVariables
        {
            get
            {
                return DriveDefinition.userVariableCount;
            }
        }

        /// <summary>
        /// A nonzero pole pair count switches the displayed unit from Hz to rpm.
        /// </summary>
        public string SpeedUnit
        {
            get
            {
                if (DrivePolarPairs != 0)
                {
                    return "rpm";
                }
                else
                {
                    return "Hz";
                }
            }
        }

        /// <summary>
        /// Decimal places for speeds; the conversions below multiply or divide by 10 to this power,
        /// so Hz values carry tenths.
        /// </summary>
        public uint SpeedDecimal
        {
            get
            {
                if (this.DrivePolarPairs != 0)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// The getter is private, so outside code writes the raw limit and reads it back converted
        /// through RealMaxSpeed.
        /// </summary>
        public int SpeedMaximumValue
        {
            private get
            {
                return speedmaximumValue;
            }

            set
            {
                if (this.speedmaximumValue != value)
                {
                    speedmaximumValue = value;
                    NotifyMonitorVariableChanged();
                }
            }
        }

        /// <summary>
        /// The raw value is cut to 16 bits, shifted left by SpeedScaledValue and integer-divided,
        /// so fractions are lost before the double conversion. With the default 3000 and scale 0
        /// this gives 3000/60 = 50 when DrivePolarPairs is 0, or 3000/2 = 1500 with two pairs.
        /// </summary>
        public double RealMaxSpeed
        {
            get
            {
                if (DrivePolarPairs == 0)
                {
                    return ((short)SpeedMaximumValue << SpeedScaledValue) / 60;
                }
                else
                {
                    return ((short)SpeedMaximumValue << SpeedScaledValue) / DrivePolarPairs;
                }
            }
        }

        public int SpeedMinimumValue
        {
            private get
            {
                return speedMinimumValue;
            }

            set
            {
                if (speedMinimumValue != value)
                {
                    speedMinimumValue = value;
                    NotifyMonitorVariableChanged();
                }
            }
        }

        public int DigitalInputParam
        {
            get
            {
                return digitalInputParam;
            }
            set
            {
                if (this.digitalInputParam != value)
                {
                    digitalInputParam = value;
                    NotifyMonitorVariableChanged();
                }
            }
        }

        /// <summary>
        /// The setter stores the value without raising MonitorDriveControlChanged.
        /// </summary>
        public int ActualDigitalInput
        {
            get
            {
                return actualDigitalInput;
            }

            set
            {
                if (actualDigitalInput != value)
                {
                    actualDigitalInput = value;
                }
            }
        }

        public bool SupportKeypadSpeed
        {
            get
            {
                return supportKeypadSpeed;
            }

            set
            {
                if (this.supportKeypadSpeed != value)
                {
                    supportKeypadSpeed = value;
                    NotifyMonitorVariableChanged();
                }
            }
        }

        /// <summary>
        /// Applies the same conversion as RealMaxSpeed to the raw minimum.
        /// </summary>
        public double RealMinSpeed
        {
            get
            {
                if (DrivePolarPairs == 0)
                {
                    return ((short)SpeedMinimumValue << SpeedScaledValue) / 60;
                }
                else
                {
                    return ((short)SpeedMinimumValue << SpeedScaledValue) / DrivePolarPairs;
                }
            }
        }

        public int DriveControlMode
        {
            get
            {
                return driveControlMode;
            }
            set
            {
                // Values outside -1..20 and repeats of the current mode are ignored without
                // notice.
                if ((value >= -1) && (value <= 20) && (driveControlMode != value))
                {
                    // Entering mode 1 or 2 from a real mode (0 or above) remembers the old mode
                    // and sets HasSavedDriveControlMode; coming from -1 saves nothing.
                    if ((value == 1) || (value == 2))
                    {
                        if (driveControlMode >= 0)
                        {
                            this.DrivePreviousControlMode = driveControlMode;
                            this.HasSavedDriveControlMode = true;
                        }
                    }

                    driveControlMode = value;
                    // Going back to -1 changes the stored mode silently.
                    if (value > -1)
                    {
                        NotifyMonitorVariableChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Set by the DriveControlMode setter; nothing in this class clears it.
        /// </summary>
        public bool HasSavedDriveControlMode
        {
            get
            {
                return hasSavedDriveControlMode;
            }

            set
            {
                hasSavedDriveControlMode = value;
            }
        }

        public int DrivePreviousControlMode
        {
            get
            {
                return drivePreviousControlMode;
            }
            set
            {
                drivePreviousControlMode = value;
            }
        }

        public int DriveCurrentStatus
        {
            get
            {
                return driveCurrentStatus;
            }
            set
            {
                if (driveCurrentStatus != value)
                {
                    driveCurrentStatus = value;
                    // Any new status other than 1 or 3 drops a pending start request before
                    // subscribers are notified.
                    if ((driveCurrentStatus != 1)
                            && (driveCurrentStatus != 3)
                            && (this.DriveStartRequest == true))
                    {
                        this.DriveStartRequest = false;
                    }

                    NotifyMonitorVariableChanged();
                }
            }
        }

        /// <summary>
        /// Converts SpeedSettingValue to the raw drive value. It scales by 10^SpeedDecimal and by 6
        /// (Hz) or the pole pairs (rpm), truncates to int, shifts right by SpeedScaledValue and
        /// cuts to 16 bits. For example, 50.0 Hz with no pole pairs and scale 0 gives 50*10*6 =
        /// 3000, and 1500 rpm with two pairs gives 1500*1*2 = 3000.
        /// </summary>
        public short InternalSpeedReference
        {
            get
            {
                if (DrivePolarPairs == 0)
                {
                    return (short)((int)(SpeedSettingValue * Math.Pow(10.0, (double)SpeedDecimal) * 6) >> SpeedScaledValue);
                }
                else
                {
                    return (short)((int)(SpeedSettingValue * Math.Pow(10.0, (double)SpeedDecimal) * DrivePolarPairs) >> SpeedScaledValue);
                }
            }
        }

        /// <summary>
        /// Reverses InternalSpeedReference for the stored preset. It sign-extends the low 16 bits,
        /// shifts left by SpeedScaledValue, integer-divides by 6 or the pole pairs, then divides by
        /// 10^SpeedDecimal. For example, raw 3000 with no pole pairs and scale 1 gives 6000/6 =
        /// 1000, shown as 100.0 Hz.
        /// </summary>
        public double PresetSpeedValue
        {
            get
            {
                short InternalPresetSpeedValue_S = (short)InternalPresetSpeedValue;
                int local_ComposeSpped = 0;
                if (DrivePolarPairs == 0)
                {
                    local_ComposeSpped = (InternalPresetSpeedValue_S << SpeedScaledValue) / 6;
                }
                else
                {
                    local_ComposeSpped = (InternalPresetSpeedValue_S << SpeedScaledValue) / DrivePolarPairs;
                }

                return (double)local_ComposeSpped / Math.Pow(10.0, (uint)SpeedDecimal);
            }
        }

        public int InternalPresetSpeedValue
        {
            get
            {
                return internalPresetSpeedValue;
            }

            set
            {
                if (internalPresetSpeedValue != value)
                {
                    internalPresetSpeedValue = value;
                    NotifyMonitorVariableChanged();
                }
            }
        }

        public double SpeedSettingValue
        {
            get
            {
                return speedSettingValue;
            }

            // Every assignment, even of the same value, sets NewRefSpeedSetting and raises no
            // change event.
            set
            {
                speedSettingValue = value;
                this.NewRefSpeedSetting = true;
            }
        }

        public bool NewRefSpeedSetting
        {
            get;
            set;
        }

        public int DriveControlCommand
        {
            get
            {
                return this.driveCtrlCmd;
            }

            // Each write sets NewDriveCtrlCmd, whether or not the command changed.
            set
            {
                this.driveCtrlCmd = value;
                this.NewDriveCtrlCmd = true;
            }
        }

        public bool DriveStartRequest
        {
            get
            {
                return this.driveStartRequest;
            }

            set
            {
                this.driveStartRequest = value;
            }
        }

        public bool NewDriveCtrlCmd
        {
            get;
            set;
        }

        public bool NewDriveMinSpeedRequest
        {
            get;
            set;
        }

        public bool DriveInManualMode
        {
            get
            {
                return this.driveInManualMode;
            }

            // Each write sets NewDriveCtrlMode, whether or not the mode changed.
            set
            {
                this.driveInManualMode = value;
                this.NewDriveCtrlMode = true;
            }
        }

        public bool NewDriveCtrlMode
        {
            get;
            set;
        }

        public int DrivePolarPairs
        {
            get
            {
                return drivePolarPairs;
            }

            set
            {
                // Counts outside 0..15 are ignored; zero selects the Hz path in every speed
                // conversion.
                if (value >= 0 && value <= 15 && this.drivePolarPairs != value)
                {
                    drivePolarPairs = value;
                    NotifyMonitorVariableChanged();
                }
            }
        }

        public int SpeedScaledValue
        {
            get
            {
                return speedScaledValue;
            }

            set
            {
                // There is no range check here; as a C# int shift count, only its low five bits
                // take effect.
                if (this.speedScaledValue != value)
                {
                    speedScaledValue = value;
                    NotifyMonitorVariableChanged();
                }
            }
        }
    }
}
