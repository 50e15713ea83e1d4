using System;
using System.Collections.Generic;
using System.Text;
using static DriveSupport.DriveComms;


namespace DriveSupport
{
    /// <summary>
    /// A Drive object represents an electronic motor drive, ie an AC inverter or stepper drive.
    /// To control a drive, use an associated DriveSupport object.
    /// Interactions with the drive are controlled via the DriveSupport layer.
    /// </summary>
    public partial class Drive
    {
        #region properties

        /// <summary>
        /// True if the send parameter thread has been triggered.
        /// </summary>
        public bool SendParamFlag
        {
            get { return this.sendParamFlag; }
            set { this.sendParamFlag = value; }
        }

        /// <summary>
        /// True if the update OPC variables group (group 0) thread is still ongoing.
        /// </summary>
        public bool IsUpdateGroup0Ongoing
        {
            get { return this.isUpdateGroup0Ongoing; }
            set { this.isUpdateGroup0Ongoing = value; }
        }

        /// <summary>
        /// True if the update drive monitor group thread is ongoing.
        /// </summary>
        public bool IsUpdateCurrentGroupOngoing
        {
            get { return this.isUpdateCurrentGroupOngoing; }
            set { this.isUpdateCurrentGroupOngoing = value; }
        }

        /// <summary>
        /// Sanity flag to avoid looping the thread because of some failure in the command to
        /// cause the flag (IsUpdateGroupoOngiong) to drop to false.
        /// </summary>
        public bool IsUpdateGroup0Finished
        {
            get { return this.isUpdateGroup0Finished; }
            set { this.isUpdateGroup0Finished = value; }
        }

        /// <summary>
        /// Sanity flag to avoid looping the thread because of some failure to cause
        /// the flag (IsUpdateCurrentOngoing) to drop to false.
        /// </summary>
        public bool IsUpdateCurrentGroupFinished
        {
            get { return this.isUpdateCurrentGroupFinished; }
            set { this.isUpdateCurrentGroupFinished = value; }
        }

        /// <summary>
        /// True if the drive thread is currently attempting to get data from the drive.
        /// </summary>
        public bool CommsThreadOngoing
        {
            get { return this.commsThreadOngoing; }
            set { this.commsThreadOngoing = value; }
        }

        /// <summary>
        /// True if the drive is online.
        /// This property is updated by the drive run thread.
        /// </summary>
        public bool IsOnline
        {
            get { return this.isOnline; }
            set
            {
                if (value != this.isOnline)
                {
                    this.isOnline = value;
                    // The event fires only on a real change, and after the field is updated.
                    // Handlers therefore see the new value.
                    if (onlineStateChanged != null) onlineStateChanged(this, this.isOnline); //and notify that it changed
                }
            }
        }

        /// <summary>
        /// Set to true to read groups 1 to 9. Typically this is true whenever the drive run
        /// thread is active.
        /// </summary>
        public bool ReadGroup1To9
        {
            get { return this.readGroup1To9; }
            set { this.readGroup1To9 = value; }
        }

        /// <summary>
        /// Set to true to read group 0.
        /// </summary>
        public bool ReadGroup0
        {
            get { return this.readGroup0; }
            set { this.readGroup0 = value; }
        }

        /// <summary>
        /// Drive data (and offline data) is ultimately sourced from drive directy, or from
        /// optistick, or from a file.
        /// This flag reflects the current drive source.
        /// </summary>
        public DriveDataSource DriveDataSource
        {
            get { return this.driveDataSource; }
            set { this.driveDataSource = value; }
        }

        // this would be better with events or delegates; it isn't. Hence it is public.
        /// <summary>
        /// Set this flag to 'true' to signal the drive thread to read a group of 
        /// parameters from the drive.
        /// </summary>
        public bool IsRealtimeCommsOngoing
        {
            get { return this.isRealtimeCommsOngoing; }
            set
            {
                if (this.isRealtimeCommsOngoing != value)
                {
                    this.isRealtimeCommsOngoing = value;
                    // The notification fires only when the value changes.
                    if (driveCommsLossChanged != null) this.driveCommsLossChanged(this.isRealtimeCommsOngoing);
                }
            }
        }
         
        /// <summary>
        /// True if an online parameter change request is pending.
        /// </summary>
        public bool UpdateValueToDrive
        {
            get { return this.updateValueToDrive; }
            set { this.updateValueToDrive = value; }
        }

        /// <summary>
        ///  The value associated with the pending (or remaining) online parameter change request.
        /// </summary>
        public int CurrentParamValue
        {
            get { return this.currentParamValue; }
            set { this.currentParamValue = value; }
        }

        /// <summary>
        ///  The parameter (class reference) associated with the pending online parameter change request.
        /// </summary>
        public Parameter CurrentParam
        {
            get { return this.currentParam; }
            set { this.currentParam = value; }
        }

        /// <summary>
        /// The index of a subindexed parameter (eg an encoder parameter group is typically 
        /// subindexed 1 to 2 - because there are 2 encoders). This should be redundant, since
        /// the CurrentParam class will hold internally the subindex - but it doesn't work like that,
        /// because by the time we get to the drive run thread we don't know what CurrentParam is.
        /// </summary>
        public int CurrentParamSubIndex
        {
            get { return this.currentParamSubIndex; }
            set { this.currentParamSubIndex = value; }
        }

        /// <summary>
        /// The index of the group to be read/updated.
        /// </summary>
        public int CurrentGroupIndex
        {
            get { return this.currentGroupIndex; }
            set { this.currentGroupIndex = value; }
        }

        /// <summary>
        /// Group to be updated.
        /// </summary>
        public int CurrentUpdateGroupIndex
        {
            get { return this.currentUpdateGroupIndex; }
            set { this.currentUpdateGroupIndex = value; }
        }

        /// <summary>
        /// True if the drive status has been checked (only check once, since it takes a lot
        /// of time).
        /// </summary>
        public bool IsDriveStatusChecked
        {
            get { return this.isDriveStatusChecked; }
            set { this.isDriveStatusChecked = value; }
        }

        /// <summary>
        /// True if the drive is powered by external 24V.
        /// </summary>
        public bool IsDriveInExt24V
        {
            get { return this.isDriveInExt24V; }
            set 
            {
                if (this.isDriveInExt24V != value)
                {
                    this.isDriveInExt24V = value;
                    if (ex24VModeChanged != null) this.ex24VModeChanged(this); //notify that the ext 24 volt nature of the drive changed
                }
            }
        }

        /// <summary>
        /// True if the drive data came from a file.
        /// </summary>
        public bool IsDefaultOnlineData
        {
            get { return this.isDefaultOnlineData; }
            set { this.isDefaultOnlineData = value; }
        }

