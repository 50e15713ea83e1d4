/*
 * Scope and monitoring support for a drive: it builds scope data and settings objects for saving,
 * runs trigger and capture commands over the drive comms link, and polls monitor values. Every
 * scope command goes through ScopeDataTransfer or a related read, and decodes the returned buffer:
 * index 0 holds status bits, 1 and 2 hold poles and base speed. Later commands depend on earlier
 * ones: PollDriveForData needs SetScopeComms first, and channel reads assume a trigger has
 * captured data. Trigger-state methods keep the shared DriveHasTriggerData and
 * DriveHasTriggerSetting flags current. Monitoring runs one polling pass per UpdateMonitorVariable
 * call, counting errors through CheckCommsStatus until the link is marked down.
 */
using System;
using System.Windows.Forms;


namespace DriveSupport {
    public partial class Drive {

        #region Scope variables

        /// <summary>
        /// Builds a saved-capture object from the drive's identity and version fields plus the
        /// caller's capture data, which is passed in as already-formatted strings. The method only
        /// fills and returns the object; writing it out is up to the caller.
        /// </summary>
        public ScopeProgram SaveScopeDataToXml(double interval, double maxTime, bool isTrigger,
                                string registerName, string channelSetting, string loggingControl, string data) {
            ScopeProgram fileData = new ScopeProgram();
            fileData.driveScopeData = new DriveScopeStore();
            fileData.driveScopeData.DriveType = definition.driveID;
            fileData.driveScopeData.DriveCode = driveCode;
            fileData.driveScopeData.DriveAddress = Address;
            fileData.driveScopeData.DriveVersion = definition.firmwareVersion;
            fileData.driveScopeData.DriveName = this.DriveName;
            fileData.driveScopeData.DrivePowerUnits = this.DrivePowerUnits.ToString();
            fileData.driveScopeData.DriveFileVersion = (decimal)definition.fileVersion;
            // The company name comes from the notification string table, so saved files follow
            // whatever that table holds.
            fileData.driveScopeData.DriveCompanyName = Notification.GetFormattedString("companyNameInSavedFiles");
            fileData.driveScopeData.interval = interval;
            fileData.driveScopeData.maxTimeTag = maxTime;
            fileData.driveScopeData.isTriggerMode = isTrigger;
            fileData.driveScopeData.registerName = registerName;
            fileData.driveScopeData.channelSetting = channelSetting;
            fileData.driveScopeData.LoggingSetting = loggingControl;
            fileData.driveScopeData.channelValues = data;
            return fileData;
        }

        /// <summary>
        /// Builds a settings-only object with no sample data. Unlike the capture object, its drive
        /// code comes from driveTypeCode, and it records no address or name.
        /// </summary>
        public ScopeSetting SaveScopeSettingsToXml(string registerNames, string channelSetting, string logSetting) {
            ScopeSetting fileData = new ScopeSetting();
            fileData.driveScopeSetting = new DriveScopeSettingStore();
            fileData.driveScopeSetting.driveCode = this.driveTypeCode;
            fileData.driveScopeSetting.driveVersion = definition.firmwareVersion;
            fileData.driveScopeSetting.drivePowerUnits = this.DrivePowerUnits.ToString();
            fileData.driveScopeSetting.driveFileVersion = (decimal)definition.fileVersion;
            fileData.driveScopeSetting.driveCompanyName = Notification.GetFormattedString("companyNameInSavedFiles");
            fileData.driveScopeSetting.driveScopeChannels = registerNames;
            fileData.driveScopeSetting.driveScopeChannelsSetting = channelSetting;
            fileData.driveScopeSetting.driveLoggingSetting = logSetting;
            return fileData;
        }

        /// <summary>
        /// Creates the dedicated comms object that PollDriveForData uses. Call this before polling,
        /// or scopeComms is not set yet.
        /// </summary>
        public void SetScopeComms() {
            this.scopeComms = this.driveSupport.GetNewCommsObject(this.DriveCommsProtocol);
        }

        public void StopScopeComms() {
            if (this.scopeComms != null)
                this.scopeComms.Close();
        }

