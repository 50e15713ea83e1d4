/*
 * Loads scope recordings and scope settings from XML files and runs the background loop that
 * services monitor and scope mode drives. The file loaders read through XmlUtils with the
 * parameter program namespace and schema, check the company badge, and copy values into out
 * parameters. LoadScopeDataFromFile also picks a matching definition and adds a drive to the
 * current list. StartMonitor starts or stops monitorUpdate on its own thread. That loop gives
 * pending user control writes priority and otherwise reads monitor variables from one enabled
 * drive per pass, in rounds.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace DriveSupport
{
    public partial class DriveSupport
    {

        #region Scope Mode

        protected readonly string SCOPE_NAMESPACE = "http://www.elrivia.co.uk/ScopeProgram.xsd";
        protected readonly string SCOPE_SCHEMA = "DriveSupport.ScopeProgram.xsd";

        #region File Load/ Save

        /// <summary>
        /// Find and load scope address from data file
        /// </summary>
        /// <param name="filename">scope data file</param>
        /// <param name="error">error occurs or not</param>
        /// <param name="address">saved drive address in the file</param>
        /// <returns></returns>
        public bool LoadScopeAddressFromFile(string filename, out string error, out int address)
        {
            error = "";
            // address defaults to 1. A file storing address 0 returns false with an empty error
            // string.
            address = 1;
            XmlUtils xUtil = new XmlUtils();
            try
            {
                ScopeProgram program = xUtil.LoadXml(filename, PARAM_NAMESPACE, PARAM_SCHEMA, typeof(ScopeProgram)) as ScopeProgram;

                if (program == null)
                {
                    error = Notification.GetFormattedString("DriveSupportCantReadDataFile");
                    return false;
                }

                // firmware and hardware validation check
                if (program.driveScopeData.DriveCompanyName != null && program.driveScopeData.DriveCompanyName != "")
                {
                    // The badge check is skipped when the file has no company name.
                    if (!CheckFileBadgeInfo(program.driveScopeData.DriveCompanyName))
                    {
                        error = Notification.GetFormattedString("DriveSupportFileBadgeNotMatch");
                        return false;
                    }
                }

                // check if valid data exist
                if (program.driveScopeData.DriveAddress != 0)
                {
                    address = program.driveScopeData.DriveAddress;
                }
                else
                {
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                error = Notification.GetFormattedString("DriveSupportCantReadDataFile") + e.Message;
                return false;
            }
        }

        /// <summary>
        /// load scope data from file
        /// </summary>
        /// <param name="filename">scope data file</param>
        /// <param name="address">drive address</param>
        /// <param name="error">error occurs or not</param>
        /// <param name="interval">set interval</param>
        /// <param name="maxTime">max time</param>
        /// <param name="isTrigger">trigger mode on or not</param>
        /// <param name="registerName">display variable name</param>
        /// <param name="channelSetting">channel setting</param>
        /// <param name="loggingSetting">logged channel</param>
        /// <param name="scopeData">scope data</param>
        /// <returns></returns>
        public bool LoadScopeDataFromFile(string filename, int address, out string error, out double interval, out double maxTime, out bool isTrigger, out string registerName, out string channelSetting, out string loggingSetting, out string scopeData)
        {
            // Every out value is filled from the file before the definition check, so they hold
            // the file's data even when false is returned for a missing definition.
            error = "";
            interval = 0.0;
            maxTime = 0.0;
            isTrigger = false;
            registerName = "";
            channelSetting = "";
            loggingSetting = "";
            scopeData = "";
            XmlUtils xUtil = new XmlUtils();
            try
            {
                ScopeProgram program = xUtil.LoadXml(filename, PARAM_NAMESPACE, PARAM_SCHEMA, typeof(ScopeProgram)) as ScopeProgram;

                if (program == null)
                {
                    error = Notification.GetFormattedString("DriveSupportCantReadDataFile");
                    return false;
                }

                interval = program.driveScopeData.interval;
                maxTime = program.driveScopeData.maxTimeTag;
                isTrigger = program.driveScopeData.isTriggerMode;
                registerName = program.driveScopeData.registerName;
                channelSetting = program.driveScopeData.channelSetting;
                loggingSetting = program.driveScopeData.LoggingSetting;
                scopeData = program.driveScopeData.channelValues;

                // Uses the same definition choice as the parameter loaders: an exact file version
                // first, otherwise the highest fileVersion above 0.
                DriveDefinition diffMatch = null;
                foreach (DriveDefinition definition in definitionList)
                {
                    if (program.driveScopeData.DriveType == definition.driveID
                        && program.driveScopeData.DriveVersion == definition.firmwareVersion)
                    {
                        if (program.driveScopeData.DriveFileVersion == definition.fileVersion)
                        {
                            diffMatch = definition;
                            break;
                        }
                        else if (definition.fileVersion > 0 && diffMatch == null)
                        {
                            diffMatch = definition;
                        }
                        else if (diffMatch != null && definition.fileVersion > diffMatch.fileVersion)
                        {
                            diffMatch = definition;
                        }
                    }
                }

                if (diffMatch == null)
                {
                    error = Notification.GetFormattedString("DriveSupportNeedDDFUpdate");
                    return false;
                }

                Drive d = null;
                if (program.driveScopeData.DrivePowerUnits == "HP")
                {
                    d = new Drive(diffMatch, program.driveScopeData.DriveCode, this, PowerType.HP, program.driveScopeData.DriveSubCode);
                    d.IsDriveCtrlModeHandled = this.IsDriveCtrlModeHandled;
                }
                else
                {
                    d = new Drive(diffMatch, program.driveScopeData.DriveCode, this, PowerType.kW, program.driveScopeData.DriveSubCode);
                    d.IsDriveCtrlModeHandled = this.IsDriveCtrlModeHandled;
                }


                if (d == null)
                {
                    error = Notification.GetFormattedString("DriveSupportCantCreateDrive");
                    return false;
                }

                // The drive takes the caller's address, is marked non-network and not a dummy, and
                // is added without removing other drives at that address. ScopeDriveListChanged
                // fires instead of DriveListChanged.
                d.Address = address;
                d.DriveDataSource = DriveDataSource.NonNetwork;
                d.DummyDrive = false;
                Drives.Add(d);
                if (_ScopeDriveListChanged != null)
                {
                    _ScopeDriveListChanged();
                }
                return true;
            }
            catch (Exception e)
            {
                error = Notification.GetFormattedString("DriveSupportCantReadDataFile") + e.Message;
                return false;
            }
        }

        /// <summary>
        /// load scope setting from files
        /// </summary>
        /// <param name="filename">setting file name</param>
        /// <param name="error">error during load</param>
        /// <param name="registerName">displayed variable name</param>
        /// <param name="channelSetting">channel setting</param>
        /// <param name="loggingSetting">logged channel</param>
        /// <param name="driveCode">selected drive code</param>
        /// <returns></returns>
        public bool LoadScopeSettingFromFile(string filename, out string error, out string registerName, out string channelSetting, out string loggingSetting, out int driveCode)
        {
            error = "";
            registerName = "";
            channelSetting = "";
            loggingSetting = "";
            driveCode = 0;
            XmlUtils xUtil = new XmlUtils();
            try
            {
                // The badge check below runs even when the file has no company name, unlike the
                // other loaders.
                ScopeSetting program = xUtil.LoadXml(filename, PARAM_NAMESPACE, PARAM_SCHEMA, typeof(ScopeSetting)) as ScopeSetting;

                if (program == null)
                {
                    error = Notification.GetFormattedString("DriveSupportCantReadDataFile");
                    return false;
                }

                // firmware and hardware validation check
                if (!CheckFileBadgeInfo(program.driveScopeSetting.driveCompanyName))
                {
                    error = Notification.GetFormattedString("DriveSupportFileBadgeNotMatch");
                    return false;
                }

                registerName = program.driveScopeSetting.driveScopeChannels;
                channelSetting = program.driveScopeSetting.driveScopeChannelsSetting;
                loggingSetting = program.driveScopeSetting.driveLoggingSetting;
                // Only the channel, logging and drive code settings are returned; no drive is
                // created here.
                driveCode = program.driveScopeSetting.driveCode;

                return true;
            }
            catch (Exception e)
            {
                error = Notification.GetFormattedString("DriveSupportCantReadDataFile") + e.Message;
                return false;
            }
        }

        #endregion File Load/ Save

        #region Monitor Mode

        /// <summary>
        /// If the drives should be updated in Monitor/Scope mode.
        /// </summary>
        public bool StartMonitor
        {
            // Only a change of value acts. Turning off waits up to 3000 ms, spinning on IsAlive,
            // for the monitor thread to end. It then closes comms and clears each drive's
            // MonitorComms, and the thread reference is cleared even if the wait timed out.
            // Turning on starts a thread only when none is referenced.
            set
            {
                if (monitorIsRunning != value)
                {
                    monitorIsRunning = value;
                    if (!monitorIsRunning)
                    {
                        int tick = Environment.TickCount;
                        if (UpdateUserControlThread != null)
                        {
                            while (UpdateUserControlThread.IsAlive)
                            {
                                if (Environment.TickCount - tick > 3000)
                                {
                                    break;
                                }
                            }
                        }

                        comms.Close();

                        UpdateUserControlThread = null;
                        foreach (Drive d in Drives)
                        {
                            if (d != null)
                            {
                                d.MonitorComms = null;
                            }
                        }
                    }
                    else
                    {
                        if (UpdateUserControlThread == null)
                        {
                            UpdateUserControlThread = new System.Threading.Thread(monitorUpdate);
                            UpdateUserControlThread.Start();
                        }
                    }
                }
            }
        }

        private void monitorUpdate()
        {
            // Runs until StartMonitor is set to false or this thread is no longer the referenced
            // monitor thread, so a thread that outlived the wait in StartMonitor ends at its next
            // pass instead of running beside the new one. User control requests take priority
            // over reading monitor variables.
            while (monitorIsRunning && UpdateUserControlThread == System.Threading.Thread.CurrentThread)
            {
                // lastTime1 keeps the previous pass's start tick and lastTime0 this pass's, so
                // their difference is the length of the last pass in milliseconds.
                lastTime1 = lastTime0;
                lastTime0 = Environment.TickCount;

                // A finished user control request releases the hold on all drives. Only the first
                // finished drive is handled per pass.
                foreach (Drive d in Drives)
                {
                    if (d.MonitorUserControlFinished)
                    {
                        d.MonitorUserControlFinished = false;
                        foreach (Drive dd in Drives)
                        {
                            dd.MonitorUserControlOngoing = false;
                        }
                        break;
                    }
                }

                // try to update user control first
                bool hasUserControlRequest = false;
                // Any drive with a request puts every drive into user-control mode for this pass.
                foreach (Drive d in Drives)
                {
                    if (d.MonitorHasUserControlRequest)
                    {
                        hasUserControlRequest = true;
                        foreach (Drive dd in Drives)
                        {
                            dd.MonitorUserControlOngoing = true;
                        }
                        break;
                    }
                }

                // handle user controls first, drive variables will be read after user controls are updated
                if (hasUserControlRequest)
                {
                    // The loop leaves monitorUserControlPending true if any drive is still in the
                    // middle of a variable update, and false otherwise, so the write waits for the
                    // read to finish. Only the first requesting drive is served per pass.
                    foreach (Drive d in Drives)
                    {
                        if (d.MonitorVariableUpdateOngoing)
                        {
                            monitorUserControlPending = true;
                            break;
                        }
                        else
                        {
                            monitorUserControlPending = false;
                        }
                    }

                    if (!monitorUserControlPending)
                    {
                        foreach (Drive d in Drives)
                        {
                            if (d.MonitorHasUserControlRequest)
                            {
                                d.UpdateMonitorUserSetting();
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Variable reads go round-robin. When no enabled drive is left unfinished, all
                    // finished flags are reset to start a new round, and then the first enabled
                    // unfinished drive is read. Example with enabled drives A and B: pass 1 reads
                    // A, pass 2 reads B, and once both report finished the flags are reset and A
                    // is read again.
                    bool hasFalseFlag = true;
                    foreach (Drive d in Drives)
                    {
                        if (d.IsMonitorEnable && (!d.MonitorVariableUpdateFinished))
                        {
                            hasFalseFlag = false;
                            break;
                        }
                    }

                    if (hasFalseFlag)
                    {
                        foreach (Drive d in Drives)
                        {
                            d.MonitorVariableUpdateFinished = false;
                        }
                    }

                    foreach (Drive d in Drives)
                    {
                        if (d.IsMonitorEnable && (!d.MonitorVariableUpdateFinished))
                        {
                            // Ongoing is set before the read, so a user control request arriving
                            // meanwhile waits for it to finish.
                            d.MonitorVariableUpdateOngoing = true;
                            d.UpdateMonitorVariable();
                            break;
                        }
                    }
                }
            }
        }

        #endregion Monitor Mode
        #endregion Scope Mode
    }
}
