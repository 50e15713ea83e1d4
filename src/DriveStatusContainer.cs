/*
 * Holds the last values read from one drive at a given address: display values, status, the last
 * comms result and a monitor flag. Setting DisplayValues or DriveStatus raises
 * DriveContainerDisplayValuesChange on the setting thread, even when the new value equals the old
 * one. LastRead and IsMonitored change without raising it.
 */
using DisplayValue = int[];

namespace DriveSupport
{
    public class DriveStatusContainer
    {
        public delegate void OnDriveContainerDisplayValuesChange();
        /// <summary>
        /// Raised with no arguments, so handlers read the new state from the properties.
        /// </summary>
        public event OnDriveContainerDisplayValuesChange DriveContainerDisplayValuesChange;        

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="driveType"></param>
        /// <param name="driveAddress"></param>
        public DriveStatusContainer(int driveType, int driveAddress)
        {
            this.driveType = driveType;
            this.driveAddress = driveAddress;
        }

        /// <summary>
        /// For IO values
        /// </summary>
        public DisplayValue DisplayValues
        {
            get { return driveLastReadDisplayValues; }
            set
            {
                driveLastReadDisplayValues = value;
                // Skipped when nothing is subscribed.
                if (DriveContainerDisplayValuesChange != null)
                {
                    DriveContainerDisplayValuesChange();
                }
            }
        }

        /// <summary>
        /// Drive address
        /// </summary>
        public int DriveAddress
        {
            get { return driveAddress; }
        }
        
        /// <summary>
        /// Comms result of last try for reading
        /// </summary>
        public DriveComms.commResult LastRead
        {
            get { return lastRead; }
            set { lastRead = value; }
        }

        /// <summary>
        /// Drive status.
        /// </summary>
        public DriveComms.driveStatus DriveStatus
        {
            get { return driveLastReadStatus; }
            set 
            { 
                driveLastReadStatus = value;
                if (DriveContainerDisplayValuesChange != null)
                {
                    DriveContainerDisplayValuesChange();
                }
            }
        }

        /// <summary>
        /// The monitor flag
        /// </summary>
        public bool IsMonitored
        {
            get { return monitor; }
            set { monitor = value; }
        }

        #region Private fields
        DriveComms.commResult lastRead;
        DriveComms.driveStatus driveLastReadStatus;
        int driveType;
        int driveAddress;
        /// <summary>
        /// New containers start as monitored.
        /// </summary>
        bool monitor = true;
        /// <summary>
        /// Null until first set. The array is stored by reference, so changing its elements later
        /// does not raise the event.
        /// </summary>
        DisplayValue driveLastReadDisplayValues;
        #endregion
    }
}
