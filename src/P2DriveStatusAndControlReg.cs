/*
 * Runtime data representasion for P2 control card
 */

namespace DriveSupport
{
    /// <summary>
    /// A plain container of integer register values in public fields; nothing validates them or
    /// raises change events.
    /// </summary>
    public class P2DriveStatusAndControlReg
    { 	
        /// <summary>
        /// Every field stays 0 until assigned.
        /// </summary>
        public int DriveStatus;
        public int TripCode; 
        public int DigInputAndOutputStatus;
        public int ConfigurationRegister;
        public int OperationModeSelect;
        public int PassRegister;
        public int MaxSpeed;
        public int BaseFrequency;
        public int DigitalPotValue;
        public int MotorSpeed;
        public int ScalingSourceReg;
    };
}