        /// <summary>
        /// True if the drive is (or at least believes) to have a comms connection.
        /// </summary>
        public bool IsConnected
        {
            get { return this.isConnected; }
            set 
            {
                if (value != this.isConnected)
                {
                    this.isConnected = value;
                    if (connectionStateChanged != null)this.connectionStateChanged(this, this.isConnected); //and notify that it changed
                } 
            }
        }
        
        /// <summary>
        /// Reflects the target devide (SYSTEM, or OPTISTICK) from which data is being read. 
        /// Used in the drive run thread.
        /// </summary>
        public int TerminalStatus
        {
            get { return this.terminalStatus; }
            set 
            { 
                if (value != this.terminalStatus)
                {
                    this.terminalStatus = value;
                }
            }
        }

        /// <summary>
        /// try to ignore - will break the offline state to offline.
        /// </summary>
        public bool IsOffConnected
        {
            get { return this.isOffConnected; }
            set 
            {
                this.isOffConnected = value;
            }
        }

        /// <summary>
        /// Set to true to cancel a pending trigger data read (backup/restore parameter file operation).
        /// </summary>
        public bool CancelTriggerDataRead
        {
            get { return this.cancelTriggerDataRead; }
            set { this.cancelTriggerDataRead = value; }
        }

        /// <summary>
        /// Drive name. Set when the drive is named, but can be empty.
        /// OPC drives do have names, derived either from the OPC selection window, or from the
        /// OPC path/address (in older versions). This attribute ensures the name is not longer
        /// than 30 chars.
        /// </summary>
        public string DriveName
        {
            get 
            {
                // The getter cuts the name to 30 characters, but the setter stores the full
                // string. A null name throws here.
                if (this.driveName.Length > 30)
                {
                    return this.driveName.Substring(0, 30);
                }
                else
                {
                    return this.driveName;
                }
            }
            set
            {
                this.driveName = value;
                if (driveNameChanged != null)
                    driveNameChanged(this, value);  // notify of name change
            }
        }


        /// <summary>
        /// True if the drive definition supports a visible parameter set (ie some parameters
        /// are visisble on the drive display only).
        /// </summary>
        public bool SupportVisible
        {
            get
            {
                if (this.definition != null)
                {
                    // Only the first parameter set is checked for visibility support.
                    return this.definition.paramSet[0].supportsVisible;
                }
                else
                {
                    throw new Exception("no drive definition");
                }
            }
        }

        #endregion

        #region methods


        /// <summary>
        /// update a param value in a connected keypad drive.
        /// </summary>
        /// <param name="param"></param>
        /// <param name="subParam"></param>
        /// <param name="value"></param>
        public void UpdateParamValueInConnectMode(Parameter param, int subParam, int value)
        {
            // this param doesnt exist as an actual member ... and we have a class reference here,
            // needed, because EP and the drive run thread both need it.
            this.CurrentParam = param; 
            this.CurrentParamSubIndex = subParam;
            this.CurrentParamValue = value;
            // The flag is set last, so the other thread only sees the request after the parameter,
            // subindex and value are in place.
            this.UpdateValueToDrive = true;
        }

        public bool AllowPropagationOfChanges
        {
            get { return this.allowPropagationOfChanges; }
        }

        #region private methods
        /// <summary>
        /// load paramater set and descriptions
        /// </summary>
        private void LoadParameterSetDefintion()
        {
            parameterSet[] parameterSets = this.definition.paramSet;
            // search for required set(s)
            parameterSet pSet_currLang = null;
            parameterSet pSet_defaultLang = null;
            foreach (parameterSet p in parameterSets)
            {
                // A set with no language counts as the default, just like "en". If several sets
                // match, the last one wins.
                if (p.language == "en" || p.language == null)
                {
                    pSet_defaultLang = p;
                }
                if (p.language == this.currentLang)
                {
                    pSet_currLang = p;
                }
            }
            
            this.pSet = null;
            if (pSet_defaultLang != null)
            {
                this.pSet = pSet_defaultLang;
            }
            // The current-language set replaces the default set when both exist. If neither
            // exists, pSet stays null and the loop below throws.
            if (pSet_currLang != null && pSet_currLang != pSet_defaultLang)
            {
                this.pSet = pSet_currLang;                
            }

            // load parameter sets
            this.driveParams = new List<ParameterGroup>();
            ParameterGroup pg;

            foreach (groupType group in this.pSet.groups)
            {
                // create new group object from groupType
                pg = new ParameterGroup(group, this.driveCode, this, this.driveSubCode);
                // Group events are subscribed before allowPropagationOfChanges is set. Changes
                // made while the groups are built therefore come before propagation is allowed.
                pg.groupDataChanged += new GroupUpdatedHandler(Pg_groupDataChanged);
                pg.visibilityParamChanged += new VisibilityParamChangeHandler(Pg_groupValidityChanged);
                this.driveParams.Add(pg);
            }
            this.allowPropagationOfChanges = true;

            // The address parameter is searched for after the groups exist. It may not be found,
            // hence the null check below.
            FindAddressParam(); // better be there

            if (this.addressParam != null)
            {
                this.addressParam.ParameterDataChanged +=
                    new ParameterUpdatedHandler(AddressParamValueChanged);
            }

            descriptionSet pSetDesc_currLang = null;
            descriptionSet pSetDesc_defaultLang = null;
            // load descriptions
            foreach (descriptionSet s in this.definition.paramDescriptions)
            {
                if (s.language == "en")
                {
                    pSetDesc_defaultLang = s;
                }
                if (s.language == this.currentLang)
                {
                    pSetDesc_currLang = s;
                }
            }
            if (pSetDesc_defaultLang!= null)
            {
                // English descriptions are loaded first, then the current language's texts
                // overwrite them. Any text missing from that language stays in English.
                LoadLanguageDescriptions(pSetDesc_defaultLang);
            }
            if (pSetDesc_currLang!= null && pSetDesc_currLang != pSetDesc_defaultLang)
            {
                LoadLanguageDescriptions(pSetDesc_currLang);
            }
        }

