/*
 * Runs the parameterising side of the drive support object. It scans the serial bus for drives,
 * reads one drive or an OptiStick, keeps live parameter values fresh through a forms timer, and
 * loads parameter files into drives. StartRealTimeMode and ReadFromDrive share one flow: an ID
 * handshake gives a drive type code, GetCommsTypeBaseOnCode and GetDriveTypeBaseOnCode map it to a
 * protocol and a definition, the info message supplies size, firmware and power unit, and
 * CreateDriveInstanceByCommType builds the Drive. Every path adds to Drives, whose list depends on
 * the mode flags at the moment of access, and replaces the shared comms field, closing it on exit.
 * After a scan, SetupParameterTimer attaches realTimeTimer_Tick, which starts at most one
 * background read per tick and copies values already read into the drives' parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Threading;

namespace DriveSupport
{
	public partial class DriveSupport
	{
		#region Parameterising Mode

		/// <summary>
		/// Starts a comms session with the drive.
		/// </summary>
		/// <param name="dialog"> A progress feed back to provide cancellation</param>
		/// <param name="maxDriveAddress"> The max address to check</param>
		/// <returns></returns>
		public bool StartRealTimeMode(IProgressFeedback dialog, int maxDriveAddress)
		{
			// Puts the name of the port being opened into the dialog before the comms object is
			// built.
			this.SetOpeningCommPortMessage(dialog);

            // A null protocol makes GetNewCommsObject pick the E2 class for the saved connection
            // type (Bluetooth or wired). The scan below swaps it for P2 or P objects for each
            // address.
            comms = GetNewCommsObject(null);

			// This return comes before the try, so the finally block does not close a comms object
			// that reports an error.
			if (comms.CommsError)
				return false;

			DriveComms.commResult res = DriveComms.commResult.NO_REPLY;
			try
			{
				dialog.Message = Notification.GetFormattedString("DriveSupprotScanningForDrives");
				Application.DoEvents();
				// Setting IsOnline before any drive is added makes the Drives property resolve to
				// the online list (unless PLC mode is set), so every Drives.Add in this scan lands
				// there. The setter also raises OnlineStateChanged.
				IsOnline = true;
				IsScanningFinished = false;

				// The array is indexed by bus address. Slot 0 is never scanned and holds -1, so
				// the counting and creation loops treat it as empty. For maxDriveAddress 3 the
				// array has four slots, 0 to 3.
				int[] addresses = new int[maxDriveAddress + 1];
				addresses[0] = -1;

                // The port is opened once for the whole scan. If it cannot be opened the scan ends
                // with false, and the finally block still closes comms.
                if (!serialPort.IsOpen)
                {
                    try
                    {
                        serialPort.Open();
                    }
                    catch { return false; }
                }

				int addr = 0;
				if (dialog != null)
				{
					dialog.Maximum = maxDriveAddress;
					dialog.Message = Notification.GetFormattedString("DriveCommsScanningForDrives");
				}
				bool isListenForSyncMessage = false;
                // DriveGeneration picks which protocol family is tried at each address: 0 means
                // nothing has answered yet, 1 that a P2-style handshake answered, 2 that a P
                // handshake answered. Resetting it to 0 raises DriveGenerationChanged when it was
                // not already 0.
                DriveGeneration = 0;

				// The pre-increment scans addresses 1 to maxDriveAddress inclusive.
				while (++addr <= maxDriveAddress)
				{
					// update the drive address being scanned
                    if (dialog != null)
                        dialog.Current = addr;

					// Pumps the UI message loop so the dialog repaints and its Cancel flag can
					// change while the scan blocks the UI thread.
					Application.DoEvents();

					//if the user canceled the process, return false
					if (dialog != null && dialog.Cancel)
						return false;

					if (dialog != null)
					{
						dialog.Message = Notification.GetFormattedString("DriveCommsScanningForDriveAtAddress",addr);
					}

                    // While no P drive has answered, the P2 handshake (last argument 1) is tried.
                    // Until a P2 reply arrives, each address gets a fresh P2 object; after the
                    // first reply the same object is reused for the rest of the scan. Any result
                    // other than NO_REPLY locks the scan to generation 1.
                    if (DriveGeneration != 2) // firstly, try to detect all possible E2/P2, and then try P
                    {
                        if (DriveGeneration != 1)
                            comms = GetNewCommsObject("P2"); // to reset P2 counter
                        // The handshake is given the negation of ListenForSyncMessage's result.
                        isListenForSyncMessage = comms.ListenForSyncMessage() ? false : true;
                        addresses[addr] = comms.IDHandshakeMessageWithDriveType(DriveComms.targetDevice.DRIVE, addr, isListenForSyncMessage, 1, out res);
                        if (res != DriveComms.commResult.NO_REPLY)
                            DriveGeneration = 1;
                    }

                    // Reached while no P2 reply has been seen yet, or after P drives have already
                    // answered. The P handshake (last argument 2) overwrites this address's result
                    // from the P2 attempt. Example: addresses 1 and 2 give no P2 reply and address
                    // 2 answers P, so generation becomes 2 and addresses 3 onward try only P on
                    // the reused P object.
                    if (DriveGeneration != 1 && IsPDriveSupported) // only try P when supported
                    {
                        if (addr <= maxDriveAddress)
                        {
                            // The previous object is closed before a P object replaces it or is
                            // reused.
                            comms.Close();

                            if (DriveGeneration != 2)
                                comms = GetNewCommsObject("P"); // to reset P counter
                            isListenForSyncMessage = comms.ListenForSyncMessage() ? false : true;
                            addresses[addr] = comms.IDHandshakeMessageWithDriveType(DriveComms.targetDevice.DRIVE, addr, isListenForSyncMessage, 2, out res);
                            if (res != DriveComms.commResult.NO_REPLY)
                                DriveGeneration = 2;
                        }
                        else
                        {
                            addresses[addr] = -1;
                        }
                    }
				}

				// Every slot that is not -1 counts as a found drive, and the dialog message is
				// refreshed with the running count.
				int driveCount = 0;
                foreach (int i in addresses)
                {
                    if (i != -1)
                    {
                        driveCount++;
                        dialog.Message = Notification.GetFormattedString("DriveSupportFoundXDrives", driveCount);
                    }
                }

                // When no address answered, the online state is dropped, scanning is marked
                // finished, and false is returned without setting up the timer.
                if (driveCount == 0)
                {
                    IsOnline = false;
                    IsScanningFinished = true;
                    Notification.ShowMessage("NoDriveFound");
                    return false;
                }

                // Rescales the dialog range from addresses to found drives.
                dialog.Minimum = 0;
                dialog.Current = 0;
                dialog.Maximum = driveCount;

				bool foundDrives = false;
				// Found drives are created from the highest address down to 1.
				for (int i = addresses.Length - 1; i > 0; i--)
				{
					int driveType = addresses[i];
					if (driveType != -1)
					{
						Application.DoEvents();

						int driveSubCode = 0;
						bool driveSubCodeFlag = false;
						string driveCommsProtocol;
						string driveDefinitionName;
						// Both lookups must succeed. GetCommsTypeBaseOnCode gives the protocol
						// name and GetDriveTypeBaseOnCode gives the definition name.
						driveCommsProtocol = GetCommsTypeBaseOnCode(driveType);
						// driveSubCode receives GetDriveTypeBaseOnCode's error code here. It is 1
						// when the type code passes the firmware badge test but no definition
						// matches, and 2 otherwise.
						driveDefinitionName = GetDriveTypeBaseOnCode(driveType, out driveSubCodeFlag, out driveSubCode);
						if (driveCommsProtocol == null || driveDefinitionName == null)
						{
							if (driveSubCode == 1)
							{
								Notification.ShowMessage("DriveSupportNeedDDFUpdate");
							}
							else
							{
								Notification.ShowMessage("DriveSupportCannotSupportDrive", i);
							}
						}
						else
						{
							// The comms object is rebuilt for the protocol this particular drive
							// uses.
							comms = GetNewCommsObject(driveCommsProtocol);

							InfoMessage infoMessage = new InfoMessage();
                            string driveName = Notification.GetFormattedString("driveSelectionDescriptionLabel");
							// For P2 drives the params-info read is tried first with
							// DriveDisplayPlcID set; if it fails, the flag is cleared and the
							// plain info message is read instead. Other protocols only read the
							// info message. DriveDisplayPlcID is one shared field, so after the
							// scan it reflects the last P2 drive read.
							if (driveCommsProtocol == "P2")
							{
                                DriveDisplayPlcID = true;
                                res = comms.ReadParamsInfo(DriveComms.targetDevice.DRIVE, i, out driveName, out infoMessage, null);
							}
                            if (driveCommsProtocol != "P2")
                            {
                                res = comms.ReadInfoMessage(DriveComms.targetDevice.DRIVE, i, out infoMessage, null);
                            }
                            else if (res != DriveComms.commResult.SUCCESS)
                            {
                                DriveDisplayPlcID = false;
                                res = comms.ReadInfoMessage(DriveComms.targetDevice.DRIVE, i, out infoMessage, null);
                            }

							int subTypeCodeValue = 0;
							// Sub codes are read only for definitions that declare them, and only
							// after a successful info read. An ERROR_REPLY is taken as the drive
							// not supporting the command and leaves res at SUCCESS; any other
							// result replaces res.
							if (driveSubCodeFlag && res == DriveComms.commResult.SUCCESS)
							{
                                DriveComms.commResult resSubCode = DriveComms.commResult.NO_REPLY;

                                resSubCode = comms.ReadDriveSubCode(DriveComms.targetDevice.DRIVE, i, out subTypeCodeValue, null);
                                if (resSubCode == DriveComms.commResult.ERROR_REPLY) // COMMAND NOT SUPPORT
                                {
                                    res = DriveComms.commResult.SUCCESS;
                                }
                                else
                                {
                                    res = resSubCode;
                                }
							}

							if (res == DriveComms.commResult.SUCCESS)
							{
								int driveCreateStatus = 0;
								// The firmware version is IOSoftVer divided by 100 as a decimal,
								// so 310 gives 3.10, which is compared with each definition's
								// firmwareVersion. The new drive is already added to Drives with
								// Network source, and DriveListChanged has already fired.
								Drive d = CreateDriveInstanceByCommType(driveType, infoMessage.DriveSizeAndInfo, driveSubCodeFlag ? subTypeCodeValue : 0,
									((decimal)infoMessage.IOSoftVer / 100), DriveDataSource.Network, infoMessage.PowerUnit, i, out driveCreateStatus);

								if (d != null)
								{
                                    // The PLC ID is copied whenever the shared flag is set. Non-P2
                                    // drives leave the flag unchanged, so a value left by an
                                    // earlier P2 drive in this loop also counts.
                                    if (DriveDisplayPlcID)
                                    {
                                        d.DrivePlcID = infoMessage.DrivePlcId;
                                    }
									// Address and source are set again before the deduplication
									// below uses them.
									d.Address = i;
									d.DriveDataSource = DriveDataSource.Network;
                                    // For non-P2 drives this is the localized label set above; for
                                    // P2 drives it is the name output by ReadParamsInfo.
                                    d.DriveName = driveName;
									// Removes every Network drive at this address, including the
									// one CreateDriveInstanceByCommType just added, and then adds
									// it back. This leaves one entry per address even when a scan
									// is repeated.
									RemoveExistingDriveAtAddress(i, d.DriveDataSource);
                                    d.IsOnline = true;
                                    Drives.Add(d);
									foundDrives = true;

									//check PLC false
                                    if (d.SupportsPlc)
                                    {
                                        // PLC presence and lock state are read only for drives
                                        // whose definition supports PLC, and the call's result
                                        // code is ignored.
                                        bool hasPlc = false, hasPLCLocked = false;
                                        comms.HasPlc(DriveComms.targetDevice.DRIVE, i, out hasPlc, out hasPLCLocked);
                                        d.DriveHasPlc = hasPlc;
                                        d.DriveHasLockedPlc = hasPLCLocked;
                                    }
								}
                                else
                                {
                                    // Status 1 means the type code failed the firmware badge test
                                    // in CreateDriveInstanceByCommType. Any other status means no
                                    // definition matched the type, version and size code.
                                    if (driveCreateStatus == 1)
                                    {
                                        Notification.ShowMessage("DriveSupportCannotSupportDrive", i);
                                    }
                                    else
                                    {
                                        Notification.ShowMessage("DriveSupportNeedDDFUpdate");
                                    }
                                }
							}
							else
							{
								// Shown when the info read, params-info read or sub-code read did
								// not succeed.
								Notification.ShowMessage("DriveSupportCannotReadFromDrive", i);
							}
						}
					}
				}

				// If addresses answered but no drive could be created, IsOnline is cleared, yet
				// the method still returns true and sets up the timer.
				if (foundDrives)
				{
					if (_driveListChanged != null)
					{
						_driveListChanged();
					}
				}
				else
				{
					IsOnline = false;
				}

				IsScanningFinished = true;
                // The timer is created but not started here. Windows Forms timers start disabled,
                // so the caller has to start realTimeTimer.
                SetupParameterTimer();
 				return true;
			}
			catch
			{
                // Any exception during the scan is reported as lost communication. The online and
                // scanning flags keep whatever values they had at that point.
                Notification.ShowMessage("CommunicationLost");
				return false;
			}
			finally
			{
				// Closes whichever comms object is current at exit, which may be a drive-specific
				// one created in the creation loop.
				comms.Close();
			}
		}

        /// <summary>
        /// Setup timer for monitor.
        /// </summary>
        public void SetupParameterTimer()
        {
            // Each call builds a fresh timer running at realTimeTimerInterval (500 ms as
            // initialised) with realTimeTimer_Tick attached.
            realTimeTimer = new System.Windows.Forms.Timer();
            realTimeTimer.Interval = realTimeTimerInterval;
            realTimeTimer.Tick += new EventHandler(realTimeTimer_Tick);
        }

        /// <summary>
        /// Stop timer for monitor.
        /// </summary>
        public void StopParameterTimer()
        {
            // Setting the field to null also stops a tick in progress from restarting the timer,
            // because the handler only restarts it while the field is not null.
            if (realTimeTimer != null)
            {
                realTimeTimer.Stop();
                realTimeTimer = null;
            }
        }

        /// <summary>
        /// Runs on the UI thread. The timer is stopped for the whole tick so ticks never overlap,
        /// and restarted at the end. Each tick starts at most one background read for the first
        /// connected drive that is ready, then copies values already read into that drive's
        /// parameters.
        /// </summary>
        private void realTimeTimer_Tick(object sender, EventArgs e)
        {
            if (realTimeTimer != null)
            {
                realTimeTimer.Stop();
            }

            // Counts ticks since the last background read was started; it is reset to 0 whenever a
            // thread starts.
            threadTimerCount++;

            foreach (Drive d in Drives)
            {
                if (d.IsConnected)
                {
                    // Acts as a watchdog. With threadMaxAliveDuration 8 and a 500 ms interval, a
                    // read thread still marked ongoing on the ninth tick (about 4.5 s) is treated
                    // as lost. The count is clamped to 9 so it stops growing, and the group flags
                    // are forced to finished so a new read can start on this same tick. A pending
                    // write that is not in real-time comms is dropped with a message.
                    if (d.CommsThreadOngoing && (threadTimerCount > threadMaxAliveDuration))
                    {
                        threadTimerCount = threadMaxAliveDuration + 1;
                        if (d.UpdateValueToDrive && !d.IsRealtimeCommsOngoing)
                        {
                            d.UpdateValueToDrive = false;
                            Notification.ShowMessage("DriveCommunicationLost");
                        }
                        d.IsRealtimeCommsOngoing = false;
                        d.IsUpdateCurrentGroupFinished = true;
                        d.IsUpdateCurrentGroupOngoing = false;
                        d.IsUpdateGroup0Finished = true;
                        d.IsUpdateGroup0Ongoing = false;
                    }

                    // Group 0 is read when this drive's previous group 0 read has finished and no
                    // current-group read is running on it. The check below looks at all drives, so
                    // only one read thread runs at a time across the bus.
                    if (d.CurrentGroupIndex == 0 && d.IsUpdateGroup0Finished && !d.IsUpdateCurrentGroupOngoing)
                    {
                        bool hasOtherDriveInWork = false;
                        foreach (Drive tmp in Drives)
                        {
                            if (tmp.IsUpdateGroup0Ongoing || tmp.IsUpdateCurrentGroupOngoing)
                            {
                                hasOtherDriveInWork = true;
                                break;
                            }
                        }
                        // Another drive's read is still running, so this drive waits and the loop
                        // moves on to the next drive.
                        if (hasOtherDriveInWork)
                        {
                            continue; // skip it
                        }
                        // The finished flag is cleared before the thread starts, so the next tick
                        // does not start a second group 0 read for this drive.
                        d.IsUpdateGroup0Finished = false;
                        Thread monitorUpdateGroup0 = new System.Threading.Thread(d.UpdateRealTimeParametersFromDrive);
                        monitorUpdateGroup0.Start();
                        threadTimerCount = 0;
                        d.CommsThreadOngoing = true;
                        // Only one read thread is started per tick.
                        break;
                    }
                    else if (d.CurrentGroupIndex != 0 && d.IsUpdateCurrentGroupFinished && !d.IsUpdateGroup0Ongoing)
                    {
                        bool hasOtherDriveInWork = false;
                        foreach (Drive tmp in Drives)
                        {
                            if (tmp.IsUpdateGroup0Ongoing || tmp.IsUpdateCurrentGroupOngoing)
                            {
                                hasOtherDriveInWork = true;
                                break;
                            }
                        }
                        if (hasOtherDriveInWork)
                        {
                            continue; // skip it
                        }
                        d.IsUpdateCurrentGroupFinished = false;
                        Thread monitorUpdateCurrentGroup = new System.Threading.Thread(d.UpdateParamListFromConnectedDrive);
                        monitorUpdateCurrentGroup.Start();
                        threadTimerCount = 0;
                        d.CommsThreadOngoing = true;

                        // use thread to avoid lock
                        try
                        {
                            // Copying is skipped while a write to the drive is pending or
                            // parameters are being sent, so values from the drive do not overwrite
                            // the user's changes. The loops also skip any parameter being edited.
                            // The thread just started runs concurrently, so the values copied are
                            // those the lists hold at this moment.
                            if (!d.UpdateValueToDrive && !d.SendParamFlag)
                            {
                                // P2 drives with bulk transfer read into ParamListFromDrive.
                                // Entries are located by each parameter's BulkTransferIndex, and
                                // index 0 means no entry. Priority parameters are copied in a
                                // first pass and the rest in a second. Signed range parameters
                                // take the value cast to short and unsigned ones to ushort, so the
                                // same raw 16-bit value can read as negative or positive.
                                if ((d.Definition.paramSet[0].supportsBulkTransfer) && (d.Definition.driveCommsProtocol == "P2"))
                                {
                                    foreach (ParameterGroup group in d.driveParams)
                                        if (group.GroupNumber == d.CurrentGroupIndex)
                                            foreach (Parameter param in group.Params)
                                            {
                                                if (param.BulkTransferPriority)
                                                {
                                                    if (param.BulkTransferIndex > 0)
                                                    {
                                                        if (d.ParamListFromDrive != null && !d.UpdateValueToDrive && !param.ParamEditing)
                                                        {
                                                            if (param is RangeParameter)
                                                                if ((param as RangeParameter).IsSigned)
                                                                    param.SetInternalValue(0, (short)d.ParamListFromDrive[param.BulkTransferIndex].Value);
                                                                else
                                                                    param.SetInternalValue(0, (ushort)d.ParamListFromDrive[param.BulkTransferIndex].Value);
                                                            else
                                                                param.SetInternalValue(0, d.ParamListFromDrive[param.BulkTransferIndex].Value);
                                                        }
                                                    }
                                                }
                                            }
                                    foreach (ParameterGroup group in d.driveParams)
                                        if (group.GroupNumber == d.CurrentGroupIndex)
                                            foreach (Parameter param in group.Params)
                                            {
                                                if (param.BulkTransferIndex > 0 && !param.BulkTransferPriority)
                                                {
                                                    if (d.ParamListFromDrive != null && !d.UpdateValueToDrive && !param.ParamEditing)
                                                    {
                                                        if (param is RangeParameter)
                                                            if ((param as RangeParameter).IsSigned)
                                                                param.SetInternalValue(0, (short)d.ParamListFromDrive[param.BulkTransferIndex].Value);
                                                            else
                                                                param.SetInternalValue(0, (ushort)d.ParamListFromDrive[param.BulkTransferIndex].Value);
                                                        else
                                                            param.SetInternalValue(0, d.ParamListFromDrive[param.BulkTransferIndex].Value);
                                                    }
                                                }
                                            }
                                }
                                else if (d.Definition.paramSet[0].supportsBulkTransfer)
                                {
                                    // Other bulk-transfer drives use ParamFromDriveE3 with the
                                    // same two-pass, index-based copy.
                                    foreach (ParameterGroup group in d.driveParams)
                                        if (group.GroupNumber == d.CurrentGroupIndex)
                                            foreach (Parameter param in group.Params)
                                            {
                                                if (param.BulkTransferPriority)
                                                {
                                                    if (param.BulkTransferIndex > 0)
                                                    {
                                                        if (d.ParamFromDriveE3 != null && !d.UpdateValueToDrive && !param.ParamEditing)
                                                        {
                                                            if (param is RangeParameter)
                                                                if ((param as RangeParameter).IsSigned)
                                                                    param.SetInternalValue(0, (short)d.ParamFromDriveE3[param.BulkTransferIndex].Value);
                                                                else
                                                                    param.SetInternalValue(0, (ushort)d.ParamFromDriveE3[param.BulkTransferIndex].Value);
                                                            else
                                                                param.SetInternalValue(0, d.ParamFromDriveE3[param.BulkTransferIndex].Value);
                                                        }
                                                    }
                                                }
                                            }
                                    foreach (ParameterGroup group in d.driveParams)
                                        if (group.GroupNumber == d.CurrentGroupIndex)
                                            foreach (Parameter param in group.Params)
                                            {
                                                if (param.BulkTransferIndex > 0 && !param.BulkTransferPriority)
                                                {
                                                    if (d.ParamFromDriveE3 != null && !d.UpdateValueToDrive && !param.ParamEditing)
                                                    {
                                                        if (param is RangeParameter)
                                                            if ((param as RangeParameter).IsSigned)
                                                                param.SetInternalValue(0, (short)d.ParamFromDriveE3[param.BulkTransferIndex].Value);
                                                            else
                                                                param.SetInternalValue(0, (ushort)d.ParamFromDriveE3[param.BulkTransferIndex].Value);
                                                        else
                                                            param.SetInternalValue(0, d.ParamFromDriveE3[param.BulkTransferIndex].Value);
                                                    }
                                                }
                                            }
                                }
                                else
                                {
                                    // Without bulk transfer the E2 list is a flat sequence with
                                    // one entry per sub-parameter, in group and parameter order,
                                    // for the group that is both shown and being updated. The
                                    // index advances even for skipped parameters, so later entries
                                    // stay aligned. Example: parameters with 1, 3 and 1
                                    // sub-parameters use entries 0, 1 to 3, and 4. Range
                                    // parameters also take max, min, display symbol and boundary,
                                    // and values are set without writing back to the drive.
                                    int E2TransferIndex = 0;
                                    foreach (ParameterGroup group in d.driveParams)
                                        if (group.GroupNumber == d.CurrentGroupIndex && group.GroupNumber == d.CurrentUpdateGroupIndex)
                                            foreach (Parameter param in group.Params)
                                            {
                                                if (d.ParamFromDriveE2 != null)
                                                {
                                                    // update parameter value / min / max at same time
                                                    for (int j = 0; j < param.NumSubParams; j++)
                                                    {
                                                        if (!d.UpdateValueToDrive && !param.ParamEditing)
                                                        {
                                                            if (param is RangeParameter)
                                                            {
                                                                if ((param as RangeParameter).IsSigned)
                                                                {
                                                                    (param as RangeParameter).SetInternalMax(j, (short)d.ParamFromDriveE2[E2TransferIndex].Max);
                                                                    (param as RangeParameter).SetInternalMin(j, (short)d.ParamFromDriveE2[E2TransferIndex].Min);
                                                                    (param as RangeParameter).SetInternalValueNoWriteToDrive(j, (short)d.ParamFromDriveE2[E2TransferIndex].Value);
                                                                }
                                                                else
                                                                {
                                                                    (param as RangeParameter).SetInternalMax(j, (ushort)d.ParamFromDriveE2[E2TransferIndex].Max);
                                                                    (param as RangeParameter).SetInternalMin(j, (ushort)d.ParamFromDriveE2[E2TransferIndex].Min);
                                                                    (param as RangeParameter).SetInternalValueNoWriteToDrive(j, (ushort)d.ParamFromDriveE2[E2TransferIndex].Value);
                                                                }
                                                                (param as RangeParameter).SetSymbol(j, (byte)d.ParamFromDriveE2[E2TransferIndex].DisplaySymbol);
                                                                (param as RangeParameter).SetBoundary(j, (byte)d.ParamFromDriveE2[E2TransferIndex].Boundary);
                                                            }
                                                            else
                                                            {
                                                                param.SetInternalValueNoWriteToDrive(j, (short)d.ParamFromDriveE2[E2TransferIndex].Value);
                                                            }
                                                        }
                                                        E2TransferIndex++;
                                                    }
                                                }
                                            }
                                }
                            }
                            else
                            {
                                // While a send is flagged, the copy is skipped and the flag is
                                // cleared.
                                if (d.SendParamFlag)
                                    d.SendParamFlag = false;
                            }
                        }
                        catch { }
                        break;
                    }
                    else
                    {
                        // A connected drive that is not ready ends the loop, so drives after it
                        // are not considered on this tick.
                        break;
                    }
                }
            }

            // Restarts only if StopParameterTimer has not cleared the field during the tick.
            if (realTimeTimer != null)
            {
                realTimeTimer.Start();
            }
        }

		/// <summary>
		/// Stops a comms session with the drive.
		/// </summary>
		public void StopRealTimeMode()
		{
            // The list is cleared while IsOnline is still true, so the online list (or the PLC
            // list in PLC mode) is emptied rather than the offline one. Clearing IsOnline
            // afterwards raises OnlineStateChanged.
            StopParameterTimer();
			Drives.Clear();
			IsOnline = false;
			if (_driveListChanged != null)
			{
				_driveListChanged();
			}
		}

		/// <summary>
		/// Copys the parameters from one drive to another drive
		/// </summary>
		/// <param name="newDrive">The target drive</param>
		/// <param name="sourceDrive"> The source drive</param>
		/// <param name="feedback">A dialog to give feedback to the user of the progress</param>
		/// <returns></returns>
		public Drive CopyParameters(Drive newDrive, Drive sourceDrive, IProgressFeedback feedback)
		{
			SetOpeningCommPortMessage(feedback);
			// The copy itself is done by the source drive. Only a non-null result is registered,
			// as a non-network drive, and followed by a list-changed event.
			newDrive = sourceDrive.CopyParameters(newDrive, sourceDrive, feedback);
			if (newDrive != null)
			{
				newDrive.DriveDataSource = DriveDataSource.NonNetwork;
				Drives.Add(newDrive);
				if (_driveListChanged != null)
				{
					_driveListChanged();
				}
			}
			return newDrive;
		}

		/// <summary>
		/// Reads the parameters from a targeted drive
		/// </summary>
		/// <param name="address"> The drive address</param>
		/// <param name="feedback"> A dialog that provides progress feedback/cancel</param>
		/// <param name="removeMatchingDriveAddresses">If to remove the drive</param>
		/// <returns> The drive that has been read from </returns>
		public Drive ReadFromDrive(int address, IProgressFeedback feedback, bool removeMatchingDriveAddresses)
		{
			SetOpeningCommPortMessage(feedback);
            // Starts with a P2 object. A P drive is only tried when the P2 handshake gets no reply
            // and P drives are supported.
            comms = GetNewCommsObject("P2");

			if (comms.CommsError)
				return null;

			try
			{
                if (feedback != null)
				    feedback.Message = Notification.GetFormattedString("UpdateLookingAddress", address);

                DriveComms.commResult res;

                // The last handshake argument is 1 for the P2 attempt and 0 for the P fallback
                // here, whereas the scan passes 2 for P.
                int driveType = comms.IDHandshakeMessageWithDriveType(DriveComms.targetDevice.DRIVE, address, null, 1, out res);
                if (res == DriveComms.commResult.NO_REPLY)
                {
                    if (IsPDriveSupported)
                    {
                        comms.Close();
                        comms = GetNewCommsObject("P");
                        driveType = comms.IDHandshakeMessageWithDriveType(DriveComms.targetDevice.DRIVE, address, null, 0, out res);
                    }
                }

				int errCode = 0;
				bool driveSubCodeFlag = false;
				string driveCommsProtocol;
				string driveDefinitionName;
				driveCommsProtocol = GetCommsTypeBaseOnCode(driveType);
				driveDefinitionName = GetDriveTypeBaseOnCode(driveType, out driveSubCodeFlag, out errCode);
				// A negative type code means no drive answered. Otherwise error code 1 asks for
				// newer definition files and any other code reports an unsupported drive.
				if (driveCommsProtocol == null || driveDefinitionName == null)
				{
					if (driveType >= 0)
					{
						if (errCode == 1)
						{
							Notification.ShowMessage("DriveSupportNeedDDFUpdate");
						}
						else
						{
							Notification.ShowMessage("DriveSupportCannotSupportDrive", address);
						}
					}
					else
					{
						Notification.ShowMessage("DriveSupportNoReplyFromDrive");
					}
					return null;
				}
                if (feedback != null)
				    feedback.Message = Notification.GetFormattedString("DriveSupportFoundADrive", driveDefinitionName);
				// E2 and E3 drives need their own comms class; P2 and P drives keep the object
				// used for the handshake.
				if (driveCommsProtocol == "E2" || driveCommsProtocol == "E3")
				{
					comms.Close();
					comms = GetNewCommsObject(driveCommsProtocol);
				}

				InfoMessage infoMessage;
				if (comms.ReadInfoMessage(DriveComms.targetDevice.DRIVE, address, out infoMessage, null) != DriveComms.commResult.SUCCESS)
				{
					Notification.ShowMessage("DriveSupportCannotGetInfoMsg");
					return null;
				}

				int driveCreateStatus = 0;
				int subTypeCodeValue = 0;
				// The sub-code read's result is not checked here, unlike in the scan.
				if (driveSubCodeFlag)
					res = comms.ReadDriveSubCode(DriveComms.targetDevice.DRIVE, address, out subTypeCodeValue, null);

                // Adds the drive to the current Drives list as a Network drive whatever
                // removeMatchingDriveAddresses says. Status 1 is a firmware badge mismatch and 2 a
                // missing definition.
                Drive drive = CreateDriveInstanceByCommType(driveType, infoMessage.DriveSizeAndInfo, driveSubCodeFlag ? subTypeCodeValue : 0,
                    ((decimal)infoMessage.IOSoftVer / 100), DriveDataSource.Network, infoMessage.PowerUnit, address, out driveCreateStatus);

                if (drive == null)
                {
                    if (driveCreateStatus == 1)
                    {
                        Notification.ShowMessage("DriveSupportCannotSupportDrive", address);
                        return null;
                    }
                    Notification.ShowMessage("DriveSupportNeedDDFUpdate");
                    return null;
                }

                drive.DriveDataSource = DriveDataSource.Network;
                drive.Address = address;

				// With the flag set, other Network drives at this address are removed (the new
				// drive is removed and re-added), and the list-changed event fires again.
				if (removeMatchingDriveAddresses)
				{
                    RemoveExistingDriveAtAddress(address, drive.DriveDataSource);
					
					Drives.Add(drive);
					if (_driveListChanged != null)
					{
						_driveListChanged();
					}

				}

                //check PLC false
                if (drive.SupportsPlc)
                {
                    // For PLC-capable drives the params-info read decides DriveDisplayPlcID and
                    // supplies the PLC ID. HasPlc then fills the PLC and lock flags.
                    string plcName;
                    InfoMessage plcInfoMessage;
                    if (comms.ReadParamsInfo(DriveComms.targetDevice.DRIVE, address, out plcName, out plcInfoMessage, null) == DriveComms.commResult.SUCCESS)
                    {
                        DriveDisplayPlcID = true;
                        drive.DrivePlcID = plcInfoMessage.DrivePlcId;
                    }
                    else
                    {
                        DriveDisplayPlcID = false;
                    }
                    bool hasPlc = false, hasPLCLocked = false;
                    comms.HasPlc(DriveComms.targetDevice.DRIVE, address, out hasPlc, out hasPLCLocked);
                    drive.DriveHasPlc = hasPlc;
                    drive.DriveHasLockedPlc = hasPLCLocked;
                }

                // DriveHasTriggerData is true when bit value 8 of word 5 is set and words 11 to 14
                // are not all positive. DriveHasTriggerSetting is true when any bit of mask 14 in
                // word 5 is set and at least one of words 11 to 14 is positive. Example: word 5 =
                // 8 with words 11 to 14 all 0 gives data true and setting false. A null array
                // clears both.
                if (drive.SupportsScope && drive.SupportsScopeTriggerControl)
                {
                    int[] triggeredData = null;
                    comms.ReadTriggeredSetting(address, out triggeredData, null);
                    if (triggeredData == null)
                    {
                        drive.DriveHasTriggerData = false;
                        drive.DriveHasTriggerSetting = false;
                    }
                    else
                    {
                        drive.DriveHasTriggerData = (((triggeredData[5] & 8) == 8) && !(triggeredData[11] > 0 && triggeredData[12] > 0 && triggeredData[13] > 0 && triggeredData[14] > 0)) ? true : false;
                        drive.DriveHasTriggerSetting = (((triggeredData[5] & 14) != 0) && (triggeredData[11] > 0 || triggeredData[12] > 0 || triggeredData[13] > 0 || triggeredData[14] > 0)) ? true : false;
                    }
                }

				// Reads run in order: parameter list, then user PLC parameters when supported,
				// then group 0, then user defaults. Only the parameter list and group 0 results
				// decide success; the PLC and user default results are ignored.
				bool success = drive.ReadParameterListFromDrive(address,feedback);
                if (drive.SupportsPlcParam)
                {
                    if (success)
                        drive.ReadUserPLCParametersFromDrive(address, feedback);                    
                }
                if (success)
                {
                    success = drive.ReadParameterGroup0FromDrive(address, feedback);
                    if (success)
                        drive.ReadUserDefaultParameterListFromDrive(address, feedback);
                }
				// On failure the drive is taken out of the list it was added to, and null is
				// returned.
				if (!success)
				{
					Drives.Remove(drive);
					if (_driveListChanged != null)
					{
						_driveListChanged();
					}
					Notification.ShowMessage("DriveSupportNoReplyFromDrive");
					return null;
				}

				return drive;

			}
			finally
			{
				// Closes the comms object current at exit, which is the E2/E3 one when it replaced
				// the handshake object.
				comms.Close();
			}
			
		}

		/// <summary>
		/// Reads the info structure on the prescence of and OptiStick
		/// </summary>
		/// <param name="feedback"> A dialog to give feedback to the user of the progress</param>
		/// <returns></returns>
		public int ReadOptiStickInfo(IProgressFeedback feedback)
		{
			// Returns 0 both when the comms object has an error and when the read fails, so 0
			// means no version was obtained.
			int optistickVersion = 0;
			SetOpeningCommPortMessage(feedback);

			comms = GetNewCommsObject("P2");
			if (comms.CommsError)
				return 0;

			DriveComms.commResult res = comms.ReadOptiStickInfo(out optistickVersion);
			if (res != DriveComms.commResult.SUCCESS)
			{
				return 0;
			}
			return optistickVersion; 
		}
		
		/// <summary>
		/// Reads the parameters saved on on OptiStick
		/// Updates the drive selection screen with the new drives
		/// </summary>
		/// <param name="feedback">A dialog to give feedback to the user of the progress</param>
		/// <returns></returns>
		public bool ReadFromOptiStick(IProgressFeedback feedback)
		{
			string Errors = "";
			InfoMessage infoMessage = null;
			// Sets the target device for the first read; it is switched to NEWSTICK for stick
			// versions of 200 and above.
			DriveComms.targetDevice dev = DriveComms.targetDevice.OPTISTICK;

			SetOpeningCommPortMessage(feedback);
			comms = GetNewCommsObject("E2");
			if (comms.CommsError)
				return false;
			try
			{
				int optistickVersion = 0;
				DriveComms.commResult res = comms.ReadOptiStickInfo(out optistickVersion);

				if (res != DriveComms.commResult.SUCCESS)
				{
					Notification.ShowMessage("OptiStickTransferFailedMsgBox", Notification.GetFormattedString("optiStickName"));
					return false;
				}

				// Sticks reporting version 200 or higher are read as NEWSTICK through an E3
				// object; older ones are read through the E2 object.
				if (optistickVersion >= 200)
				{
					dev = DriveComms.targetDevice.NEWSTICK;
					comms = GetNewCommsObject("E3");
				}

				// The first read looks for an E2 or E3 drive stored on the stick. 0xFF is the
				// address used for every stick read in this method.
				res = comms.ReadInfoMessage(dev, 0xFF, out infoMessage, false);
				if (res == DriveComms.commResult.SUCCESS)
				{
					int driveCreateStatus = 0;
					// Unlike a bus drive, the type comes from the info message's DriveIDAndInfo,
					// and the address is -1, so no address is assigned.
					Drive e2 = CreateDriveInstanceByCommType(infoMessage.DriveIDAndInfo, infoMessage.DriveSizeAndInfo, 0,
						((decimal)infoMessage.IOSoftVer / 100), DriveDataSource.OptiStick, infoMessage.PowerUnit, -1, out driveCreateStatus);
					if (e2 != null)
					{
						feedback.Message = Notification.GetFormattedString("DriveSupportReadingE2", e2.DriveType);
						e2.DriveDataSource = DriveDataSource.OptiStick;
						e2.OptiStickVersion = optistickVersion;
						// CreateDriveInstanceByCommType has already added the drive. Removing
						// every stick drive of this type and source, itself included, and adding
						// it back leaves a single entry. The same is done after the parameter read
						// so the list is refreshed with the loaded values.
						RemoveExistingDriveFromOptiStick(e2.DriveType, e2.DriveDataSource);
						Drives.Add(e2);
						if (_driveListChanged != null)
						{
							_driveListChanged();
						}
						if (e2.ReadParameterListFromOptistick(dev, 0xFF, feedback, comms))
						{
							RemoveExistingDriveFromOptiStick(e2.DriveType, e2.DriveDataSource);
							Drives.Add(e2);
							if (_driveListChanged != null)
							{
								_driveListChanged();
							}
						}
					}
					else if (driveCreateStatus == 1)
					{
						// Error text is collected rather than shown at once. Status 1 and other
						// statuses pick different reason strings.
						Errors += Notification.GetFormattedString("DriveSupportReadBTDataError", Notification.GetFormattedString("optiStickName"),
							Notification.GetFormattedString("E2DriveNameInOptiStick"), Notification.GetFormattedString("DriveSupportReadBTErrReason2"));
					}
					else
					{
						Errors += Notification.GetFormattedString("DriveSupportReadBTDataError", Notification.GetFormattedString("optiStickName"),
							Notification.GetFormattedString("E2DriveNameInOptiStick"), Notification.GetFormattedString("DriveSupportReadBTErrReason1"));
					}
				}
				else if (res == DriveComms.commResult.NO_REPLY)
				{
					Errors += Notification.GetFormattedString("DriveSupportNoReplyFromOptiStick", Notification.GetFormattedString("optiStickName"));
				}

				// The second read, through a P2 object, looks for a P2 drive on the same stick.
				comms.Close();
				comms = GetNewCommsObject("P2");
				if (comms.CommsError)
					return false;

				res = comms.ReadInfoMessage(DriveComms.targetDevice.OPTISTICK, 0xFF, out infoMessage, false);
				if (res == DriveComms.commResult.SUCCESS)
				{
					int driveCreateStatus1 = 0;
					Drive d2 = CreateDriveInstanceByCommType(infoMessage.DriveIDAndInfo, infoMessage.DriveSizeAndInfo, 0,
						((decimal)infoMessage.IOSoftVer / 100), DriveDataSource.OptiStick, infoMessage.PowerUnit, -1, out driveCreateStatus1);

					if (d2 != null)
					{
						feedback.Message = Notification.GetFormattedString("DriveSupportReadingP2", d2.DriveType);
						d2.DriveDataSource = DriveDataSource.OptiStick;
						d2.OptiStickVersion = optistickVersion;

                        if (d2.SupportsPlc)
                        {
                            bool hasPlc = false, hasPLCLocked = false;
                            comms.HasPlc(DriveComms.targetDevice.OPTISTICK, 0xFF, out hasPlc, out hasPLCLocked);
                            d2.DriveHasPlc = hasPlc;
                            d2.DriveHasLockedPlc = hasPLCLocked;
                        }

                        if (d2.SupportsScope && d2.SupportsScopeTriggerControl)
                        {
                            // A stick's drive is marked as having no trigger data.
                            d2.DriveHasTriggerData = false; // optistick always can't have trigger data
                        }

						RemoveExistingDriveFromOptiStick(d2.DriveType, d2.DriveDataSource);
						Drives.Add(d2);
						if (_driveListChanged != null)
						{
							_driveListChanged();
						}
						if (d2.ReadParameterListFromOptistick(DriveComms.targetDevice.OPTISTICK, 0xFF, feedback, comms))
						{
							RemoveExistingDriveFromOptiStick(d2.DriveType, d2.DriveDataSource);
							Drives.Add(d2);
							if (_driveListChanged != null)
							{
								_driveListChanged();
							}
						}
					}
					else
					{
						// Entries are separated by a line break only when text is already present.
						if (Errors != "")
							Errors += "\r\n";
						if (driveCreateStatus1 == 1)
						{
							Errors += Notification.GetFormattedString("DriveSupportReadBTDataError", Notification.GetFormattedString("optiStickName"),
								Notification.GetFormattedString("P2DriveNameInOptiStick"), Notification.GetFormattedString("DriveSupportReadBTErrReason2"));
						}
						else
						{
							Errors += Notification.GetFormattedString("DriveSupportReadBTDataError", Notification.GetFormattedString("optiStickName"),
								Notification.GetFormattedString("P2DriveNameInOptiStick"), Notification.GetFormattedString("DriveSupportReadBTErrReason1"));
						}
					}
				}
				else
				{
					// A failed P2 read returns false straight away. These paths leave before the
					// summary below, so the text added here is not shown by this method.
					if (res == DriveComms.commResult.NO_REPLY)
					{
						if (Errors != "")
							Errors += "\r\n";
						Errors += Notification.GetFormattedString("DriveSupportNoReplyFromOptiStick", Notification.GetFormattedString("optiStickName"));
						return false;
					}
					else
					{
						if (Errors != "")
							Errors += "\r\n";
						Errors += Notification.GetFormattedString("DriveSupportNoP2DataStoredOptiStick",
							Notification.GetFormattedString("optiStickName"), Notification.GetFormattedString("P2DriveNameInOptiStick"));
						return false;
					}
				}

				// Reached only when the P2 read succeeded. Any collected errors, including those
				// from the first read, are shown in one message.
				if (Errors != "")
				{
					Notification.ShowMessage("DriveSupportErrors", Errors);
				}

				return true;
			}
			finally
			{
				comms.Close();
			}
		}
		#region File Load/ Save

        /// <summary>
        /// get drive code based on name, for files with invalid serial
        /// </summary>
        /// <param name="name">drive name</param>
        /// <returns>drive code</returns>
        public int GetDriveCodeBasedOnName(string name)
        {
            // Returns the first definition with this driveID and a type code, parsed from hex, or
            // -1 when none matches.
            foreach (DriveDefinition definition in definitionList)
            {
                if (definition.driveID == name && definition.driveTypeCode != null)
                {
                    return ParseHexValue(definition.driveTypeCode);
                }
            }
            return -1;
        }

		/// <summary>
		/// XML namespace and embedded schema resource passed to XmlUtils.LoadXml when reading
		/// parameter files and the scope files of the scope loaders.
		/// </summary>
		protected readonly string PARAM_NAMESPACE = "http://www.elrivia.co.uk/ParamProgram.xsd";
		protected readonly string PARAM_SCHEMA = "DriveSupport.ParamProgram.xsd";

		/// <summary>
		/// Loads a parameters address from a file
		/// </summary>
		/// <param name="filename"> the relative path from the app to the location of the file</param>
		/// <param name="error">an error string </param>
		/// <param name="address"> The drive address</param>
		/// <returns> success or failure</returns>
		public bool LoadParameterSetAddressFromFile(string filename, out string error, out int address)
		{
			// address defaults to 1 and only changes once a definition is found.
			error = "";
            address = 1;
			XmlUtils xUtil = new XmlUtils();
			try
			{
				ParamProgram program = xUtil.LoadXml(filename, PARAM_NAMESPACE, PARAM_SCHEMA, typeof(ParamProgram)) as ParamProgram;

				if (program == null)
				{
					error = Notification.GetFormattedString("DriveSupportCantReadDataFile");
					return false;
				}

                // firmware and hardware validation check
                if (program.driveParameterSet.DriveCompanyName != null && program.driveParameterSet.DriveCompanyName != "")
                {
                    // A file with no company name skips the badge check; otherwise
                    // CheckFileBadgeInfo must accept the name.
                    if (!CheckFileBadgeInfo(program.driveParameterSet.DriveCompanyName))
                    {
                        error = Notification.GetFormattedString("DriveSupportFileBadgeNotMatch");
                        return false;
                    }
                }

                // Choosing the definition: the same driveID and firmware version are required. A
                // definition with the file's own file version wins at once; otherwise the highest
                // fileVersion above 0 is taken. Example: file version 3 against definitions with
                // versions 1, 4 and 2 picks 4, while a definition with version 3 would be picked
                // at once. Definitions with fileVersion 0 are chosen only on an exact match.
                DriveDefinition diffMatch = null;
                foreach (DriveDefinition definition in definitionList)
                {
                    if (definition.driveTypeCode != null && program.driveParameterSet.DriveType == definition.driveID
                        && program.driveParameterSet.DriveVersion == definition.firmwareVersion)
                    {
                        if (program.driveParameterSet.DriveFileVersion == definition.fileVersion)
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
                else
                {
                    Drive newDrive = null;
                    newDrive = new Drive(diffMatch, program.driveParameterSet.DriveCode, this, PowerType.kW, program.driveParameterSet.DriveSubCode);
                    newDrive.IsDriveCtrlModeHandled = this.IsDriveCtrlModeHandled;

                    // modbus device address check
                    if ((DriveSupport.ParseHexValue(diffMatch.driveTypeCode) & 0xF00F) == 0xF00F)
                    {
                        // For type codes with all the 0xF00F mask bits set, the address is kept in
                        // parameter group 2, number 27. The first value of that parameter is
                        // returned, or 63 when the file lacks it.
                        RangeParam commSetting = null;
                        foreach (object obj in program.driveParameterSet.Items)
                        {
                            if (obj is RangeParam && (obj as RangeParam).groupNum == 2 && (obj as RangeParam).paramNum == 27)
                            {
                                commSetting = (RangeParam)obj;
                                break;
                            }
                        }
                        if (commSetting == null)
                        {
                            address = 63;
                        }
                        else
                        {
                            address = (commSetting).currentValue[0];
                        }
                    }
                    else if (DriveSupport.ParseHexValue(diffMatch.driveTypeCode) >= 0x100)
                    {
                        // Other codes from 0x100 upward keep the address in group 5: parameter 2
                        // for type 0x1F00 and parameter 1 otherwise, again with 63 as the default.
                        RangeParam commSetting = null;
                        foreach (object obj in program.driveParameterSet.Items)
                        {
                            if (obj is RangeParam)
                            {
                                if (DriveSupport.ParseHexValue(diffMatch.driveTypeCode) == 0x1F00)
                                {
                                    if ((obj as RangeParam).groupNum != 5 || (obj as RangeParam).paramNum != 2)
                                        continue;
                                    commSetting = (RangeParam)obj;
                                    break;
                                }
                                else if ((obj as RangeParam).groupNum == 5 && (obj as RangeParam).paramNum == 1)
                                {
                                    commSetting = (RangeParam)obj;
                                    break;
                                }
                            }
                        }
                        if (commSetting == null)
                        {
                            address = 63;
                        }
                        else
                        {
                            address = (commSetting).currentValue[0];
                        }
                    }
                    else
                    {
                        // Lower type codes store the address in a composite parameter, and its low
                        // byte is taken. The loop does not stop, so the last composite parameter
                        // in the file wins; with none, address stays 1.
                        foreach (object obj in program.driveParameterSet.Items)
                        {
                            if (obj is CompositeParam)
                            {
                                CompositeParam commSetting = (CompositeParam)obj;
                                address = commSetting.currentValue & 0xFF;
                            }
                        }
                    }
                    return true;
                }
			}
			catch (Exception e)
			{
				// XmlUtils or file errors land here, with the exception text appended.
				error = Notification.GetFormattedString("DriveSupportCantReadDataFile") + e.Message;
				return false;
			}
		}

        /// <summary>
        /// Loads an project parameters address from a file
        /// </summary>
        /// <param name="filename"> the relative path from the app to the location of the file</param>
        /// <param name="error">an error string </param>
        /// <param name="address"> The drive address list</param>
        /// <returns> success or failure</returns>
        public bool LoadProjectParameterSetAddressFromFile(string filename, out string error, out List<int> address)
        {
            error = "";
            // One address is added per program in file order, so the list lines up with the
            // programs, except in the composite case below.
            address = new List<int>();
            XmlUtils xUtil = new XmlUtils();
            try
            {
                List<ParamProgram> programList = xUtil.LoadXml(filename, PARAM_NAMESPACE, PARAM_SCHEMA, typeof(List<ParamProgram>)) as List<ParamProgram>;

                if (programList == null)
                {
                    error = Notification.GetFormattedString("DriveSupportCantReadDataFile");
                    return false;
                }

                foreach (ParamProgram program in programList)
                {
                    // firmware and hardware validation check
                    if (program.driveParameterSet.DriveCompanyName != null && program.driveParameterSet.DriveCompanyName != "")
                    {
                        if (!CheckFileBadgeInfo(program.driveParameterSet.DriveCompanyName))
                        {
                            error = Notification.GetFormattedString("DriveSupportFileBadgeNotMatch");
                            return false;
                        }
                    }

                    DriveDefinition diffMatch = null;
                    foreach (DriveDefinition definition in definitionList)
                    {
                        if (definition.driveTypeCode != null && program.driveParameterSet.DriveType == definition.driveID
                            && program.driveParameterSet.DriveVersion == definition.firmwareVersion)
                        {
                            if (program.driveParameterSet.DriveFileVersion == definition.fileVersion)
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
                    else
                    {
                        // modbus device address check
                        if ((DriveSupport.ParseHexValue(diffMatch.driveTypeCode) & 0xF00F) == 0xF00F)
                        {
                            RangeParam commSetting = null;
                            foreach (object obj in program.driveParameterSet.Items)
                            {
                                if (obj is RangeParam && (obj as RangeParam).groupNum == 2 && (obj as RangeParam).paramNum == 27)
                                {
                                    commSetting = (RangeParam)obj;
                                    break;
                                }
                            }
                            if (commSetting == null)
                            {
                                // A missing address setting adds 0 here, where the single-file
                                // loader uses 63.
                                address.Add(0);
                            }
                            else
                            {
                                address.Add((commSetting).currentValue[0]);
                            }
                        }
                        else if (DriveSupport.ParseHexValue(diffMatch.driveTypeCode) >= 0x100)
                        {
                            RangeParam commSetting = null;
                            foreach (object obj in program.driveParameterSet.Items)
                            {
                                if (obj is RangeParam)
                                {
                                    if (DriveSupport.ParseHexValue(diffMatch.driveTypeCode) == 0x1F00)
                                    {
                                        if ((obj as RangeParam).groupNum != 5 || (obj as RangeParam).paramNum != 2)
                                            continue;
                                        commSetting = (RangeParam)obj;
                                        break;
                                    }
                                    else if ((obj as RangeParam).groupNum == 5 && (obj as RangeParam).paramNum == 1)
                                    {
                                        commSetting = (RangeParam)obj;
                                        break;
                                    }
                                }
                            }
                            if (commSetting == null)
                            {
                                address.Add(0);
                            }
                            else
                            {
                                address.Add((commSetting).currentValue[0]);
                            }
                        }
                        else
                        {
                            // Adds one entry per composite parameter found, so a program may
                            // contribute several addresses or none.
                            foreach (object obj in program.driveParameterSet.Items)
                            {
                                if (obj is CompositeParam)
                                {
                                    CompositeParam commSetting = (CompositeParam)obj;
                                    address.Add(commSetting.currentValue & 0xFF);
                                }
                            }
                        }
                    }
                }
				// If any program fails the badge or definition check, false is returned, and
				// addresses gathered before it stay in the list.
				return true;
			}
			catch (Exception e)
			{
				error = Notification.GetFormattedString("DriveSupportCantReadDataFile") + e.Message;
				return false;
			}
		}

		/// <summary>
		/// Loads a parameter list from a file
		/// </summary>
		/// <param name="filename"> The relative path to the file</param>
		/// <param name="error"> Any error that results from the operation</param>
		/// <param name="onlineDrive">The drive to save the file to, if it is null then a new drive is created</param>
		/// <returns>Success /Failure </returns>
		public bool LoadParameterSetFromFile(string filename, out string error, Drive onlineDrive)
		{
			error = "";
			XmlUtils xUtil = new XmlUtils();
			try
			{
				ParamProgram program = xUtil.LoadXml(filename, PARAM_NAMESPACE, PARAM_SCHEMA, typeof(ParamProgram)) as ParamProgram;

				if (program == null)
				{
					error = Notification.GetFormattedString("DriveSupportCantReadDataFile");
					return false;
				}

                // firmware and hardware validation check
                if (program.driveParameterSet.DriveCompanyName != null && program.driveParameterSet.DriveCompanyName != "")
                {
                    if (!CheckFileBadgeInfo(program.driveParameterSet.DriveCompanyName))
                    {
                        error = Notification.GetFormattedString("DriveSupportFileBadgeNotMatch");
                        return false;
                    }
                }

                // Uses the same definition choice as the address loaders, but definitions without
                // a type code are not excluded here.
                DriveDefinition diffMatch = null;
				foreach (DriveDefinition definition in definitionList)
				{
                    if (program.driveParameterSet.DriveType == definition.driveID
                        && program.driveParameterSet.DriveVersion == definition.firmwareVersion)
                    {
                        if (program.driveParameterSet.DriveFileVersion == definition.fileVersion)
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
				else
				{
					Drive d = null;
					// Without a target drive, a new one is built using the power unit stored in
					// the file; any value other than "HP" means kW.
					if (onlineDrive == null)
					{
						if (program.driveParameterSet.DrivePowerUnits == "HP")
						{
							d = new Drive(diffMatch, program.driveParameterSet.DriveCode, this, PowerType.HP, program.driveParameterSet.DriveSubCode);
                            d.IsDriveCtrlModeHandled = this.IsDriveCtrlModeHandled;
						}
						else
						{
							d = new Drive(diffMatch, program.driveParameterSet.DriveCode, this, PowerType.kW, program.driveParameterSet.DriveSubCode);
                            d.IsDriveCtrlModeHandled = this.IsDriveCtrlModeHandled;
						}
					}
					else
					{
						d = onlineDrive;
					}

					if (d == null)
					{
						error = Notification.GetFormattedString("DriveSupportCantCreateDrive");
						return false;
					}

                    // The address is captured before the data source is set and, when online,
                    // written back afterwards.
                    int oldAddress = d.Address;
                    d.DriveDataSource = DriveDataSource.NonNetwork;

					// Online, the file is applied only to a drive with the same drive code and
					// type, and the drive stays where it is in the list. Offline, the loaded drive
					// replaces any non-network drive at its address.
					if (IsOnline)
					{
						d.Address = oldAddress;

						// check drive code and type
						bool equalFlag = true;
						if (program.driveParameterSet.DriveCode != d.DriveCode)
							equalFlag = false;
						if (program.driveParameterSet.DriveType != d.DriveType)
							equalFlag = false;

						if (!equalFlag)
						{
							error = Notification.GetFormattedString("InvalidDriveMatchToFile");
							if (onlineDrive == null)
							{
								RemoveDriveInstance(ref d);
								if (_driveListChanged != null)
								{
									_driveListChanged();
								}
							}
							return false;
						}

						d.OpenParamSetFromXml(program);
					}
					else
					{
						d.OpenParamSetFromXml(program);

                        // Removing first keeps one non-network entry per address. When onlineDrive
                        // is already in the list, it is removed and re-added.
                        RemoveExistingDriveAtAddress(d.Address, d.DriveDataSource);
                        Drives.Add(d);

						if (_driveListChanged != null)
						{
							_driveListChanged();
						}
					}

					return true;
				}
			}
			catch (Exception e)
			{
				error = Notification.GetFormattedString("DriveSupportCantReadDataFile") + e.Message;
				return false;
			}
		}


        /// <summary>
        /// Loads a project parameter list from a file
        /// </summary>
        /// <param name="filename"> The relative path to the file</param>
        /// <param name="error"> Any error that results from the operation</param>
        /// <returns>Success /Failure </returns>
        public bool LoadProjectParameterSetFromFile(string filename, out string error)
        {
            error = "";
            XmlUtils xUtil = new XmlUtils();
            try
            {
                List<ParamProgram> programList = xUtil.LoadXml(filename, PARAM_NAMESPACE, PARAM_SCHEMA, typeof(List<ParamProgram>)) as List<ParamProgram>;

                if (programList == null)
                {
                    error = Notification.GetFormattedString("DriveSupportCantReadDataFile");
                    return false;
                }

                // Each program creates its own drive. A failure stops the loop and returns false,
                // while drives added for earlier programs stay in the list.
                foreach (ParamProgram program in programList)
                {
                    // firmware and hardware validation check
                    if (program.driveParameterSet.DriveCompanyName != null && program.driveParameterSet.DriveCompanyName != "")
                    {
                        if (!CheckFileBadgeInfo(program.driveParameterSet.DriveCompanyName))
                        {
                            error = Notification.GetFormattedString("DriveSupportFileBadgeNotMatch");
                            return false;
                        }
                    }

                    DriveDefinition diffMatch = null;
                    foreach (DriveDefinition definition in definitionList)
                    {
                        if (program.driveParameterSet.DriveType == definition.driveID
                            && program.driveParameterSet.DriveVersion == definition.firmwareVersion)
                        {
                            if (program.driveParameterSet.DriveFileVersion == definition.fileVersion)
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
                    else
                    {
                        Drive d = null;
                        if (program.driveParameterSet.DrivePowerUnits == "HP")
                        {
                            d = new Drive(diffMatch, program.driveParameterSet.DriveCode, this, PowerType.HP, program.driveParameterSet.DriveSubCode);
                            d.IsDriveCtrlModeHandled = this.IsDriveCtrlModeHandled;
                        }
                        else
                        {
                            d = new Drive(diffMatch, program.driveParameterSet.DriveCode, this, PowerType.kW, program.driveParameterSet.DriveSubCode);
                            d.IsDriveCtrlModeHandled = this.IsDriveCtrlModeHandled;
                        }

                        if (d == null)
                        {
                            error = Notification.GetFormattedString("DriveSupportCantCreateDrive");
                            return false;
                        }

                        d.DriveDataSource = DriveDataSource.NonNetwork;

                        d.OpenParamSetFromXml(program);

                        // Each drive replaces any non-network drive at its address, so two
                        // programs with the same address leave only the later one.
                        RemoveExistingDriveAtAddress(d.Address, d.DriveDataSource);
                        Drives.Add(d);

                        // DriveListChanged fires once per program loaded.
                        if (_driveListChanged != null)
                        {
                            _driveListChanged();
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                error = Notification.GetFormattedString("DriveSupportCantReadDataFile") + e.Message;
                return false;
            }
        }
        #endregion File Load/ Save
		#endregion Parameterising Mode
	}
}