        /// <summary>
        /// Requests one live sample set and returns four channel values, or null if the transfer
        /// fails or the protocol is none of P2, E3, E2 or P. The out values keep their defaults
        /// (-1, 0, 0) on failure.
        /// </summary>
        public int[] PollDriveForData(float preTrigger, int triggerLevel, 
                                        int triggerMode, int onEdge, 
                                        int[] channel, int[] channelLowRes,
                                        out int numMotorPoles, out int baseSpeed, out uint timeTag) {
            // Pumps the UI message queue so the form stays responsive between the blocking comms
            // calls.
            Application.DoEvents();
            int[] buffer;
            int[] channelData = new int[4];
            numMotorPoles = -1;
            baseSpeed = 0;
            timeTag = 0;
            // Each positive low-res entry overwrites the matching entry of the caller's channel
            // array, which changes that array in place. channelLowRes must be no longer than
            // channel.
            for (int i = 0; i < channelLowRes.Length; i++) {
                if (channelLowRes[i] > 0)
                    channel[i] = channelLowRes[i];
            }



            // The command is 2 when the drive supports the new scope protocol and 1 otherwise.
            // Pre-trigger is converted to a sample count by triggerRange.
            DriveComms.commResult res = this.scopeComms.ScopeDataTransfer(Address, 0, (this.SupportNewScopeProtocol ? 2 : 1),
                                                     triggerMode, onEdge, (short)triggerLevel, 0, 1, this.triggerRange(preTrigger), 21,
                                                     channel, out buffer);
            if (res == DriveComms.commResult.SUCCESS) {
                // P2 and E3 return the four channels at fixed positions 3 to 6, and the time tag
                // is the low 16 bits of buffer[7].
                if (this.DriveCommsProtocol == "P2" || this.DriveCommsProtocol == "E3") {
                    channelData[0] = buffer[3];
                    channelData[1] = buffer[4];
                    channelData[2] = buffer[5];
                    channelData[3] = buffer[6];
                    numMotorPoles = buffer[1];
                    baseSpeed = buffer[2];                    
                    timeTag = (UInt16)buffer[7];
                    return channelData;
                } else if (this.DriveCommsProtocol == "E2") {
                    // On E2, the buffer position comes from the channel number. For example,
                    // channel 12 reads buffer[5], while any channel below 10 yields 0.
                    channelData[0] = ((channel[0] >= 10) ? buffer[channel[0] - 7] : 0);
                    channelData[1] = ((channel[1] >= 10) ? buffer[channel[1] - 7] : 0);
                    channelData[2] = ((channel[2] >= 10) ? buffer[channel[2] - 7] : 0);
                    channelData[3] = ((channel[3] >= 10) ? buffer[channel[3] - 7] : 0);
                    numMotorPoles = buffer[1];
                    baseSpeed = buffer[2];
                    timeTag = (UInt16)buffer[9];
                    return channelData;
                } else if (this.DriveCommsProtocol == "P") {
                    // On P, the offset is 17 and the cutoff is 20. For example, channel 23 reads
                    // buffer[6], while any channel below 20 yields 0.
                    channelData[0] = ((channel[0] >= 20) ? buffer[channel[0] - 17] : 0);
                    channelData[1] = ((channel[1] >= 20) ? buffer[channel[1] - 17] : 0);
                    channelData[2] = ((channel[2] >= 20) ? buffer[channel[2] - 17] : 0);
                    channelData[3] = ((channel[3] >= 20) ? buffer[channel[3] - 17] : 0);
                    numMotorPoles = buffer[1];
                    baseSpeed = buffer[2];
                    timeTag = (UInt16)buffer[9];
                    return channelData;
                }
            }
            return null;
        }