        /// <summary>
        /// Unlike the load method, this keeps the existing parameter objects. It only points list
        /// and composite parameters at the new language's definitions, and range parameters are
        /// left untouched.
        /// </summary>
        private void ReLoadParameterSetDefintion()
        {
            parameterSet[] parameterSets = this.definition.paramSet;
            // search for required set(s)
            parameterSet pSet_currLang = null;
            parameterSet pSet_defaultLang = null;
            foreach (parameterSet p in parameterSets)
            {
                if (p.language == "en" || p.language == null)
                {
                    pSet_defaultLang = p;
                }
                if (p.language == this.currentLang)
                {
                    pSet_currLang = p;
                }
            }

            this.pSet = null;
            if (pSet_defaultLang != null)
            {
                this.pSet = pSet_defaultLang;
            }
            if (pSet_currLang != null && pSet_currLang != pSet_defaultLang)
            {
                this.pSet = pSet_currLang;
            }

            foreach (ParameterGroup pg in this.driveParams)
            {
                foreach (Parameter param in pg.Params)
                {
                    if (param is RangeParameter)
                    {
                        continue;
                    }
                    else if (param is ListParameter)
                    {
                        foreach (groupType group in this.pSet.groups)
                        {
                            bool found = false;
                            if (group.groupNumber == pg.GroupNumber)
                            {
                                foreach (parameterType item in group.Items)
                                {
                                    if (item is listType && item.paramNumber == param.ParamNum)
                                    {
                                        (param as ListParameter).ParamDefinition = item as listType;                                        
                                        found = true;
                                        break;
                                    }
                                }
                            }
                            if (found)
                            {
                                break;
                            }
                        }
                    }
                    else if (param is CompositeParameter)
                    {
                        foreach (groupType group in this.pSet.groups)
                        {
                            bool found = false;
                            if (group.groupNumber == pg.GroupNumber)
                            {
                                foreach (parameterType item in group.Items)
                                {
                                    if (item is compositeParameterType && item.paramNumber == param.ParamNum)
                                    {
                                        (param as CompositeParameter).ParamDefinition = item as compositeParameterType;
                                        int i = 0;
                                        foreach (compositeParameterComponentType j in (item as compositeParameterType).components)
                                        {
                                            if (j.Item is listType)
                                            {
                                                ((param as CompositeParameter).SubParams[i] as ListParameter).ParamDefinition = j.Item as listType;
                                            }
                                            i++;
                                        }
                                        found = true;
                                        break;
                                    }
                                }
                            }
                            if (found)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            descriptionSet pSetDesc_currLang = null;
            descriptionSet pSetDesc_defaultLang = null;
            // load descriptions
            foreach (descriptionSet s in this.definition.paramDescriptions)
            {
                if (s.language == "en")
                {
                    pSetDesc_defaultLang = s;
                }
                if (s.language == this.currentLang)
                {
                    pSetDesc_currLang = s;
                }
            }
            if (pSetDesc_defaultLang != null)
            {
                LoadLanguageDescriptions(pSetDesc_defaultLang);
            }
            if (pSetDesc_currLang != null && pSetDesc_currLang != pSetDesc_defaultLang)
            {
                LoadLanguageDescriptions(pSetDesc_currLang);
            }
        }

        public void FindAddressParam()
        {
            // maybe not such a good idea... I did this to avoid using a constant.
            // The address parameter is (hopefully) a ranged variable that is also
            // 'subindexed', ie used in address range checking.
            this.addressParam = null; // hmmm. paranoia
            // The first address parameter found wins. Composite sub-parameters are searched too,
            // and the outer loops stop once one is set.
            foreach (ParameterGroup pg in this.driveParams)
            {
                foreach (Parameter p in pg.Params)
                {
                    if (p is RangeParameter)
                    {
                        if ((p as RangeParameter).IsAddressParam)
                        {
                            this.addressParam = p;
                            break;
                        }
                    }
                    else if (p is CompositeParameter)
                    {
                        foreach (Parameter sp in (p as CompositeParameter).SubParams)
                        {
                            if (sp is RangeParameter)
                            {
                                if ((sp as RangeParameter).IsAddressParam)
                                {
                                    this.addressParam = sp;
                                    break;
                                }
                            }
                        }
                    }
                    if (this.addressParam != null)
                    {
                        break;
                    }
                }
            }
        }
       
        /// <summary>
        /// Loads the short and long parameter descriptions of a description set.
        /// </summary>
        /// <param name="descriptions"></param>
        protected void LoadLanguageDescriptions(descriptionSet descriptions)
        {
            //Get string values from ddf file
            Parameter[] ddfParams;
            string[] descs;
            string[] lDescs;
            int j;
            foreach (descriptionType desc in descriptions.description)
            {
                // get the group
                ddfParams = this.GetGroupParameters(desc.groupNum);

                foreach (Parameter param in ddfParams)
                {
                    // get the param
                    if (param.ParamNum == desc.paramNum)
                    {
                        // set its descriptions
                        param.LongDescription = desc.longDesc;
                        param.ShortDescription = desc.shortDesc;

                        // handle composite descriptions
                        if (param is CompositeParameter)
                        {
                            //Split descriptions if more than one
                            // this assumes that the parameters will be in the same order
                            // as composite strings ...
                            descs = null;
                            lDescs = null;
                            j=0;
                            // A null description makes Split throw. That leaves descs null, so the
                            // fallback branch is used.
                            try
                            {
                                // Composite texts hold one part per sub-parameter, split on '@'.
                                // Example: "Speed@Torque" is spread over 2 sub-parameters. If the
                                // number of parts differs from the number of sub-parameters, the
                                // whole text goes to the sub-parameter whose number matches.
                                descs = desc.shortDesc.Split('@');
                                lDescs = desc.longDesc.Split('@');
                            }
                            catch
                            {}//don't really care about this if we choked it's probably bad data
                            foreach (Parameter sub in (param as CompositeParameter).SubParams)
                            {
                                if (descs == null|| lDescs == null)
                                {
                                    if (sub.ParamNum == desc.paramNum)
                                    {
                                        sub.LongDescription = desc.longDesc;
                                        sub.ShortDescription =  desc.shortDesc;
                                        break;
                                    }
                                }
                                else if (descs.Length != (param as CompositeParameter).SubParams.Length
                                      || lDescs.Length != (param as CompositeParameter).SubParams.Length)
                                {
                                    // probably not enough descriptions
                                    if (sub.ParamNum == desc.paramNum)
                                    {
                                        sub.LongDescription = desc.longDesc;
                                        sub.ShortDescription =  desc.shortDesc;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (sub.ParamNum == desc.paramNum)
                                    {
                                        sub.LongDescription = lDescs[j];
                                        sub.ShortDescription = descs[j];
                                    }
                                    j++;
                                }
                            }//end loop through subparams
                        }//end if its composite
                        // A parameter number appears only once per group, so the search stops at
                        // the first match.
                        break; // since the param was found
                        // note that descriptions occur only once for composite
                        // params.
                    }//end if paramNum
                } //foreach param
            }//foreach desc
        }//end method

        #endregion

        #region event propagators

        /// <summary>
        /// does the event propagation for group data changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Pg_groupDataChanged(object sender, EventArgs e)
        {
            if (parameterSetDataChanged != null)
                parameterSetDataChanged(this, null);
        }

        /// <summary>
        /// does the event propagation for the group visibility data changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Pg_groupValidityChanged(object sender, EventArgs e)
        {
            // Keypad visibility rule for drive type 0x1200. A change to bulk index 17 (value above
            // 0) or index 90 (value above 2) shows group 1 parameters past bulk index 16.
            // Otherwise those parameters are hidden.
            if (this.DriveTypeCode == 0x1200)
            {
                // SP500 keypad visibility. From the SP500 manual:
                //  Visible as Visible as
                //      56951                       -56951
                //      Drive type
                //      Inverter version
                //      Inverter size
                //      Control terminal software
                //      Unit nameplate rating
                //      RS232 “TERMINAL” status
                //      RS422 “SERIAL” STATUS 97725 bit 3
                //      RS485 “GSL” STATUS 97727 bit 7
                //      RS485 “CAN” STATUS 97726 bit 7 
                //      Drive status register
                //      Phase Firing Module AI-PH34P
                //      Phase Firing Module O/P
                //      PTC THERMISTOR                57156

                //56951 corresponds to bitfield location 271
                //57c corresponds to bitfield location 291
                bool gotOne = false;
                bool invert = true;
                // the big issue about backup and restore is to work out whether
                // or not to send changed visibility information at the end of the
                // backup or restore procedure, since all the visible updates
                // are batched using a StateChanged event handler and will not
                // transmit unless you click on a param in the drive to change
                // value or something ...
                if (sender is ListParameter)
                {
                    if ((sender as ListParameter).BulkTransferIndex == 17)
                    {
                        gotOne = true;
                        if ((sender as ListParameter).InternalValue > 0)
                        {
                            invert = false;
                        }
                    }
                    else if ((sender as ListParameter).BulkTransferIndex == 90)
                    {
                        gotOne = true;
                        if ((sender as ListParameter).InternalValue > 2)
                        {
                            invert = false;
                        }
                    }
                }

                if (gotOne)
                {
                    foreach (ParameterGroup pg in this.driveParams)
                    {
                        if (pg.GroupNumber == 1)
                        {
                            foreach (Parameter param in pg.Params)
                            {
                                if (param.BulkTransferIndex > 16)
                                {
                                    // invert starts as true, meaning hidden, and is only cleared
                                    // by the value checks above.
                                    param.SetAsHidden = invert;
                                }
                            }
                            break; // exit once group1 is found and processed
                        }
                    }
                }
            }

            //propagate the event
            if (groupVisibilityChanged != null) 
                groupVisibilityChanged(this, null);
        }

        #endregion
        
        /// <summary>
        /// Get all the checked group names as a string list
        /// Includes the names of all groups which are not blank
        /// Excludes the name of any group which is blank
        /// Includes all groups where visisbleToUser evaluates to true
        /// or groups where visibleToUser is empty
        /// </summary>
        /// <returns></returns>
        public List<String> GetGroups()
        {
            List<String> groups = new List<String>();
            foreach (groupType t in this.pSet.groups)
            {
                // overload, just uses the first param for visibility check
                if (this.driveParams[0].Params[0].ProcessConditionAntlr(t.visibleToUser))
                {
                    if (t.groupName != "")
                    {
                        groups.Add(t.groupName);
                    }
                    else
                    {
                        groups.Add(t.groupNumber.ToString());
                    }
                }
            }
            return groups;
        }

        /// <summary>
        /// Get all the group names as a string list.
        /// Groups with a blank name are listed by their group number.
        /// </summary>
        /// <returns></returns>
        public List<String> GetAllGroups()
        {
            List<String> groups = new List<String>();
            foreach (groupType t in this.pSet.groups)
            {
                    if (t.groupName != "")
                    {
                        groups.Add(t.groupName);
                    }
                    else
                    {
                        groups.Add(t.groupNumber.ToString());
                    }
                
            }
            return groups;
        }

        public bool CheckVisibleSetEnable()
        {
            bool ret = true;
            try
            {
                // If the condition fails to evaluate, this defaults to true.
                ret = this.driveParams[0].Params[0].ProcessConditionAntlr(this.pSet.visibleSetEnable);
            }
            catch
            {
                //probably not have visible support in ddf
            }
            return ret;
        }                    

        /// <summary>
        /// Gets the number of groups currently loaded for this drive
        /// </summary>
        public int GroupCount
        {
            get { return this.driveParams.Count; }
        }

        /// <summary>
        /// Get the array of Parameters owned by the group at this array index in the list
        /// of groups for this drive
        /// </summary>
        /// <param name="groupIndex">Index of the group</param>
        /// <returns>Array of Parameter objects</returns>
        public Parameter[] GetGroupParametersByIndex(int groupIndex)
        {
            // Negative indexes are not checked here.
            if (groupIndex >= this.driveParams.Count)
            {
                throw new Exception("groupIndex is too large");
            }
            ParameterGroup[] pga = this.driveParams.ToArray();
            // The lookup goes through the group name, so two groups with the same name give back
            // the first group's parameters.
            return this.GetGroupParameters(pga[groupIndex].GroupName);
        }

        /// <summary>
        /// return true if the specified drive parameter group can be represented with a column
        /// indicating the drive lower and upper range limits. Normally all groups can be represented
        /// this way. However there are cases (eg the PID tuning group) where no such column is
        /// available, and the window layout should take account of this fact.
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public bool GroupSupportsRangeColumn(String groupName)
        {
            foreach (ParameterGroup pg in this.driveParams)
            {
                if (pg.GroupName == groupName)
                {
                    return pg.ShowRangeColumn;
                }
            }
            return true;
        }


        /// <summary>
        /// return true if the drive serial number is not zero.
        /// </summary>
        /// <returns></returns>
        public bool CheckValidSerialNumber()
        {
            // we dont have the definitions so do this shitty, shitty, shitty thing

            // normal sinusoidal drives
            try
            {
                if (this.DriveCommsProtocol == "P2")
                {
                    // The fixed positions 27, 29 and 18 are taken from group index 0 for each
                    // protocol. Any error, such as a position out of range, returns false.
                    if (this.GetGroupParametersByIndex(0)[27].InternalValue != 0)
                    {
                        return true;
                    }
                }
                else if (this.DriveCommsProtocol == "P")
                {
                    if (this.GetGroupParametersByIndex(0)[29].InternalValue != 0)
                    {
                        return true;
                    }
                }
                else if (this.DriveCommsProtocol == "E2")
                {
                    if (this.GetGroupParametersByIndex(0)[18].InternalValue != 0)
                    {
                        return true;
                    }
                }
                else
                {
                    // serialNoIndex is 1-based, hence the - 1.
                    if (this.GetGroupParametersByIndex(0)[this.Definition.serialNoIndex - 1].InternalValue != 0)
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }


        /// <summary>
        /// return true if the specified drive parameter group can be represented with a column
        /// indicating the user visibility. Normally all groups can be represented
        /// this way. However there are cases (eg the monitor group) where no such column is
        /// available, and the window layout should take account of this fact.
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public bool GroupSupportsVisibleColumn(String groupName)
        {
            foreach (ParameterGroup pg in this.driveParams)
            {
                if (pg.GroupName == groupName)
                {
                    return pg.ShowVisibleColumn;
                }
            }
            return true;
        }

        /// <summary>
        /// return true if the specified drive parameter group can be represented with a column
        /// indicating the factory settings. Normally all groups can be represented
        /// this way. However there are cases (eg the RFC tuning group) where no such column is
        /// available, and the window layout should take account of this fact.
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public bool GroupSupportsDefaultColumn(String groupName)
        {
            bool ret = true;
            foreach (ParameterGroup pg in this.driveParams)
            {
                if (pg.GroupName == groupName)
                {
                    ret = pg.ShowDefaultColumn;
                    break;
                }
            }

            // The factory default column and the user default column never both show. Once user
            // defaults are read and shown, this returns false.
            return (!(this.ShowUserParam && this.ReadUserParam)) & ret;
        }

        /// <summary>
        /// return true if the specified drive parameter group can be represented with a column
        /// indicating the User Defaults. Normally all groups can be represented
        /// this way. However there are cases (eg the RFC tuning group) where no such column is
        /// available, and the window layout should take account of this fact.
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public bool GroupSupportsUserDefaultColumn(String groupName)
        {
            bool ret = true;
            foreach (ParameterGroup pg in this.driveParams)
            {
                if (pg.GroupName == groupName)
                {
                    ret = pg.ShowDefaultColumn;
                    break;
                }
            }

            // This checks the group's ShowDefaultColumn flag, and also needs user defaults to be
            // both read and shown.
            return ret && this.ReadUserParam && this.ShowUserParam;
        }

        /// <summary>
        /// return true if the specified drive parameter group can be represented with a 
        /// column indicating the changed parameters (used for backup and restore). 
        /// Normally all groups can be represented this way. However the diagnostics
        /// group has no R/W parameters and so changes cannot really be applied, so the
        /// window layout should take account of this fact.
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public bool GroupSupportsUpdateColumn(String groupName)
        {
            foreach (ParameterGroup pg in this.driveParams)
            {
                if (pg.GroupName == groupName)
                {
                    return pg.ShowUpdateColumn;
                }
            }
            return false;
        }

        /// <summary>
        /// This function is a little bit filthy. It will check the ddf and confirm the group
        /// (by name) exists therein. If it doesn't it returns the drive loaded group index corresponding
        /// to the provided group. It is used when loading drive files to check the group indexing
        /// is correct.
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public int CheckDDFGroupIndex(String groupName)
        {
            // get the group index by name
            foreach (groupType g in this.pSet.groups)
            {
                if (g.groupName == groupName)
                {
                    // then get the index
                    return g.groupNumber;
                }
            }
            // the group wasnt found in the ddf
            return this.GetGroupIndex(groupName);
        }

        /// <summary>
        /// Get the group index by its group name
        /// </summary>
        /// <param name="groupName">Name of the groups</param>
        /// <returns>index of that group</returns>
        public int GetGroupIndex(String groupName)
        {
            foreach (ParameterGroup pg in this.driveParams)
            {
                if (pg.GroupName == groupName)
                {
                    return pg.GroupNumber;
                }
            }
            // An unknown group name falls back to group 1.
            return 1;
        }

        /// <summary>
        /// Get all the Parameter objects which belong to the group with this group number
        /// in this Drives list of groups
        /// </summary>
        /// <param name="groupNumber">Number of the group within the list of groups that makes up this Drive object</param>
        /// <returns>Array of Parameter objects owned by the requested group</returns>
        public Parameter[] GetGroupParameters(int groupNumber)
        {
            foreach (ParameterGroup pg in this.driveParams)
            {
                if (pg.GroupNumber == groupNumber)
                {
                    return pg.Params;
                }
            }
            return new Parameter[0];
        }

        /// <summary>
        /// Gets all the parameters which are in a certain group and which
        /// are not set to their default values. This could be
        /// device default values, or user default values.
        /// </summary>
        /// <param name="groupName">Name of the group to check</param>
        /// <param name="userDef">True if should check against user defaults</param>
        /// <returns>list of parameters</returns>
        public List<Parameter> GetGroupDiffParameters(String groupName, bool userDef)
        {
            List<Parameter> plist = new List<Parameter>();
            int groupIndex = this.CheckDDFGroupIndex(groupName);
            foreach (ParameterGroup pg in this.driveParams)
            {
                if (pg.GroupNumber == groupIndex)
                {
                    foreach (Parameter p in pg.Params)
                    {
                        if (p is CompositeParameter)
                        {
                            foreach (Parameter sp in (p as CompositeParameter).SubParams)
                            {
                                if (!userDef && sp.InternalValue != sp.InternalDefaultValue)
                                {
                                    plist.Add(sp);
                                }
                                else if (userDef && sp.InternalValue != sp.UserDefaultValue)
                                {
                                    plist.Add(sp);
                                }
                            }
                        }
                        else
                        {
                            if (!userDef && p.InternalValue != p.InternalDefaultValue)
                            {
                                plist.Add(p);
                            }
                            else if (userDef && p.InternalValue != p.UserDefaultValue)
                            {
                                plist.Add(p);
                            }
                        }
                    }
                    // The list is returned after the first matching group. Composite parameters
                    // are compared through their sub-parameters only.
                    return plist;
                }
            }
            return new List<Parameter>();
        }

        /// <summary>
        /// Get all the Parameter objects which belong to the group in this Drive
        /// with this name
        /// </summary>
        /// <param name="groupName">Name of the group</param>
        /// <returns>Array of Parameter objects owned by the requested group</returns>
        public Parameter[] GetGroupParameters(String groupName)
        {
            int group = this.CheckDDFGroupIndex(groupName);
            foreach (ParameterGroup pg in this.driveParams)
            {
                if (pg.GroupNumber == group)
                {
                    return pg.Params;
                }
            }
            return new Parameter[0];
        }

        /// <summary>
        /// Get the Parameter object with this parameter number in the group with this
        /// group number
        /// </summary>
        /// <param name="groupNum">Number of the group</param>
        /// <param name="paramNum">Number of the parameter</param>
        /// <returns>The requested Parameter object</returns>
        public Parameter GetSingleParameter(int groupNum, int paramNum)
        {
            Parameter[] paramArray = this.GetGroupParameters(groupNum);
            // GetGroupParameters never returns null, so an unknown group gives an empty array, and
            // this method returns null instead of throwing.
            if (paramArray == null) throw new ParameterException("unknown group");
            foreach (Parameter p in paramArray)
            {
                if (p.ParamNum == paramNum)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Method to get the standard group name. This will be the name of group one
        /// (which is defined in DDF as the standard parameter group).
        /// </summary>
        public string DefaultGroupName
        {
            get
            {
                foreach (ParameterGroup pg in this.driveParams)
                {
                    if (pg.GroupNumber == 1)
                    {
                        return pg.GroupName;
                    }
                }
                // we couldnt find a group numbered 1 :-( possibly because we
                // are offline and the ddf isnt loaded. Cross fingers and return
                // the name of the first group. This is a kludge to keep the
                // opc server operational - it needs the default group name from
                // the drive object, which doesnt exist in this circumstance
                return this.driveParams[0].GroupName;
            }
        }

        /// <summary>
        /// Communicate with the drive to read all the current parameter values
        /// Afterwards the Drive object will have all the parameter values it needs
        /// to represent the information relevant to the drive
        /// </summary>
        /// <param name="device"></param>
        /// <param name="address"></param>
        /// <param name="feedback"></param>
        /// <param name="comms">A DriveComms object that this operation is to use for communications;
        /// rather than creating a new one</param>
        /// <returns>Whether the read was successful</returns>
        public bool ReadParameterListFromOptistick(targetDevice device, int address,
                                                   IProgressFeedback feedback,
                                                   DriveComms comms)
        {
            bool ok = true;
            try
            {
                // listening is true when ListenForSyncMessage returns false. It is passed on to
                // ReadBulkParams.
                bool listening = !comms.ListenForSyncMessage();

                commResult result = commResult.NO_REPLY;

                // Group 0 is left out of the progress total, because the bulk reads that follow do
                // not fill it in the same way.
                int numparams = 0;
                foreach (ParameterGroup group in this.driveParams)
                {
                    if (group.GroupNumber != 0)
                    {
                        numparams += group.Params.Length;
                        // so the maximum is the total number of parameters
                    }
                }
                feedback.Minimum = 0;
                feedback.Maximum = numparams;
                feedback.Current = 0;
                

                if (this.DriveCommsProtocol == "E2")
                {
                    ReadParameterValue[] parametersRead; // will be filled by ReadDWordAll

                    // bulktransfer 0x5f (=95dec) single word reads into a bit array
                    result = comms.ReadBulkParams(device, address, 95,
                           out parametersRead, listening, feedback);

                    ok = (result == commResult.SUCCESS);
                    // we should read the 0x5f response _before_ interactng with it to
                    // cause faster progress reporting.
                    if (ok)
                    {
                        // Values start after the USER_PARAM_LENGTH header words. sum moves on once
                        // for every parameter in groups other than 0, so the order of driveParams
                        // must match the order of the reply.
                        int sum = USER_PARAM_LENGTH;
                        // four words for the user param, 7 spare
                        // order :

                        //        0        1-4                5        6-10
                        //   { executive, user_param_len, <bit field>, <spare> };

                        // the bitarray field
                        foreach (ParameterGroup pgroup in this.driveParams)
                        {
                            if (pgroup.GroupNumber != 0)
                            {
                                foreach (Parameter p in pgroup.Params)
                                {
                                    // low priority ones
                                    // (high priority ones are only returned in
                                    // the parent - duh
                                    if (p.BulkTransferPriority)
                                    {
                                        // The first pass fills only the parameters where
                                        // BulkTransferPriority is set. It still moves sum on for
                                        // each skipped one so the positions stay aligned.
                                        p.InternalValue = parametersRead[sum].Value;
                                    }
                                        // each subindex will refer to a bit  in the
                                        // appropriate column - because these
                                        // will be listed as separate parameters in the ddf
                                        // (as duh they are in general)
                                    sum++;
                                }
                            }
                        }
                        // The second pass walks the same positions again and fills the parameters
                        // the first pass skipped.
                        sum = USER_PARAM_LENGTH;
                        foreach (ParameterGroup pgroup in this.driveParams)
                        {
                            if (pgroup.GroupNumber != 0)
                            {
                                foreach (Parameter p in pgroup.Params)
                                {
                                    // high priority ones.
                                    if (!p.BulkTransferPriority)
                                    {
                                        if (p is RangeParameter)
                                        {
                                            if ((p as RangeParameter).IsSigned)
                                            {
                                                // The short and ushort casts keep the low 16 bits,
                                                // read as signed or as unsigned. Example: 0xFFFF
                                                // gives -1 when signed and 65535 when unsigned.
                                                p.InternalValue = (short)parametersRead[sum++].Value;
                                            }
                                            else
                                            {
                                                p.InternalValue = (ushort)parametersRead[sum++].Value;
                                            }
                                        }
                                        else
                                        {
                                            p.InternalValue = (ushort)parametersRead[sum++].Value;
                                        }

                                    }
                                    else
                                    {
                                        sum++;
                                    }
                                }
                            }
                        }
                        // clumsily fix drive
                        foreach (ParameterGroup p1 in this.driveParams)
                        {
                            // Parameters in group 0 or below that have no bulk index get nothing
                            // from the E2 reply, so they are reset to their defaults.
                            if (p1.GroupNumber <=0)
                            {
                                foreach (Parameter p2 in p1.Params)
                                {
                                    if (p2.BulkTransferIndex <= 0)
                                    {
                                        if (p2 is CompositeParameter)
                                        {
                                            foreach (Parameter p3 in (p2 as CompositeParameter).SubParams)
                                            {
                                                p3.SetToDefault();
                                            }
                                        }
                                        else 
                                        {
                                            p2.SetToDefault();
                                        }
                                    }
                                }
                            }
                        }


                    }
                }
                else if (this.Definition.driveCommsProtocol == "E3")
                {
                    int numWords = 128;
                    if (device == targetDevice.OPTISTICK)
                    {
                        // Reads from an OPTISTICK are cut short at 71 words. The later check on
                        // BulkTransferIndex + 10 < numWords keeps indexes inside this shorter
                        // reply.
                        numWords = 71; // simple as that - nothing useful after that point
                    }
                    result = comms.ReadBulkParams(device, address, numWords,
                           out ReadParameterValue[] parametersRead, listening, feedback);

                    ok = (result == commResult.SUCCESS);

                    if (ok)
                    {
                        // the bitarray field
                        foreach (ParameterGroup pgroup in this.driveParams)
                        {
                            foreach (Parameter p in pgroup.Params)
                            {
                                // low priority ones
                                // (high priority ones are only returned in
                                // the parent - duh
                                if (p.BulkTransferPriority)
                                {
                                    if (p.IsSigned)
                                    {
                                        // In E3 and P the position is BulkTransferIndex +
                                        // USER_PARAM_LENGTH - 1, so bulk indexes are 1-based after
                                        // the header.
                                        p.InternalValue = (short)parametersRead[p.BulkTransferIndex + USER_PARAM_LENGTH - 1].Value;
                                    }
                                    else
                                    {
                                        p.InternalValue = (ushort)parametersRead[p.BulkTransferIndex + USER_PARAM_LENGTH - 1].Value;
                                    }
                                }
                                    // each subindex will refer to a bit  in the
                                    // appropriate column - because these
                                    // will be listed as separate parameters in the ddf
                                    // (as duh they are in general)
                            } 
                        }
                        // high priority ones.
                        foreach (ParameterGroup pgroup in this.driveParams)
                        {
                            if (pgroup.GroupNumber != 0 || device != targetDevice.OPTISTICK)
                            {
                                foreach (Parameter p in pgroup.Params)
                                {
                                    if (device == targetDevice.OPTISTICK)
                                    {
                                        if (p.BulkTransferIndex > 0 
                                            && p.BulkTransferIndex + 10 < numWords
                                            && !p.BulkTransferPriority)
                                        {
                                            if (p.IsSigned)
                                            {
                                                p.InternalValue = (short)parametersRead[p.BulkTransferIndex + USER_PARAM_LENGTH - 1].Value;
                                            }
                                            else
                                            {
                                                p.InternalValue = (ushort)parametersRead[p.BulkTransferIndex + USER_PARAM_LENGTH - 1].Value;
                                            }
                                        }
                                    }
                                    else if (p.BulkTransferIndex > 0)
                                    {
                                        if (!p.BulkTransferPriority)
                                        {
                                            if (p.IsSigned)
                                            {
                                                p.InternalValue = (short)parametersRead[p.BulkTransferIndex + USER_PARAM_LENGTH - 1].Value;
                                            }
                                            else
                                            {
                                                p.InternalValue = (ushort)parametersRead[p.BulkTransferIndex + USER_PARAM_LENGTH - 1].Value;
                                            }
                                        }
                                        // Visibility is one bit per bulk index, 16 per word,
                                        // starting at E3_NAME_START; a clear bit means visible.
                                        // Example: index 20 reads word E3_NAME_START + 1, bit 3.
                                        p.IsVisible = ((parametersRead[E3_NAME_START + (p.BulkTransferIndex - 1)/ 16].Value
                                                        >> ((p.BulkTransferIndex - 1)% 16) & 1) == 0);
                                    }
                                    else if (parametersRead[E3_VISIBILITY_GROUP0_START].Value != 0)
                                    {
                                        // Group 0 parameters have no bulk index, so their
                                        // visibility bit is found by parameter number, 11 words
                                        // past E3_VISIBILITY_GROUP0_START. This is only read when
                                        // the first word of that block is non-zero.
                                        p.IsVisible = ((parametersRead[E3_VISIBILITY_GROUP0_START + 11 + (p.ParamNum - 1) / 16].Value
                                                        >> ((p.ParamNum-1) % 16) & 1) == 0); 
                                    }
                                }
                            }
                        }
                        // The drive name is only read when the target is not an OPTISTICK. Those
                        // reads use all 128 words, so words 101 to 115 are present.
                        if (device != targetDevice.OPTISTICK) // means sys and/or opi connected
                        {
                            StringBuilder name = new StringBuilder();
                            for (int i = 0; i < 15; i++)
                            {
                                // Each word holds two characters, high byte first. NUL bytes are
                                // dropped, so the name can be up to 30 characters, which matches
                                // the limit in DriveName.
                                char c = (char) (parametersRead[101 + i].Value / 256);
                                if (c != '\0')
                                {
                                    name.Append(c);
                                }
                                c = (char)(parametersRead[101 + i].Value % 256);
                                if (c != '\0')
                                {
                                    name.Append(c);
                                }
                            }
                            this.DriveName = name.ToString();
                        }
                    }

                }
                else
                {
                    // BULK_TRANSFER_SIZE currently is 303
                    result = comms.ReadBulkParams(DriveComms.targetDevice.OPTISTICK, address, BULK_TRANSFER_SIZE+16,
                           out ReadParameterValue[] parametersRead, listening, feedback);

                    ok = (result == commResult.SUCCESS);

                    if (ok)
                    {
                        // the bitarray field
                        foreach (ParameterGroup pgroup in this.driveParams)
                        {
                            foreach (Parameter p in pgroup.Params)
                            {
                                // low priority ones
                                // (high priority ones are only returned in
                                // the parent - duh
                                if (p.BulkTransferPriority)
                                {
                                    if (p.IsSigned)
                                    {
                                        p.InternalValue = (short)parametersRead[p.BulkTransferIndex + USER_PARAM_LENGTH - 1].Value;
                                    }
                                    else
                                    {
                                        p.InternalValue = (ushort)parametersRead[p.BulkTransferIndex + USER_PARAM_LENGTH - 1].Value;
                                    }
                                }
                                // each subindex will refer to a bit  in the
                                // appropriate column - because these
                                // will be listed as separate parameters in the ddf
                                // (as duh they are in general)
                            }
                        }
                        //  END of bit array extraction.

                        //  Extract the actual parameters' values. Will need to apply 
                        // subindexing.

                        // high priority ones. This code could go into the top loop
                        // (which reads the bit array - duh).
                        foreach (ParameterGroup pgroup in this.driveParams)
                        {
                            foreach (Parameter p in pgroup.Params)
                            {
                                if (!p.BulkTransferPriority)
                                {
                                    if (p.IsSigned)
                                    {
                                        p.InternalValue = (short)parametersRead[p.BulkTransferIndex + USER_PARAM_LENGTH - 1].Value;
                                    }
                                    else
                                    {
                                        p.InternalValue = (ushort)parametersRead[p.BulkTransferIndex + USER_PARAM_LENGTH - 1].Value;
                                    }

                                }
                                // Here the bit is taken from BulkTransferIndex itself, not index
                                // minus one as in E3. Example: index 20 reads word start + 1, bit
                                // 4.
                                p.IsVisible = ((parametersRead[BULK_TRANSFER_VISIBILITY_START + USER_PARAM_LENGTH - 1 + p.BulkTransferIndex/16].Value >> (p.BulkTransferIndex%16) & 1)== 0);
                                // Parameters with an index above 0 are filled again here. This
                                // repeats the work of the lines above.
                                if (p.BulkTransferIndex > 0)
                                {
                                    if (!p.BulkTransferPriority)
                                    {
                                        if (p.IsSigned)
                                        {
                                            p.InternalValue = (short)parametersRead[p.BulkTransferIndex + USER_PARAM_LENGTH - 1].Value;
                                        }
                                        else
                                        {
                                            p.InternalValue = (ushort)parametersRead[p.BulkTransferIndex + USER_PARAM_LENGTH - 1].Value;
                                        }
                                    }
                                    p.IsVisible = ((parametersRead[BULK_TRANSFER_VISIBILITY_START + USER_PARAM_LENGTH - 1 + p.BulkTransferIndex / 16].Value >> (p.BulkTransferIndex % 16) & 1) == 0);
                                }
                                else if (parametersRead[BULK_TRANSFER_VISIBILITY_GROUP0_START].Value != 0)
                                {
                                    // Group 0 visibility is packed by ParamNum - 1 starting 11
                                    // words into the group 0 block. It is only applied when the
                                    // block's first word is non-zero.
                                    p.IsVisible = ((parametersRead[BULK_TRANSFER_VISIBILITY_GROUP0_START + 11 + (p.ParamNum - 1) / 16].Value >> ((p.ParamNum- 1) % 16) & 1) == 0); 
                                }

                            }
                        }

                        // END -high priority
                        // extract OPI title
                        StringBuilder name = new StringBuilder();
                        for (int i = 0; i < 15; i++)
                        {
                            // The title is 15 words of two characters each, high byte first,
                            // starting at word 290. NUL bytes are left out.
                            char c = (char)(parametersRead[290 + i].Value / 256);
                            if (c != '\0')
                            {
                                name.Append(c);
                            }
                            c = (char)(parametersRead[290 + i].Value % 256);
                            if (c != '\0')
                            {
                                name.Append(c);
                            }
                        }
                        this.DriveName = name.ToString();
                    }
                }
                // The source is set to OptiStick even when the read fails.
                DriveDataSource = DriveDataSource.OptiStick;

                return ok;
            }
            finally
            {
                // comms is always closed here, even though the caller passed it in, so the caller
                // must not reuse it afterwards.
                comms.Close();
            }
        }

        /// <summary>
        /// Communicate with the drive to read all the required params, including user 
        /// default params.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="feedback"></param>
        /// <returns>true for success</returns>
        public bool ReadUserDefaultParameterListFromDrive(int address, IProgressFeedback feedback)
        {
            bool ok = true;
            this.driveSupport.SetOpeningCommPortMessage(feedback);
            DriveComms dc = this.driveSupport.GetNewCommsObject(this.DriveCommsProtocol);
            if (dc.CommsError)
            {
                return false;
            }
            try
            {
                //the first thing we do is to alert the drive so that it reads user
                //defaults. If we failed to take advantage of fetching these at the
                // same time, we'd invoke the overhead of A (including named 
                // pipe instance stuff), or requiring expensive (number of) updates
                numThreadsReadingFromDrive++;
                bool listening = !dc.ListenForSyncMessage();
                commResult result = commResult.NO_REPLY;

                int numparams = 0;


                if (feedback != null)
                {
                    feedback.Minimum = 0;
                    feedback.Current = 0;
                }
                if (this.definition.paramSet[0].supportsBulkTransfer &&
                    this.definition.driveCommsProtocol == "P2")
                {
                    ReadParameterValue[] parametersRead; // will be filled by ReadDWordAll

                    result = dc.ReadUserDefaultParams(address, BULK_TRANSFER_SIZE,
                           out parametersRead, listening, feedback);

                    ok = (result == commResult.SUCCESS);
                    if (ok)
                    {
                        this.ReadUserParam = true; // remember that we got the data

                        //get the total number of paramaters (for feedback purposes)
                        foreach (ParameterGroup group in this.driveParams)
                        {
                            numparams += group.Params.Length;
                        }
                        // feedback is checked for null above but used here without a check, so
                        // this call needs a non-null feedback.
                        feedback.Maximum = numparams;

                        // iterate and fill
                        foreach (ParameterGroup pgroup in this.driveParams)
                        {
                            foreach (Parameter p in pgroup.Params)
                            {
                                if (p.BulkTransferIndex > 0)
                                {
                                    if (p is RangeParameter)
                                    {
                                        if ((p as RangeParameter).IsSigned)
                                        {
                                            // User-default replies have no header offset, so the
                                            // value sits at BulkTransferIndex itself. Only
                                            // RangeParameter values are treated as signed or
                                            // unsigned 16-bit; other types take the raw value.
                                            p.UserDefaultValue = (short)parametersRead[p.BulkTransferIndex].Value;
                                        }
                                        else
                                        {
                                            p.UserDefaultValue = (ushort)parametersRead[p.BulkTransferIndex].Value;
                                        }
                                    }
                                    else
                                    {
                                        p.UserDefaultValue = parametersRead[p.BulkTransferIndex].Value;
                                    }
                                }
                            }
                        }
                    }
                    // An error reply means the drive has no user defaults. The read still counts
                    // as a success, with ReadUserParam false, so the user default column is
                    // hidden.
                    if (result == commResult.ERROR_REPLY)
                    {
                        this.ReadUserParam = false;
                        ok = true;
                    }
                }
                else if (this.definition.paramSet[0].supportsBulkTransfer &&
                         this.definition.driveCommsProtocol == "E3")
                {
                    ReadParameterValue[] parametersRead; // will be filled by ReadDWordAll

                    result = dc.ReadUserDefaultParams(address, E3_BULK_TRANSFER_SIZE,
                           out parametersRead, listening, feedback);

                    ok = (result == commResult.SUCCESS);
                    if (ok)
                    {
                        this.ReadUserParam = true; // remember that we got the data


                        //get the total number of paramaters (for feedback purposes)
                        foreach (ParameterGroup group in this.driveParams)
                        {
                            if (group.GroupNumber != 0)
                            {
                                numparams += group.Params.Length;
                            }
                        }
                        feedback.Maximum = numparams;

                        // iterate and fill
                        foreach (ParameterGroup pgroup in this.driveParams)
                        {
                            foreach (Parameter p in pgroup.Params)
                            {
                                if (p.BulkTransferIndex > 0)
                                {
                                    if (p is RangeParameter)
                                    {
                                        if ((p as RangeParameter).IsSigned)
                                        {
                                            p.UserDefaultValue = (short)parametersRead[p.BulkTransferIndex].Value;
                                        }
                                        else
                                        {
                                            p.UserDefaultValue = (ushort)parametersRead[p.BulkTransferIndex].Value;
                                        }
                                    }
                                    else
                                    {
                                        p.UserDefaultValue = parametersRead[p.BulkTransferIndex].Value;
                                    }
                                }
                            }
                        }
                    }
                    if (result == commResult.ERROR_REPLY)
                    {
                        this.ReadUserParam = false;
                        ok = true;
                    }
                }
                else
                {
                    // not capable of reading userdefaults
                    this.ReadUserParam = false;
                    // Drives without bulk transfer, or on other protocols, return true without any
                    // user defaults. finally still closes dc.
                    return true;
                }

                return ok;
            }
            catch
            {
                // Any exception clears ReadUserParam, so no user default column is shown from a
                // partial read.
                this.ReadUserParam = false;
                return false;
            }
            finally
            {
                numThreadsReadingFromDrive--;
                dc.Close();
            }
        }

        #endregion



    }
}
