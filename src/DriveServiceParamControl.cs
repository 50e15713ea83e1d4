/*
 * Runs two operations against one drive through a comms object obtained for "E3": resetting
 * service parameters, and reading them together with their definitions. Both public entry points
 * first need a COM port to be set. They open it, do an ID handshake through CheckDriveType, and go
 * on only when the drive type maps to the "E3" comms type. A reset is sent only when the drive
 * reports STOPPED, TRIPPED or DRIVE_INHIBIT. A read fetches display values, the software version
 * and the service-parameter definition, then reads each listed parameter with a small retry count
 * and keeps the results in ItemDefinitions and DriveDescription. Each operation closes the comms
 * object in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace DriveSupport
{
    /// <summary>
    /// Reset interval control
    /// </summary>
    public class DriveServiceParamControl
    {
        #region Private fields

        /// <summary>
        /// Created in the constructor for "E3" and shared by every call below; each public
        /// operation closes it when done.
        /// </summary>
        DriveComms comms;
        /// <summary>
        /// Address given to the constructor. CheckDriveType, DriveVersion and the messages use it,
        /// while the status, reset and parameter reads use the selectedAddress argument.
        /// </summary>
        int driveAddress;
        SerialPortWrapper ComPort;
        DriveSupport driveSupport;
        /// <summary>
        /// Set by ReadServiceParametersFromDrive from the handshake and used to look up the
        /// definition; it is -1 until then.
        /// </summary>
        int driveTypeCode = -1;
        int driveID = -1;
        string driveDescription = "";
        serviceParamDefinition definition;
        /// <summary>
        /// Filled by ReadServiceParametersFromDrive and never cleared here, so each call appends
        /// one entry per definition index to those already present.
        /// </summary>
        List<ServiceParamItemDefinition> itemDefinitions = new List<ServiceParamItemDefinition>();
        #endregion
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="driveSupport"></param>
        public DriveServiceParamControl(DriveSupport driveSupport, int driveAddressIn)
        {
            // Fixed to "E3" here; both operations then refuse drives whose type maps to any other
            // comms type.
            comms = driveSupport.GetNewCommsObject("E3");
            driveAddress = driveAddressIn;

            ComPort = driveSupport.serialPort;

            this.driveSupport = driveSupport;
        }

        #region Public functions

        /// <summary>
        /// Resets the interval control
        /// </summary>
        public void ResetControl(int mode)
        {
            string error;
            int driveType = -1;
            string commsType;
            bool result;

            DriveComms.commResult commResult = DriveComms.commResult.NO_REPLY;

            try
            {
                // Returns without any message when no COM port has been chosen.
                if (!driveSupport.IsCOMportSet)
                {
                    return;
                }
                ComPort.Open();
                // driveType stays -1 when the handshake code falls outside the classes
                // CheckDriveType accepts.
                commResult = CheckDriveType(out error, out driveType);
                if (commResult != DriveComms.commResult.SUCCESS)
                {
                    comms.Close();
                    Notification.ShowMessage(error);
                    return;
                }
                commsType = driveSupport.GetCommsTypeBaseOnCode(driveType);
                if (commsType != null)
                {
                    if (commsType != "E3")
                    {
                        comms.Close();
                        Notification.ShowMessage("DriveSupportErrors", Notification.GetFormattedString("ServiceParamCtrlNotSupport", driveAddress));
                        return;
                    }
                }
                else
                {
                    comms.Close();
                    Notification.ShowMessage(error);
                    return;
                }

                // ResetInterValCtrl closes the comms object itself, and the finally below closes
                // it again.
                result = ResetInterValCtrl(driveAddress, (int)mode, out error);
                if (!result)
                {
                    Notification.ShowMessage(error);
                }
                else
                {
                    Notification.ShowMessage("ServiceParamCtrlFinished");
                }
            }
            catch
            {
                // Exceptions are swallowed without a message, and the finally still closes comms.
                ;// Seems nothing can be done
            }
            finally
            {
                comms.Close();
            }
        }

        /// <summary>
        /// To reset the control
        /// </summary>
        /// <param name="selectedAddress"></param>
        /// <param name="cmd"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool ResetInterValCtrl(int selectedAddress, int cmd, out string errorMsg)
        {
            // For E3, the target device is actually DRIVE, not MODULE. OA-151
            DriveComms.targetDevice targetDevice = DriveComms.targetDevice.DRIVE;

            errorMsg = "";
            // A comms object already flagged with an error fails at once without contacting the
            // drive.
            if (comms.CommsError)
            {
                errorMsg = Notification.FormatString("DriveCommunicationLost");
                return false;
            }
            try
            {
                // Look into drive if it is energize
                bool commsMode = !comms.ListenForSyncMessage();
                DriveComms.commResult commResult;
                DriveComms.driveStatus driveStatus;
                int diveCode;
                // commsMode is the inverse of ListenForSyncMessage and is passed on to every drive
                // call in this method.
                commResult = comms.GetDriveStatus(targetDevice, selectedAddress, out driveStatus, out diveCode, commsMode);

                if (commResult != DriveComms.commResult.SUCCESS)
                {
                    errorMsg = Notification.FormatString("DriveCannotGetDriveStatusMsgBox");
                    return false;
                }
                // Only a drive that is stopped, tripped or inhibited gets the reset. Any other
                // status fails with DriveNotStoppeOrTrippedMsgBox.
                switch (driveStatus)
                {
                    case DriveComms.driveStatus.STOPPED:
                    case DriveComms.driveStatus.TRIPPED:
                    case DriveComms.driveStatus.DRIVE_INHIBIT:

                        // cmd is the mode given to ResetControl, passed on unchanged.
                        commResult = comms.ResetVarialbesInDrive(selectedAddress, cmd, commsMode);
                        if (commResult != DriveComms.commResult.SUCCESS)
                        {
                            errorMsg = Notification.FormatString("ServiceParamCtrlFailed");
                            return false;
                        }
                        break;
                    default:
                        errorMsg = Notification.FormatString("DriveNotStoppeOrTrippedMsgBox");
                        return false;;
                }
            }
            finally
            {
                // Comms are closed on every path, including the early returns above. There is no
                // catch, so an exception from the calls above reaches the caller after the close.
                comms.Close();
            }
            return true;
        }

        /// <summary>
        /// Reads the status of the control.
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool ReadServiceParametersFromDrive(int selectedAddress, IProgressFeedback progress, out string errorMsg)
        {
            errorMsg = "";
            int driveVersion = -1;
            int driveID;
            // Allows two retries of one parameter: the third failure in a row at the same index
            // ends the loop.
            const int maxConsecutiveFailures = 2; // only retry the olde number of times

            if (comms.CommsError)
            {
                errorMsg = Notification.FormatString("DriveCommunicationLost");
                return false;
            }
            try
            {
                if (!driveSupport.IsCOMportSet)
                {
                    return false;
                }
                ComPort.Open();
                // The handshake also stores the drive type in the driveTypeCode field, which the
                // definition lookup below uses.
                DriveComms.commResult commResult = CheckDriveType(out errorMsg, out driveTypeCode);
                if (commResult != DriveComms.commResult.SUCCESS)
                {
                    comms.Close();
                    return false;
                }
                string commsType = driveSupport.GetCommsTypeBaseOnCode(driveTypeCode);
                if (commsType != null)
                {
                    if (commsType != "E3")
                    {
                        comms.Close();
                        errorMsg = Notification.GetFormattedString("DriveSupportErrors", Notification.GetFormattedString("ServiceParamReadNotSupport", driveAddress));
                        return false;
                    }
                }
                else
                {
                    comms.Close();
                    errorMsg = Notification.GetFormattedString("DriveSupportErrors", Notification.GetFormattedString("ServiceParamReadNotSupport", driveAddress));
                    return false;
                }

                bool commsMode = !comms.ListenForSyncMessage();
                int[] displayResults;

                // displayResults is kept for the loop below, which copies elements 9 and 10 onto
                // every item.
                commResult = comms.DriveDisplayRequest(DriveComms.targetDevice.DRIVE, selectedAddress, out displayResults, commsMode );
                if (commResult != DriveComms.commResult.SUCCESS)
                {
                    errorMsg = Notification.FormatString("DriveCannotGetDriveStatusMsgBox");
                    return false;
                }

                int driveUnit = 0;
                driveID = 0;

                // DriveVersion returns the software version, or -1 when ReadInfoMessage fails, and
                // sets driveID and the power unit.
                driveVersion = DriveVersion(out driveID, out errorMsg, out driveUnit);
                if (driveVersion == -1)
                {
                    errorMsg = Notification.FormatString("DriveCommunicationLost");
                    return false;
                }

                DriveDefinition driveDefinition = driveSupport.GetServiceParamDefinition(driveTypeCode, driveVersion);

                if (driveDefinition == null)
                {
                    errorMsg = Notification.FormatString("DriveSupportNeedDDFUpdate");
                    return false;
                }

                // Only the first service-parameter definition is used. An empty serviceParam
                // collection throws here, and that exception reaches the caller.
                serviceParamDefinition currentDefinition = driveDefinition.serviceParam[0];

                if (currentDefinition == null)
                {
                    errorMsg = Notification.FormatString("DriveSupportNeedDDFUpdate");
                    return false;
                }

                foreach (serviceParamEntry entry in currentDefinition.paramIndicies)
                {
                    itemDefinitions.Add(new ServiceParamItemDefinition(entry, driveID));
                }
                // A power unit of 0 selects kW; any other value selects HP.
                driveDescription = driveSupport.DriveDescription(driveID, driveUnit == 0 ? PowerType.kW : PowerType.HP, driveDefinition);

                int readValue = 0;
                int readFailures = 0;
                // Maximum is the last index, so progress.Current runs from 0 to Count - 1 on a
                // full read.
                progress.Maximum = itemDefinitions.Count-1;
                progress.Minimum = 0;
                for (int j = 0; j < itemDefinitions.Count; ++j)
                {
                    commResult = comms.ReadInterParams(selectedAddress, itemDefinitions[j].Index, out readValue, commsMode);
                    if (commResult != DriveComms.commResult.SUCCESS)
                    {
                        // Decrementing j cancels the loop's ++j, so the same index is read again.
                        // Example: failures at index 5 give readFailures 1 and 2 with retries, and
                        // a third failure breaks out with commResult still failed.
                        --j; //only retry the single parameter.  no need to read them all again
                        readFailures++;
                        if (readFailures > maxConsecutiveFailures)
                        {  // Failed too many times in a row...
                            break;
                        }
                        else
                        {
                            progress.Current = j;
                            continue;
                        }
                    }
                    itemDefinitions[j].Value = readValue;
                    // Every item gets the same two display values from the single request made
                    // before the loop.
                    itemDefinitions[j].DrivePolarPairs = displayResults[9]; //workaround for P2
                    itemDefinitions[j].SpeedScaledValue = displayResults[10];
                    // Reset after each success, so only failures in a row at one index count
                    // toward the limit.
                    readFailures = 0;
                    progress.Current = j;
                }

                // Only a break from the loop leaves commResult failed at this point.
                if (commResult != DriveComms.commResult.SUCCESS)
                {
                    errorMsg = Notification.FormatString("ServiceParamReadFailed");
                    return false;
                }
            }
            finally
            {
                comms.Close();
            }
            return true;
        }

        /// <summary>
        /// Gets the definitions of the control
        /// </summary>
        public List<ServiceParamItemDefinition> ItemDefinitions
        {
            get { return itemDefinitions; }
        }

        public string DriveDescription
        {
            get { return driveDescription; }
        }
        #endregion

        /// <summary>
        /// Make sure that the communications is for E3, and modified some drives.
        /// </summary>
        /// <returns></returns>
        private DriveComms.commResult CheckDriveType(out string errorMsg, out int driveType)
        {
            // Returns the handshake's commResult unchanged. driveType is set to the handshake code
            // only when the code falls in an accepted class; otherwise it stays -1.
            driveType = -1;
            errorMsg = "";
            DriveComms.commResult commResult = DriveComms.commResult.NO_REPLY;
            int ret;
            ret = comms.IDHandshakeMessageWithDriveType(DriveComms.targetDevice.DRIVE, (int)driveAddress,
                null, 1, out commResult);
            if (ret == -1)
            {
                errorMsg = Notification.GetFormattedString("UpdateNoComms",(int)driveAddress);
                return commResult;
            }
            // Accepted codes have a top nibble of 0x2 or 0x1, are below 0x1000, or have both top
            // and bottom nibbles equal to 0xF. Example: 0x2034 & 0xF000 is 0x2000, so it is kept,
            // while 0x3004 matches none of the tests and leaves -1.
            if ((ret & 0xf000) == 0x2000)
            {
                driveType = ret;
            }
            else if (ret < 0x1000)
            {
                driveType = ret;
            }
            else if ((ret & 0xf000) == 0x1000)
            {
                driveType = ret;
            }
            else if ((ret & 0xf00f) == 0xf00f)
            {
                driveType = ret;
            }
            return commResult;
        }

        /// <summary>
        /// Read drive version and ID from drive.
        /// </summary>
        /// <param name="driveID"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public int DriveVersion(out int driveID, out string error, out int driveUnit)
        {
            // Reads the info message from the constructor's drive address, not from a passed one.
            // It returns IOSoftVer as the version, or -1 with UpdateCommsLossMsg on failure.
            error = "";
            driveID = -1;
            driveUnit = 0;
            InfoMessage infoMessage;
            DriveComms.commResult result = comms.ReadInfoMessage(DriveComms.targetDevice.DRIVE, driveAddress, out infoMessage);
            if (result != DriveComms.commResult.SUCCESS)
            {
                error = Notification.GetFormattedString("UpdateCommsLossMsg");
                return -1;
            }
            driveID = infoMessage.DriveSizeAndInfo;
            driveUnit = infoMessage.PowerUnit;
            return infoMessage.IOSoftVer;
        }

        /// <summary>
        /// Read hex values from message
        /// </summary>
        /// <param name="b"></param>
        /// <param name="start"></param>
        /// <param name="numCharsToRead"></param>
        /// <returns></returns>
        protected int ReadHexValueFromMessage(string b, int start, int numCharsToRead)
        {
            // Parses numCharsToRead characters from start as base-16 digits, using 0-9 and
            // uppercase A-F. Example: "1A" from 0 with 2 gives 1*16 + 10 = 26. Null or empty input
            // returns -1, and reading past the end of the string throws.
            int result = 0;
            if (b == null || b == "")
            {
                return -1;
            }
            for (int i = 0; i < numCharsToRead; ++i)
            {
                result *= 16;
                result += (b[start + i] >= 'A') ? (b[start + i] - 'A' + 10) : (b[start + i] - '0');
            }
            return result;
        }
    }
}