        /// <summary>
        /// Arms a trigger using command 1 on a fresh comms object. It returns only whether the
        /// transfer succeeded; the reply buffer is ignored.
        /// </summary>
        public bool SetDriveEvent(int sampleTime, float preTrigger, int triggerLevel, int triggerMode, int onEdge,
                                    int tripCode, int digitalInput, int[] channels) {
            Application.DoEvents();
            DriveComms comms = driveSupport.GetNewCommsObject(this.DriveCommsProtocol);
            int[] buffer;
            if (comms.ScopeDataTransfer(Address, 0, 1, triggerMode, onEdge, (short)triggerLevel, tripCode,
                                        digitalInput, sampleTime, this.triggerRange(preTrigger),
                                        channels, out buffer) == DriveComms.commResult.SUCCESS) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends command 0 with a sample time of 100 to reset the event. On success it clears both
        /// trigger flags and returns pole and speed data. On failure the flags are left unchanged,
        /// and polePairs stays -1.
        /// </summary>
        public bool ResetDriveEvent(int[] channel, out int polePairs, out int baseSpeed) {
            Application.DoEvents();
            DriveComms comms = driveSupport.GetNewCommsObject(this.DriveCommsProtocol);
            polePairs = -1;
            baseSpeed = 0;
            int[] buffer;
            if (comms.ScopeDataTransfer(Address, 0, 0, 0, 0, 0, 0, 0, 100, 0,
                                        channel, out buffer) == DriveComms.commResult.SUCCESS) {
                polePairs = buffer[1];
                baseSpeed = buffer[2];
                this.DriveHasTriggerData = false;
                this.DriveHasTriggerSetting = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Queries the trigger state on P2 and E3 drives only; any other protocol throws. triggered
        /// is 2 when none of bits 0x0E are set, 1 when bit 0x04 is set, and 0 otherwise. The busy
        /// test runs first, so a status of 0x01 yields 2. The return value only reports whether the
        /// comms succeeded.
        /// </summary>
        public bool TriggerHappened(float preTrigger, int triggerLevel, int sampleTime, int triggerMode, int onEdge,
                                    int tripCode, int digitalInput, int[] channel, out int polePairs, out int baseSpeed, out int triggered) {
            if (this.DriveCommsProtocol != "P2" && this.DriveCommsProtocol != "E3")
                throw new NotImplementedException("Only P2 drive support this command");
            Application.DoEvents();
            DriveComms comms = driveSupport.GetNewCommsObject(this.DriveCommsProtocol);
            polePairs = -1;
            baseSpeed = 0;
            triggered = 0;
            int[] buffer;
            if (comms.ScopeDataTransfer(Address, 0, 1, triggerMode, onEdge, (short)triggerLevel, tripCode,
                                        digitalInput, sampleTime, this.triggerRange(preTrigger),
                                        channel, out buffer) == DriveComms.commResult.SUCCESS) {
                polePairs = buffer[1];
                baseSpeed = buffer[2];
                int result = buffer[0];

                if ((result & 0x00E) == 0)
                    triggered = 2; // Busy
                else if ((result & 0x004) == 0x004)
                    triggered = 1; // Triggered
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when status bit 0x08 shows captured data is ready, and mirrors that into
        /// DriveHasTriggerData. DriveHasTriggerSetting is set when any of bits 0x02, 0x04 or 0x08
        /// is set. On comms failure both flags keep their values and the method returns false.
        /// </summary>
        public bool TriggerDataReady(float preTrigger, int triggerLevel, int sampleTime, int triggerMode, int onEdge,
                                    int tripCode, int digitalInput, int[] channel, out int polePairs, out int baseSpeed) {
            if (this.DriveCommsProtocol != "P2" && this.DriveCommsProtocol != "E3")
                throw new NotImplementedException("Only P2 drive support this command");
            Application.DoEvents();
            DriveComms comms = driveSupport.GetNewCommsObject(this.DriveCommsProtocol);
            polePairs = -1;
            baseSpeed = 0;
            int[] buffer;
            if (comms.ScopeDataTransfer(Address, 0, 1, triggerMode, onEdge, (short)triggerLevel, tripCode,
                                        digitalInput, sampleTime, this.triggerRange(preTrigger),
                                        channel, out buffer) == DriveComms.commResult.SUCCESS) {
                polePairs = buffer[1];
                baseSpeed = buffer[2];
                int result = buffer[0];

                bool ready = ((result & 0x08) == 0x08);
                if (ready)
                    this.DriveHasTriggerData = true;
                else
                    this.DriveHasTriggerData = false;
                
                this.DriveHasTriggerSetting = ((result & 0x00E) != 0);
                return ready;
            }
            return false;
        }

        /// <summary>
        /// preTriggerReady is true when status bit 0x20 is clear. The return value only reports
        /// whether the transfer succeeded, so callers must check preTriggerReady separately.
        /// </summary>
        public bool PreTriggerDataReady(float preTrigger, int triggerLevel, int sampleTime, int triggerMode, int onEdge,
                                    int tripCode, int digitalInput, int[] channel, out int polePairs, out int baseSpeed, out bool preTriggerReady) {
            if (this.DriveCommsProtocol != "P2" && this.DriveCommsProtocol != "E3")
                throw new NotImplementedException("Only P2 drive support this command");
            Application.DoEvents();
            DriveComms comms = driveSupport.GetNewCommsObject(this.DriveCommsProtocol);
            polePairs = -1;
            baseSpeed = 0;
            preTriggerReady = false;
            int[] buffer;
            if (comms.ScopeDataTransfer(Address, 0, 1, triggerMode, onEdge, (short)triggerLevel, tripCode,
                                        digitalInput, sampleTime, this.triggerRange(preTrigger),
                                        channel, out buffer) == DriveComms.commResult.SUCCESS) {
                polePairs = buffer[1];
                baseSpeed = buffer[2];
                int result = buffer[0];

                preTriggerReady = ((result & 0x20) == 0);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The caller supplies both the command and the raw pre-trigger count, which is passed
        /// as-is, not through triggerRange.
        /// </summary>
        public bool UpdateScopeSpeedSetting(int triggerCmd, int preTrigger, int triggerLevel, int sampleTime, int triggerMode, int onEdge, 
                                    int tripCode, int digitalInput, int[] channel, out int polePairs, out int baseSpeed) {
            if (this.DriveCommsProtocol != "P2" && this.DriveCommsProtocol != "E3")
                throw new NotImplementedException("Only P2 drive support this command");
            Application.DoEvents();
            DriveComms comms = driveSupport.GetNewCommsObject(this.DriveCommsProtocol);
            polePairs = -1;
            baseSpeed = 0;
            int[] buffer;
            if (comms.ScopeDataTransfer(Address, 0, triggerCmd, triggerMode, onEdge, (short)triggerLevel, tripCode,
                                        digitalInput, sampleTime, preTrigger,
                                        channel, out buffer) == DriveComms.commResult.SUCCESS) {
                polePairs = buffer[1];
                baseSpeed = buffer[2];
                int result = buffer[0];
                // Returns true either when data is ready (bit 0x08, which sets both flags) or when
                // bit 0x02 is set, which clears the data flag. In every other case, including
                // comms failure, control reaches the end, where both flags are cleared and false
                // is returned.
                if ((result & 0x08) == 0x08) {
                    this.DriveHasTriggerData = true;
                    this.DriveHasTriggerSetting = true;
                    return true;
                } else if ((result & 0x06) != 0) {// Alredy triggered
                    this.DriveHasTriggerSetting = true;
                }
                if ((result & 0x02) == 0x02) {
                    this.DriveHasTriggerData = false;
                    return true;                    
                }
            }
            this.DriveHasTriggerData = false;
            this.DriveHasTriggerSetting = false;
            return false;
        }

        /// <summary>
        /// Reads captured data for every enabled channel into driveScopeBuffers. It returns 1 when
        /// all reads succeed, 0 on a failed read, and 2 on cancel. enableChannels must have at
        /// least as many entries as there are buffers.
        /// </summary>
        public int RetrieveTriggerDataForAllChannels(bool[] enableChannels, IScopeProgressControl processControl) {
            bool success = true;
            int channelsToRead = 0;
            for (int i = 0; i < driveScopeBuffers.Count; i++) {
                if (enableChannels[i])
                    channelsToRead++;
            }
            // Each channel is read as 64 blocks, so the progress range is 64 steps per enabled
            // channel. For example, 3 enabled channels give a maximum of 192.
            processControl.Maximum = channelsToRead * 64;
            processControl.Minimum = 0;
            int channelCount = 0;
            for (int i = 0; i < driveScopeBuffers.Count; i++) {
                if (enableChannels[i]) {
                    // The buffer is cleared before the cancel check, so a cancelled read leaves
                    // this channel empty.
                    driveScopeBuffers[i].Clear();
                    if (this.CancelTriggerDataRead) {
                        this.IsRealtimeCommsOngoing = false;
                        return 2;
                    }
                    // Buffers are indexed from 0, but the drive numbers channels from 1.
                    // channelCount counts only enabled channels, so it sets the progress offset
                    // for this channel.
                    int ret = this.RetrieveTriggerDataForChannel(i + 1, processControl, channelCount);
                    success &= (ret == 1);
                    if (ret == 2) {
                        this.IsRealtimeCommsOngoing = false;
                        return 2;
                    } else if (ret == 0) {
                        // A failed channel stops the loop, so the channels after it are not read.
                        // The method then returns 0 with realtime comms marked off.
                        break;
                    }
                    channelCount++;
                }
            }
            if (success == false) {
                this.IsRealtimeCommsOngoing = false;
            } else {
                this.IsRealtimeCommsOngoing = true;
            }
            return success ? 1 : 0;
        }

        /// <summary>
        /// Reads 64 blocks for one channel and appends their values to that channel's buffer. It
        /// returns 1 when done, 0 after repeated failures and 2 on cancel.
        /// </summary>
        private int RetrieveTriggerDataForChannel(int channel, IScopeProgressControl processControl, int channelCount) {
            DriveComms comms = driveSupport.GetNewCommsObject(this.DriveCommsProtocol);
            int[] buffer;
            int errorCount = 0;
            for (int i = 0; i < 64; i++) {
                DriveComms.commResult res = comms.ReadTriggeredChannelData(Address, channel, i, out buffer);
                if (res != DriveComms.commResult.SUCCESS) {
                    errorCount++;
                    // Decrementing i makes the loop retry the same block. errorCount resets after
                    // each success, so four failures in a row on one block make the method return
                    // 0.
                    i--;
                    if (errorCount > 3)
                        return 0;
                } else {
                    errorCount = 0;
                    bool firstData = false;
                    foreach (int d in buffer) {
                        double dataItem = (double)d;
                        // The first word of block 0 is skipped; every other word of every block is
                        // added to the buffer.
                        if (firstData == false && i == 0) {
                            firstData = true;
                        } else
                            this.driveScopeBuffers[channel - 1].Add(dataItem);
                    }
                    // Progress counts blocks across all enabled channels. For example, the second
                    // enabled channel (channelCount 1) at block 0 reports 65.
                    processControl.Current = i + 1 + channelCount * 64;

                }
                if (this.CancelTriggerDataRead)
                    return 2;
            }
            return 1;
        }

        /// <summary>
        /// Reads the drive's stored trigger setting and derives the two trigger flags from it. If
        /// the drive lacks scope or trigger-control support, it returns a 17-element zero array,
        /// clears both flags and returns false.
        /// </summary>
        public bool RetrieveTriggerSetting(out int[] data) {
            if (this.SupportsScope == false || this.SupportsScopeTriggerControl == false) {
                data = new int[17];
                this.DriveHasTriggerData = false;
                this.DriveHasTriggerSetting = false;
                return false;
            }
            DriveComms comms = driveSupport.GetNewCommsObject(this.DriveCommsProtocol);
            DriveComms.commResult res = comms.ReadTriggeredSetting(Address, out data);
            // A comms failure returns false and leaves both flags unchanged.
            if (res != DriveComms.commResult.SUCCESS) {        
                return false;
            }
            if (data == null) {
                this.DriveHasTriggerData = false;
                this.DriveHasTriggerSetting = false;
            } else {
                // Both flags require at least one of data[11] to data[14] to be positive. On top
                // of that, data needs bit 0x08 of data[5], and setting needs any of bits 0x0E of
                // data[5].
                DriveHasTriggerData = (((data[5] & 0x08) == 0x08) && ((data[11] > 0) || (data[12] > 0 || data[13] > 0 || data[14] > 0))) ? true : false;
                DriveHasTriggerSetting = (((data[5] & 0x0E) != 0) && ((data[11] > 0) || (data[12] > 0 || data[13] > 0 || data[14] > 0))) ? true : false;
            }
            return true;            
        }

        /// <summary>
        /// Converts a pre-trigger fraction into a sample count out of NumbersTriggerDatas. For
        /// example, with 1000 samples, 0.25 gives 250, any value at or below 0 gives 0, and 1.0 or
        /// more gives all 1000. The result is truncated toward zero.
        /// </summary>
        private int triggerRange(float preTrigger) {
            
            if(preTrigger < 1.0 && preTrigger > 0.0)
                return (int)(this.scopeProperties.NumbersTriggerDatas * preTrigger);
            else if (preTrigger <= 0.0)
                return 0;
            else
                return this.scopeProperties.NumbersTriggerDatas;
        }

        #endregion Scope variables

        #region Drive Monitoring interface

        /// <summary>
        /// Wraps the private delegate so that handlers are added to or removed from
        /// monitorDataChanged directly.
        /// </summary>
        public event MonitorUpdatedHandler MonitorDataChanged {
            add { monitorDataChanged += value; }
            remove { monitorDataChanged -= value; }
        }

        public event MonitorEnableHandler MonitorEnableChanged {
            add { monitorEnableChanged += value; }
            remove { monitorEnableChanged -= value; }
        }
        
        /// <summary>
        /// The enable-changed event fires only on a real change. Whenever the value is set to true,
        /// the control mode is reset to -1.
        /// </summary>
        public bool IsMonitorEnable {
            get { return isMonitorEnable; }
            set {
                if (isMonitorEnable != value) {
                    isMonitorEnable = value;
                    if (isMonitorEnable == true && this.MonitorDriveControl != null) {
                        // Give a invalid control mode number, in order that the control mode will be update when access first time.
                        this.MonitorDriveControl.DriveControlMode = -1;
                    }
                    if (monitorEnableChanged != null)
                        monitorEnableChanged(isMonitorEnable);
                }
                if (isMonitorEnable == true && this.MonitorDriveControl != null) {
                    // Give a invalid control mode number, in order that the control mode will be update when access first time.
                    this.MonitorDriveControl.DriveControlMode = -1;
                }
            }
        }

        public bool MonitorVariableUpdateOngoing { get; set; }
        public bool MonitorVariableUpdateFinished { get; set; }

        public bool MonitorUserControlOngoing { get; set; }
        public bool MonitorUserControlFinished { get; set; }

        /// <summary>
        /// True when the control object has any pending command, mode or reference-speed change.
        /// Reading it requires MonitorDriveControl to be loaded.
        /// </summary>
        public bool MonitorHasUserControlRequest {
            get {
                return (this.MonitorDriveControl.NewDriveCtrlCmd || this.MonitorDriveControl.NewDriveCtrlMode || this.MonitorDriveControl.NewRefSpeedSetting);
            }
        }

        /// <summary>
        /// Maps onto the control's NewDriveMinSpeedRequest flag. UpdateMonitorVariable reads the
        /// flag and clears it to force an immediate minimum-speed read.
        /// </summary>
        public bool MonitorForceToUpdateVariable {
            get {
                return this.MonitorDriveControl.NewDriveMinSpeedRequest;
            }
            set {
                this.MonitorDriveControl.NewDriveMinSpeedRequest = value;
            }
        }

        public bool CommsDown { get; set; }

        public MonitorVariable[] MonitorVariables {
            get {
                return monitorVariables;
            }
        }
        
        public MonitorDriveControl MonitorDriveControl {
            get {
                return monitorDriveControl;
            }
        }

        /// <summary>
        /// Picks the monitor definition for the current language, falling back to English or a
        /// definition with no language. It then creates one variable per item, in item order, and
        /// subscribes this drive to each variable's and the control's change events.
        /// </summary>
        private void LoadMonitorDefinition() {
            monitorDefinition[] defs = this.definition.monitor;
            monitorDefinition cur = null, en = null;
            foreach (monitorDefinition def in defs) {
                // If several definitions match, the last one in the list wins, for both the
                // English fallback and the current language.
                if (def.language == "en" || def.language == null) {
                    en = def;
                }
                if (def.language == currentLang) {
                    cur = def;
                }
            }

            this.monitorSet = null;
            if (en != null)
                this.monitorSet = en;
            if (cur != null && cur != en)
                this.monitorSet = cur;

            // The variables array has the same length and order as monitorSet.Items.
            // ReLoadMonitorDefinition depends on that match.
            monitorVariables = new MonitorVariable[monitorSet.Items.Length];
            int count = 0;
            foreach (monitorValueType item in monitorSet.Items) {
                if (item is listMonitorType) {
                    monitorVariables[count] = new ListMonitorVariable(item as listMonitorType, this.driveCode);
                } else if (item is rangeMonitorType) {
                    monitorVariables[count] = new RangeMonitorVariable(item as rangeMonitorType, this.driveCode);
                } else {
                    // Only list and range items are accepted; any other item type throws.
                    throw new ParameterException("Unknown monitor variable type");
                }
                monitorVariables[count].MonitorVariableChanged += new MonitorValueUpdatedHandler(MonitorVariableDataChanged);
                count++;
            }

            monitorDriveControl = new MonitorDriveControl(monitorSet, this.driveCode);
            monitorDriveControl.MonitorDriveControlChanged += new MonitorDriveControlUpdatedHandler(MonitorDriveControlDataChanged);

        }

        /// <summary>
        /// Re-selects the definition by language, then updates the existing variables in place
        /// instead of recreating them. Item count, order and types must match the loaded array,
        /// because item N is cast to the type of variable N. Event subscriptions are kept.
        /// </summary>
        private void ReLoadMonitorDefinition() {
            monitorDefinition[] defs = this.definition.monitor;
            monitorDefinition cur = null, en = null;
            foreach (monitorDefinition def in defs) {
                if (def.language == "en" || def.language == null) {
                    en = def;
                }
                if (def.language == currentLang) {
                    cur = def;
                }
            }

            this.monitorSet = null;
            if (en != null)
                this.monitorSet = en;
            if (cur != null && cur != en)
                this.monitorSet = cur;

            int count = 0;
            foreach (monitorValueType item in monitorSet.Items) {
                if (item is listMonitorType) {
                    ((monitorVariables[count] as ListMonitorVariable)).UpdateDefinition(item as listMonitorType);
                } else if (item is rangeMonitorType) {
                    ((monitorVariables[count] as RangeMonitorVariable)).UpdateDefinition(item as rangeMonitorType);
                } else {
                    throw new ParameterException("Unknown monitor variable type");
                }
                count++;
            }
        }

        public DriveComms MonitorComms { get; set; }
        private bool SendSyncMsg { get; set; }
        
        /// <summary>
        /// Every assignment raises errorMsgChanged, even when the text is unchanged.
        /// </summary>
        private string ErrorMessage {
            get { return errorMessage; }
            set {
                this.errorMessage = value;
                if (errorMsgChanged != null)
                    errorMsgChanged(errorMessage);
            }
        }

        /// <summary>
        /// Runs one monitor polling pass, reading in a fixed order: minimum speed, status
        /// registers, display registers, per-variable parameters, then the digital input. Whenever
        /// a user control request starts (MonitorUserControlOngoing), the pass returns between
        /// steps so that request can use the link.
        /// </summary>
        public void UpdateMonitorVariable() {
            this.MonitorVariableUpdateFinished = false;
            if (this.MonitorComms == null) {
                this.MonitorComms = this.driveSupport.GetNewCommsObject(this.DriveCommsProtocol);
            }
            try {
                int id = this.Address;

                // A drive at an address other than 1 asks for a sync message when it has not heard
                // one.
                if (this.Address != 1 && this.MonitorComms.ListenForSyncMessage() == false) {
                    this.SendSyncMsg = true;
                } else {
                    this.SendSyncMsg = false;
                }
                ReadParameterValue minSpeed = new ReadParameterValue();
                // While comms are down, the only step is a probe read with the final flag set. The
                // rest of the pass runs only after the probe succeeds and clears the down state.
                if (this.CommsDown == true) {
                    DriveComms.commResult minResult = this.MonitorComms.ReadMinSpeedParam(DriveComms.targetDevice.DRIVE, id, out minSpeed, this.SendSyncMsg, true);
                    if (minResult != DriveComms.commResult.SUCCESS) {
                        return;
                    } else {
                        this.CommsErrorCounter = 0;
                        this.CommsDown = false;
                    }
                }
                if (this.MonitorUserControlOngoing == true)
                    return;
                // The minimum speed is read only every tenth pass. Forcing an update sets the
                // count to 10 so this pass reads it. For example, the counter goes 9, then 10,
                // then the read happens and the counter resets to 0.
                this.minSpeedReadCount++;
                if (this.MonitorForceToUpdateVariable == true) {
                    this.MonitorForceToUpdateVariable = false;
                    this.minSpeedReadCount = 10;
                }
                DriveComms.commResult readRes;
                bool readSuccess;
                if (this.minSpeedReadCount >= 10) {
                    this.minSpeedReadCount = 0;
                    readRes = this.MonitorComms.ReadMinSpeedParam(DriveComms.targetDevice.DRIVE, id, out minSpeed, this.SendSyncMsg, false);
                    readSuccess = (readRes == DriveComms.commResult.SUCCESS);
                    if (!readSuccess) {
                        this.CommsErrorCounter++;
                        if (!this.CheckCommsStatus())
                            return;
                        
                    } else {
                        this.CommsErrorCounter = 0;
                        // minSpeed is reused below as the holder for other single-parameter reads.
                        this.MonitorDriveControl.SpeedMinimumValue = minSpeed.Value;
                    }
                    if (this.MonitorUserControlOngoing == true)
                        return;
                }
        
                int[] statusRegs;
                readRes = this.MonitorComms.ReadDriveStatusAndControlRegisters(DriveComms.targetDevice.DRIVE, id, out statusRegs, this.SendSyncMsg);
                readSuccess = (readRes == DriveComms.commResult.SUCCESS);
                if (!readSuccess) {
                    this.CommsErrorCounter++;
                    if (!this.CheckCommsStatus())
                        return;
                } else {
                    foreach (MonitorVariable item in MonitorVariables) {
                        if (item.IsEnabled == true && item.ProtocolType == 0) {
                            // Status-register variables (protocol type 0) read register
                            // VariableIndex-1. The drive status variable also takes its trip code
                            // from the next register.
                            item.InternalValue = statusRegs[item.VariableIndex - 1];
                            if (item.IsDriveStatus) {
                                item.TripCode = statusRegs[item.VariableIndex];
                            }
                        }
                    }
                    this.CommsErrorCounter = 0;
                    this.MonitorDriveControl.DriveControlMode = statusRegs[4];
                    this.MonitorDriveControl.DriveCurrentStatus = statusRegs[0];
                    this.MonitorDriveControl.SpeedMaximumValue = statusRegs[6];
                    this.MonitorDriveControl.ActualDigitalInput = statusRegs[2];
                    this.MonitorDriveControl.SupportKeypadSpeed = statusRegs[10] == 1 ? true : false;
                    // When DriveTypeCode has all bits of 0xF00F set, the preset speed needs its
                    // own read. Otherwise it comes from status register 7.
                    if ((this.DriveTypeCode & 0xF00F) == 0xF00F) {
                        int speed = 0;
                        readRes = this.MonitorComms.ReadDrivePresetSpeed(DriveComms.targetDevice.DRIVE, id, out speed, this.SendSyncMsg);
                        if (readRes == DriveComms.commResult.SUCCESS) {
                            this.CommsErrorCounter = 0;
                            this.MonitorDriveControl.InternalPresetSpeedValue = speed;
                        } else {
                            this.CommsErrorCounter++;
                            if (!this.CheckCommsStatus())
                                return;
                            
                        }
                    } else {
                        this.MonitorDriveControl.InternalPresetSpeedValue = statusRegs[7];
                    }
                }
                if (this.MonitorUserControlOngoing == true)
                    return;

                int[] requestRegs;
                readRes = this.MonitorComms.DriveDisplayRequest(DriveComms.targetDevice.DRIVE, id, out requestRegs, this.SendSyncMsg);
                readSuccess = (readRes == DriveComms.commResult.SUCCESS);
                if (!readSuccess) {
                    this.CommsErrorCounter++;
                    if (!this.CheckCommsStatus())
                        return;
                } else {
                    this.CommsErrorCounter = 0;
                    foreach (MonitorVariable item in MonitorVariables) {
                        if (item.IsEnabled == true && item.ProtocolType == 1) {
                            // Display variables (protocol type 1) read register VariableIndex-15,
                            // so index 16 reads register 1. Index 20 is register 5, scaled by
                            // register 12 as a 16-bit fraction when that is nonzero. For example,
                            // 1000 with 32768 gives (1000*32768)>>16 = 500.
                            if (item.VariableIndex == 20) {
                                if (requestRegs[12] == 0) {
                                    item.InternalValue = requestRegs[5];
                                } else {
                                    item.InternalValue = (requestRegs[5] * requestRegs[12]) >> 16;
                                }
                            } else {
                                item.InternalValue = requestRegs[item.VariableIndex - 15];
                            }
                        }
                        // Power unit and speed scaling are applied to every flagged variable,
                        // whether or not it is enabled.
                        if (item.IsPowerUnitChangable) {
                            item.DrivePowerUnit = requestRegs[13];
                        }
                        if (item.IsSpeedRelated) {
                            item.DrivePolarPairs = requestRegs[9];
                            item.SpeedScaledValue = requestRegs[10];
                        }
                    }
                    this.MonitorDriveControl.DrivePolarPairs = requestRegs[9];
                    this.MonitorDriveControl.SpeedScaledValue = requestRegs[10];
                }
                if (this.MonitorUserControlOngoing == true)
                    return;
                foreach (MonitorVariable item in MonitorVariables) {
                    if (item.IsEnabled == true && item.ProtocolType == 2) {
                        // Parameter variables (protocol type 2) each cost one read of their own
                        // group and parameter, so enabling many of them lengthens the pass.
                        readRes = this.MonitorComms.ReadSingleParam(DriveComms.targetDevice.DRIVE, id, item.GroupNum, item.ParamNum, 0, out minSpeed, this.SendSyncMsg);
                        readSuccess = (readRes == DriveComms.commResult.SUCCESS);
                        if (!readSuccess) {
                            this.CommsErrorCounter++;
                            if (!this.CheckCommsStatus())
                                return;
                        } else {
                            this.CommsErrorCounter = 0;
                            if (item.VariableIndex == 41) {
                                // Index 41 values are converted as signed 16-bit numbers scaled by
                                // 1000/4096. For example, 4096 becomes 1000, and 0xF000 (-4096)
                                // becomes -1000.
                                item.InternalMax = (((Int16)minSpeed.Max) * 1000) >> 12;
                                item.InternalMin = (((Int16)minSpeed.Min) * 1000) >> 12;
                                item.BoundaryAndDecimal = minSpeed.Boundary;
                                item.Symbol = minSpeed.DisplaySymbol;
                                item.InternalValue = (((Int16)minSpeed.Value) * 1000) >> 12;
                            } else {
                                item.InternalMax = minSpeed.Max;
                                item.InternalMin = minSpeed.Min;
                                item.BoundaryAndDecimal = minSpeed.Boundary;
                                item.Symbol = minSpeed.DisplaySymbol;
                                item.InternalValue = minSpeed.Value;
                            }
                        }
                    }
                }
                if (this.MonitorUserControlOngoing == true)
                    return;

                minSpeed = new ReadParameterValue();
                // The digital input parameter is read only when the parsed drive type code is from
                // 0x1000 up to, but not including, 0xF00F. A successful read also marks realtime
                // comms as ongoing.
                if (global::DriveSupport.DriveSupport.ParseHexValue(this.Definition.driveTypeCode) >= 0x1000 &&
                    global::DriveSupport.DriveSupport.ParseHexValue(this.Definition.driveTypeCode) < 0xF00F) {
                    readRes = this.MonitorComms.ReadSingleParam(DriveComms.targetDevice.DRIVE, id, 1,
                        this.DigitalInputParamIndex, 0, out minSpeed, this.SendSyncMsg);

                    readSuccess = (readRes == DriveComms.commResult.SUCCESS);
                    if (!readSuccess) {
                        this.CommsErrorCounter++;
                        if (!this.CheckCommsStatus())
                            return;
                    } else {
                        this.IsRealtimeCommsOngoing = true;
                        this.CommsErrorCounter = 0;
                        this.MonitorDriveControl.DigitalInputParam = minSpeed.Value;
                    }
                }
                

            } catch {
            } finally {
                this.MonitorVariableUpdateFinished = true;
                this.MonitorVariableUpdateOngoing = false;
            }
        }

        /// <summary>
        /// Called after the caller has already counted a failure. It returns false once the error
        /// count passes 2, meaning the pass should stop.
        /// </summary>
        private bool CheckCommsStatus() {
            int maxErrorCounter = 2; // this is errors number permitted.
            bool checkSyncMsgWhenCommsError = !MonitorComms.ListenForSyncMessage();
            // At address 1, a missing sync message counts as a second error. For example, one
            // failure takes the counter from 0 to 2, and the next failure takes it past 2 to 4.
            if (this.Address == 1) {
                // if the master fail to communicate with drive, we try to sync the msg.
                if (checkSyncMsgWhenCommsError) {
                    // if listen sync msg fail, that means master can't communicate with the drive.
                    this.CommsErrorCounter++;
                }
            }
            if (this.CommsErrorCounter > maxErrorCounter) {
                // Marking comms down clears all pending user control requests and resets the
                // counter. The next pass then only probes the link.
                this.CommsDown = true;
                this.IsRealtimeCommsOngoing = false;
                this.MonitorDriveControl.NewDriveCtrlMode = false;
                this.MonitorDriveControl.NewDriveCtrlCmd = false;
                this.MonitorDriveControl.NewRefSpeedSetting = false;
                this.CommsErrorCounter = 0;
                return false;
            }
            // Otherwise, a drive at an address other than 1 sends a sync message on its next reads
            // only if it did not hear one just now.
            this.SendSyncMsg = (this.Address == 1) ? false : checkSyncMsgWhenCommsError;
            return true;
        }

        #endregion //Drive Monitoring interface
    }
}
