/*
 * Reads parameter data from a drive at a given address and copies it into the Parameter objects
 * held in driveParams. Every method opens its own comms object from driveSupport and closes it in
 * a finally block. The full-list, group-0 and real-time reads pick one of three strategies: a bulk
 * transfer when the protocol is "P2", a bulk transfer with the E3 layout for other bulk-capable
 * sets, or one ReadSingleParam call per sub-parameter. The longer reads raise
 * numThreadsReadingFromDrive while they run and lower it in finally. They report their state
 * through flags such as DriveDataSource, ReadGroup0, ReadGroup1To9 and the
 * IsUpdate…Ongoing/Finished pairs, or through cached arrays for the current group.
 */
using System;
using System.Windows.Forms;
using System.Xml.XPath;

namespace DriveSupport
{
   public partial class Drive
   {
		/// <summary>
		/// Loads all non-group-0 parameters, plus PLC and scope trigger state, and returns true
		/// only when the chosen read path completes with SUCCESS. Exceptions are swallowed and
		/// reported as false. Cancelling through feedback also returns false, and any parameters
		/// already read keep their new values.
		/// </summary>
		public bool ReadParameterListFromDrive(int address, IProgressFeedback feedback)
		{
			bool readSuccessful = true;

			// The open-port message is set before the comms object is created, so the user sees
			// progress while the port opens.
			driveSupport.SetOpeningCommPortMessage(feedback);
			DriveComms comms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
			// This returns before the try block, so numThreadsReadingFromDrive is not touched and
			// finally does not run for a comms object that failed to open.
			if (comms.CommsError) {
				return false;
			}
			try {
				// Balanced by the decrement in finally, which runs on every return inside the try,
				// including cancel and error exits.
				numThreadsReadingFromDrive++;
				ReadParameterValue paramValue = null;
				// A sync message is sent with each request only when listening for one from the
				// drive did not succeed.
				bool sendSyncMsg = !comms.ListenForSyncMessage();
				DriveComms.commResult commsResult = DriveComms.commResult.NO_REPLY;

				int maximumValue = 0;
				int iCurrentValue = 0;
				// Feedback is optional here, but the bulk and single-read branches below set
				// feedback.Maximum without a null check.
				if (feedback != null) {
					feedback.Minimum = 0;
					feedback.Current = 0;
				}
				// The drive is asked about PLC presence only when the definition supports a PLC;
				// otherwise DriveHasPlc and DriveHasLockedPlc keep their earlier values.
				if (SupportsPlc) {
					bool hasPlc, hasLockedPlc;
					comms.HasPlc(DriveComms.targetDevice.DRIVE, address, out hasPlc, out hasLockedPlc);
					DriveHasPlc = hasPlc;
					DriveHasLockedPlc = hasLockedPlc;
				}
				// A null settings array clears both trigger flags rather than leaving the earlier
				// values in place.
				if (SupportsScope && SupportsScopeTriggerControl) {
					int[] triggerParams;
					comms.ReadTriggeredSetting(address, out triggerParams);
					if (triggerParams == null) {
						DriveHasTriggerData = false;
						DriveHasTriggerSetting = false;
					} else {
						// Trigger data is true when bit value 8 of element 5 is set and not all of
						// elements USER_PARAM_LENGTH, 12, 13 and 14 are positive. For example,
						// element 5 = 8 with element 12 = 0 gives true.
						DriveHasTriggerData = ((triggerParams[5] & 8) == 8 && !(triggerParams[USER_PARAM_LENGTH] > 0 &&
													triggerParams[12] > 0 && triggerParams[13] > 0 && triggerParams[14] > 0)) ? true : false;
						// A setting exists when any of bit values 2, 4 or 8 of element 5 is set
						// and at least one of the four user elements is positive. For example,
						// element 5 = 2 with element 13 = 1 gives true.
						DriveHasTriggerSetting = ((triggerParams[5] & 14) > 0 && (triggerParams[USER_PARAM_LENGTH] > 0 ||
													triggerParams[12] > 0 || triggerParams[13] > 0 || triggerParams[14] > 0)) ? true : false;
					}
				}


				// This is the bulk path for the "P2" protocol. One ReadBulkParams call fetches
				// BULK_TRANSFER_SIZE words, and every parameter is then filled from the array by
				// its BulkTransferIndex.
				if (definition.paramSet[0].supportsBulkTransfer && definition.driveCommsProtocol == "P2") {
					ReadParameterValue[] paramValues;

					commsResult = comms.ReadBulkParams(DriveComms.targetDevice.DRIVE, address, BULK_TRANSFER_SIZE, out paramValues, sendSyncMsg, feedback);
					// If the bulk read fails, no parameter is changed and DriveName keeps its
					// previous value.
					readSuccessful = (commsResult == DriveComms.commResult.SUCCESS);
					if (readSuccessful) {
						// The progress maximum counts parameters in every group, including group
						// 0.
						foreach (ParameterGroup group in driveParams) {
							maximumValue += group.Params.Length;
						}
						feedback.Maximum = maximumValue;

						// This first pass sets only the priority parameters. The second pass below
						// sets the others and the visibility of every parameter.
						foreach (ParameterGroup group in driveParams) {
							foreach (Parameter param in group.Params) {
								// read the priority parameters first
								if (param.BulkTransferPriority && param.BulkTransferIndex > 0) {
									if (param is RangeParameter) {
										if ((param as RangeParameter).IsSigned) {
											// The cast picks the interpretation of the 16-bit
											// word: a raw 0xFFFF becomes -1 for a signed range
											// parameter and 65535 for an unsigned one.
											param.SetInternalValue(0, (short)paramValues[param.BulkTransferIndex].Value);
										} else {
											param.SetInternalValue(0, (ushort)paramValues[param.BulkTransferIndex].Value);
										}
									} else {
										param.SetInternalValue(0, paramValues[param.BulkTransferIndex].Value);
									}
								}
							}
						}

						// Parameters with a BulkTransferIndex of 0 get no value from the bulk
						// array and only have their visibility updated, from a separate bitmap.
						foreach (ParameterGroup group in driveParams) {
							foreach (Parameter param in group.Params) {
								// read the bulk parameters
								if (param.BulkTransferIndex > 0) {
									// Priority parameters are skipped here because the first pass
									// already set them, but their visibility is still updated
									// below.
									if (!param.BulkTransferPriority) {
										if (param is RangeParameter) {
											if ((param as RangeParameter).IsSigned) {
												param.SetInternalValue(0, (short)paramValues[param.BulkTransferIndex].Value);
											} else {
												param.SetInternalValue(0, (ushort)paramValues[param.BulkTransferIndex].Value);
											}
										} else {
											param.SetInternalValue(0, paramValues[param.BulkTransferIndex].Value);
										}
									}
									// Visibility bits start at BULK_TRANSFER_VISIBILITY_START, 16
									// per word, and a clear bit means visible. For example,
									// BulkTransferIndex 20 reads word START+1, bit 4.
									param.IsVisible = (((paramValues[BULK_TRANSFER_VISIBILITY_START + (param.BulkTransferIndex/16)].Value >> (param.BulkTransferIndex % 16)) & 0x01) == 0);
								} else {
									// The group-0 visibility bitmap is applied only when its first
									// word is nonzero; otherwise these parameters keep their
									// current visibility.
									if(paramValues[BULK_TRANSFER_VISIBILITY_GROUP0_START].Value != 0) {
										// Bits are indexed by ParamNum - 1. For example, ParamNum
										// 17 reads word 273+1, bit 0.
										param.IsVisible = (((paramValues[273 + ((param.ParamNum - 1) / 16)].Value >> ((param.ParamNum - 1) % 16)) & 0x01) == 0);
									}
								}
							}
						}
						// Each of the 15 name words holds two characters, one from the quotient
						// and one from the remainder by the same divisor. Zero characters are
						// skipped, so the name has at most 30 characters and gaps close up.
						var name = new System.Text.StringBuilder();
						for(int index = 0; index < 15; index++) {
							char ch = (char)(paramValues[BULK_TRANSFER_NAME_START + index].Value / BULK_TRANSFER_VISIBILITY_START);
							if(ch != (char)0) name.Append(ch);
							ch = (char)(paramValues[BULK_TRANSFER_NAME_START + index].Value % BULK_TRANSFER_VISIBILITY_START);
							if(ch != (char)0) name.Append(ch);
						}
						
						DriveName = name.ToString();
					}
				} else if(definition.paramSet[0].supportsBulkTransfer) {
					// E3
					ReadParameterValue[] e3paramValues;
					
					// This is the E3 bulk path. It has the same two-pass structure as the "P2"
					// path, but with E3_BULK_TRANSFER_SIZE and E3 offsets.
					commsResult = comms.ReadBulkParams(DriveComms.targetDevice.DRIVE, address, E3_BULK_TRANSFER_SIZE, out e3paramValues, sendSyncMsg, feedback);
					readSuccessful = (commsResult == DriveComms.commResult.SUCCESS);
					if(readSuccessful) {
						foreach(ParameterGroup group in driveParams) {
							maximumValue += group.Params.Length;
						}
						feedback.Maximum = maximumValue;
						
						foreach(ParameterGroup group in driveParams) {
							foreach(Parameter param in group.Params) {
								// read the priority parameters first
								if(param.BulkTransferPriority && param.BulkTransferIndex > 0) {
								if (param is RangeParameter) {
									if ((param as RangeParameter).IsSigned) {
										param.SetInternalValue(0, (short)e3paramValues[param.BulkTransferIndex].Value);
									} else {
										param.SetInternalValue(0, (ushort)e3paramValues[param.BulkTransferIndex].Value);
									}
								} else {
									param.SetInternalValue(0, e3paramValues[param.BulkTransferIndex].Value);
								}
								}
							}
						}
						
						foreach(ParameterGroup group in driveParams) {
							foreach(Parameter param in group.Params) {
								// read the bulk parameters
								if(param.BulkTransferIndex > 0) {
									if (!param.BulkTransferPriority) {
										if (param is RangeParameter) {
											if ((param as RangeParameter).IsSigned) {
												param.SetInternalValue(0, (short)e3paramValues[param.BulkTransferIndex].Value);
											} else {
												param.SetInternalValue(0, (ushort)e3paramValues[param.BulkTransferIndex].Value);
											}
										} else {
											param.SetInternalValue(0, e3paramValues[param.BulkTransferIndex].Value);
										}
									}
									// Unlike the "P2" layout, E3 visibility bits are indexed by
									// BulkTransferIndex - 1, so index 1 is bit 0 of the first word
									// and index 17 is bit 0 of the next word.
									param.IsVisible = (((e3paramValues[E3_VISIBILITY_START + ((param.BulkTransferIndex-1)/16)].Value >> ((param.BulkTransferIndex-1) % 16)) & 0x01) == 0);
								} else {
									if(e3paramValues[E3_VISIBILITY_GROUP0_START].Value != 0) {
										// This is the E3 counterpart of the group-0 bitmap at
										// offset 87, applied only when its first word is nonzero.
										param.IsVisible = (((e3paramValues[87 + ((param.ParamNum-1) / 16)].Value >> ((param.ParamNum-1) % 16)) & 0x01) == 0);
									}
								}
							}
						}
						var name = new System.Text.StringBuilder();
						for(int index = 0; index < 15; index++) {
							char ch = (char)(e3paramValues[E3_NAME_START + index].Value / BULK_TRANSFER_VISIBILITY_START);
							if(ch != (char)0) name.Append(ch);
							ch = (char)(e3paramValues[E3_NAME_START + index].Value % BULK_TRANSFER_VISIBILITY_START);
							if(ch != (char)0) name.Append(ch);
						}
						
						DriveName = name.ToString();
					}
				} else {
					// Without bulk transfer, every sub-parameter outside group 0 is read
					// individually. The progress maximum counts parameters, not sub-parameters.
					int numberOfParams = 0;
					foreach (ParameterGroup group in driveParams) {
						// do not read group0 from drive
						if (group.GroupNumber != 0) {
							numberOfParams += group.Params.Length;
						}
					}

					feedback.Maximum = numberOfParams;
					// This pass reads only the BulkTransferPriority parameters, so they are loaded
					// before the rest.
					foreach (ParameterGroup group in driveParams) {
						if (group.GroupNumber == 0) {
							continue;
						}
						foreach (Parameter param in group.Params) {
							// read the priority parameters first
							if (param.BulkTransferPriority) {
								// Pumping the message loop lets the UI repaint and lets a Cancel
								// request on feedback be seen between parameters.
								System.Windows.Forms.Application.DoEvents();
								if (feedback != null && feedback.Cancel) {
									return false;
								}
								// Each sub-parameter is a separate request, with its index passed
								// as the sub-index.
								for (int i = 0; i < param.NumSubParams; i++) {
									commsResult =
										comms.ReadSingleParam(DriveComms.targetDevice.DRIVE, address,
																group.GroupNumber, param.ParamNum, i, out paramValue, sendSyncMsg);
									// The first failed read shows a message, with the group number
									// when the group displays it, and aborts the whole method.
									if (commsResult != DriveComms.commResult.SUCCESS) {
										
										if (group.ShowGroupNumberInParameter()) {
											Notification.ShowMessage("DriveCannotReadShowGroupMsgBox", group.GroupNumber, param.ParamNum);
										} else {
											Notification.ShowMessage("DriveCannotReadMsgBox", param.ParamNum);
										}
										return false;
									} else {
										// Range parameters also receive max, min, display symbol
										// and boundary from the reply; other parameters receive
										// only the value, as a short.
										if(param is RangeParameter) {
											if((param as RangeParameter).IsSigned) {
												(param as RangeParameter).SetInternalMax(i, (short)paramValue.Max);
												(param as RangeParameter).SetInternalMin(i, (short)paramValue.Min);
												(param as RangeParameter).SetInternalValue(i, (short)paramValue.Value);			
											} else {
												(param as RangeParameter).SetInternalMax(i, (ushort)paramValue.Max);
												(param as RangeParameter).SetInternalMin(i, (ushort)paramValue.Min);
												(param as RangeParameter).SetInternalValue(i, (ushort)paramValue.Value);
											}
											(param as RangeParameter).SetSymbol(i, (byte)paramValue.DisplaySymbol);
											(param as RangeParameter).SetBoundary(i, (byte)paramValue.Boundary);
										} else {
											param.SetInternalValue(i, (short)paramValue.Value);
										}
									}
								}
								// Progress advances once per parameter, after all its
								// sub-parameters are read.
								iCurrentValue++;
								if (feedback != null) {
									feedback.Current = iCurrentValue;
								}
							}
						}
					}
					// This second pass reads the non-priority parameters group by group and shows
					// the group name as the progress message.
					foreach (ParameterGroup group in driveParams) {
						if (group.GroupNumber == 0) {
							continue;
						}
						if (feedback != null) {
							feedback.Message = Notification.GetFormattedString("DriveFeedbackGroup", group.GroupName);
						}
						foreach (Parameter param in group.Params) {
							if (!param.BulkTransferPriority) {
								System.Windows.Forms.Application.DoEvents();
								if (feedback != null && feedback.Cancel) {
									return false;
								}
								for (int i = 0; i < param.NumSubParams; i++) {
									commsResult =
										comms.ReadSingleParam(DriveComms.targetDevice.DRIVE, address,
																group.GroupNumber, param.ParamNum, i, out paramValue, sendSyncMsg);
									if (commsResult != DriveComms.commResult.SUCCESS) {
										
										if (group.ShowGroupNumberInParameter()) {
											Notification.ShowMessage("DriveCannotReadShowGroupMsgBox", group.GroupNumber, param.ParamNum);
										} else {
											Notification.ShowMessage("DriveCannotReadMsgBox", param.ParamNum);
										}
										return false;
									} else {
										if (param is RangeParameter) {
											if ((param as RangeParameter).IsSigned) {
												(param as RangeParameter).SetInternalMax(i, (short)paramValue.Max);
												(param as RangeParameter).SetInternalMin(i, (short)paramValue.Min);
												(param as RangeParameter).SetInternalValue(i, (short)paramValue.Value);
											} else {
												(param as RangeParameter).SetInternalMax(i, (ushort)paramValue.Max);
												(param as RangeParameter).SetInternalMin(i, (ushort)paramValue.Min);
												(param as RangeParameter).SetInternalValue(i, (ushort)paramValue.Value);
											}
											(param as RangeParameter).SetSymbol(i, (byte)paramValue.DisplaySymbol);
											(param as RangeParameter).SetBoundary(i, (byte)paramValue.Boundary);
										} else {
											param.SetInternalValue(i, (short)paramValue.Value);
										}
									}
								}
								iCurrentValue++;
								if (feedback != null) {
									feedback.Current = iCurrentValue;
								}
							} 
						}
					}

				}
				// Mark that drive data is from network comms
				isDefaultOnlineData = false;
				// isDefaultOnlineData is cleared even when the read failed, but the Network source
				// and ReadGroup1To9 are set only on success.
				if (readSuccessful) {
					DriveDataSource = DriveDataSource.Network;
					ReadGroup1To9 = true;
				}
				return readSuccessful;
			}
			catch {
				return false;
			}
			finally {
				numThreadsReadingFromDrive--;
				comms.Close();
			}
		}
      
      /// <summary>
      /// Reads the locally held parameters into the Parameter objects. On "P2" bulk drives these
      /// are every parameter with BulkTransferIndex 0, in any group; otherwise they are the
      /// parameters of group 0. Unlike the full-list read, there is no catch here, so exceptions
      /// propagate after finally has closed comms and lowered the counter.
      /// </summary>
      public bool ReadParameterGroup0FromDrive(int address, IProgressFeedback feedback)
      {
         bool readSuccessful = true;
         
         driveSupport.SetOpeningCommPortMessage(feedback);
         DriveComms comms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
         try {
         	 numThreadsReadingFromDrive++;
             ReadParameterValue paramValue = null;
             // The same sync decision as in the full read: a sync message is sent only when no
             // sync message was heard.
             bool sendSyncMsg = !comms.ListenForSyncMessage();
             DriveComms.commResult commsResult = DriveComms.commResult.NO_REPLY;
             int iCurrentValue = 0;
             
             if (feedback != null) {
				 feedback.Minimum = 0;
				 feedback.Current = 0;
			 }
			 
			 // On "P2" bulk drives the bulk transfer does not carry parameters with
			 // BulkTransferIndex 0, so they are read one sub-parameter at a time across all
			 // groups.
			 if (definition.paramSet[0].supportsBulkTransfer && definition.driveCommsProtocol == "P2") {
			 	feedback.Current = 0;
			 	int maximumValue = 0;
				
				foreach (ParameterGroup group in driveParams) {
					foreach (Parameter param in group.Params) {
						if (param.BulkTransferIndex == 0) {
							// Here the progress maximum counts sub-parameters, matching the
							// feedback.Current++ after each single read.
							maximumValue += param.NumSubParams;
						}
					}
				}
				
				feedback.Maximum = maximumValue;
			 
				foreach (ParameterGroup group in driveParams) {
					// The error counter is reset for each group and after every success, so only
					// three consecutive failures within one group abort the read.
					int commsErrorCount = 0;
					
					foreach (Parameter param in group.Params) {
						if (feedback != null && feedback.Cancel) {
							return false;
						}
						// read the local parameters only
						if(param.BulkTransferIndex == 0) {
							for (int i = 0; i < param.NumSubParams; i++) {
								
								// The message shows the group number and a two-digit parameter
								// number, such as "Reading P3-07" for parameter 7 in group 3.
								feedback.Message = string.Format("Reading P{0}-{1:D2}", group.GroupNumber, param.ParamNum);
								
								commsResult = comms.ReadSingleParam(DriveComms.targetDevice.DRIVE, address, group.GroupNumber, param.ParamNum, i, out paramValue, sendSyncMsg);
								feedback.Current++;
								// readSuccessful is overwritten by every read, so the return value
								// and the Network flag follow the last sub-parameter read.
								readSuccessful = (commsResult == DriveComms.commResult.SUCCESS);
								
								if (readSuccessful) {
									commsErrorCount = 0;
									if (param is RangeParameter) {
										if ((param as RangeParameter).IsSigned) {
											(param as RangeParameter).SetInternalMax(i, (short)paramValue.Max);
											(param as RangeParameter).SetInternalMin(i, (short)paramValue.Min);
											(param as RangeParameter).SetInternalValue(i, (short)paramValue.Value);
										} else {
											(param as RangeParameter).SetInternalMax(i, (ushort)paramValue.Max);
											(param as RangeParameter).SetInternalMin(i, (ushort)paramValue.Min);
											(param as RangeParameter).SetInternalValue(i, (ushort)paramValue.Value);
										}
										(param as RangeParameter).SetSymbol(i, (byte)paramValue.DisplaySymbol);
										(param as RangeParameter).SetBoundary(i, (byte)paramValue.Boundary);
									} else {
										param.SetInternalValue(i, (short)paramValue.Value);
									}
								} else {
									// The first and second consecutive failures are tolerated and
									// that sub-parameter keeps its old value; the third returns
									// false.
									if(++commsErrorCount > 2) {
										return false;
									}
								}
							}
						}
					}
				}
			 } else {
			 	
			 	// Other drives read only group 0, and any single failed read shows a message and
			 	// aborts.
			 	int numberOfParams = 0;
			 	
				foreach (ParameterGroup group in driveParams) {
					// read only group0 from drive
					if (group.GroupNumber == 0) {
						numberOfParams += group.Params.Length;
					}
				}

				feedback.Maximum = numberOfParams;

				foreach (ParameterGroup group in driveParams) {
					// read only group0 from drive
					if (group.GroupNumber != 0) {
						continue;
					}
					if (feedback != null) {
						feedback.Message = Notification.GetFormattedString("DriveFeedbackGroup", group.GroupName);
					}

					foreach (Parameter param in group.Params) {
						// The message loop is pumped before each parameter so Cancel can take
						// effect between parameters.
						System.Windows.Forms.Application.DoEvents();
						if (feedback != null && feedback.Cancel) {
							return false;
						}
						for (int i = 0; i < param.NumSubParams; i++) {
							commsResult = 
								comms.ReadSingleParam(DriveComms.targetDevice.DRIVE, address, 
								                      group.GroupNumber, param.ParamNum, i, out paramValue, sendSyncMsg);
							if (commsResult != DriveComms.commResult.SUCCESS) {
								
								if (group.ShowGroupNumberInParameter()) {
									Notification.ShowMessage("DriveCannotReadShowGroupMsgBox", group.GroupNumber, param.ParamNum);
								} else {
									Notification.ShowMessage("DriveCannotReadMsgBox", param.ParamNum);
								}
								return false;
							} else {
								if (param is RangeParameter) {
									if ((param as RangeParameter).IsSigned) {
										(param as RangeParameter).SetInternalMax(i, (short)paramValue.Max);
										(param as RangeParameter).SetInternalMin(i, (short)paramValue.Min);
										(param as RangeParameter).SetInternalValue(i, (short)paramValue.Value);
									} else {
										(param as RangeParameter).SetInternalMax(i, (ushort)paramValue.Max);
										(param as RangeParameter).SetInternalMin(i, (ushort)paramValue.Min);
										(param as RangeParameter).SetInternalValue(i, (ushort)paramValue.Value);
									}
									(param as RangeParameter).SetSymbol(i, (byte)paramValue.DisplaySymbol);
									(param as RangeParameter).SetBoundary(i, (byte)paramValue.Boundary);
								} else {
									param.SetInternalValue(i, (short)paramValue.Value);
								}
							}
						}
						// Progress counts parameters here, in line with the numberOfParams maximum
						// computed from group 0.
						iCurrentValue++;
						if (feedback != null) {
							feedback.Current = iCurrentValue;
						}
					}
				}
			 }
			 // Mark that drive data is from network comms
			 isDefaultOnlineData = false;
			 // On success the data is marked as coming from the network and group 0 is flagged as
			 // loaded.
			 if(readSuccessful) {
                DriveDataSource = DriveDataSource.Network;
                ReadGroup0 = true;
			 }
             return readSuccessful;
         } finally {
         	numThreadsReadingFromDrive--;
            comms.Close();
         }
      }

      /// <summary>
      /// Reads the user PLC parameter definitions and applies them to the PLC parameters of group
      /// 1. This applies only on "P2" bulk drives; other drives return true without any request.
      /// </summary>
      public bool ReadUserPLCParametersFromDrive(int address, IProgressFeedback feedback)
      {
         bool readSuccessful = true; 
         
		 driveSupport.SetOpeningCommPortMessage(feedback);
         DriveComms comms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
         try {
             numThreadsReadingFromDrive++;
             bool sendSyncMsg = !comms.ListenForSyncMessage();
             DriveComms.commResult commsResult = DriveComms.commResult.NO_REPLY;

             if (feedback != null) {
				 feedback.Minimum = 0;
				 feedback.Current = 0;
			 }
             
             if (definition.paramSet[0].supportsBulkTransfer && definition.driveCommsProtocol == "P2") {
             	int numberOfParams;
				ReadParameterValue[] paramValues;
             	
             	// ReadUserPLCParams returns how many user PLC parameters the drive defines,
             	// together with one descriptor per parameter.
             	commsResult = comms.ReadUserPLCParams(address, OLEDCodes, out numberOfParams, out paramValues, sendSyncMsg, feedback);
             	readSuccessful = (commsResult == DriveComms.commResult.SUCCESS);

             	if (readSuccessful) {
             		// The count is stored even when it is zero, so UserPLCParam reflects the
             		// drive's current definition.
             		UserPLCParam = numberOfParams;
             		if(numberOfParams > 0) {
						feedback.Maximum = numberOfParams;
             			foreach (ParameterGroup group in driveParams) {
             				if (group.GroupNumber == 1) {
             					foreach (Parameter param in group.Params) {
             						if (param.IsPLCParam) {
             							// User PLC parameters are numbered from 15, and descriptor
             							// k belongs to ParamNum 15 + k. With 3 defined, parameters
             							// 15 to 17 are shown and 18 onward are hidden.
             							if(param.ParamNum <= 14 + numberOfParams) {
										if (param is RangeParameter) {
											(param as RangeParameter).IsSigned = paramValues[param.ParamNum - 15].SignFlag;
											(param as RangeParameter).InternalMax = paramValues[param.ParamNum - 15].Max;
											(param as RangeParameter).InternalMin = paramValues[param.ParamNum - 15].Min;
											(param as RangeParameter).Units = param.GetPlcParamUnit(paramValues[param.ParamNum - 15].Unit);
											// An empty description from the drive keeps the
											// existing short description.
											if(paramValues[param.ParamNum - 15].Description != "") {
												(param as RangeParameter).ShortDescription = paramValues[param.ParamNum - 15].Description;
											}
											(param as RangeParameter).DecimalPlaces = paramValues[param.ParamNum - 15].Decimal;
										} else if (param is ListParameter) {
											if (paramValues[param.ParamNum - 15].Description != "") {
												(param as ListParameter).ShortDescription = paramValues[param.ParamNum - 15].Description;
											}
										}
										// ShowPLCParam is set for every PLC parameter within the
										// count, whether or not it is a range or list parameter.
										param.ShowPLCParam = true;
             							} else {
											param.ShowPLCParam = false;
             							}
             						}
             					}
             				}
             			}
             		}
             	}
             	
             	// readSuccessful is false at this point, so an ERROR_REPLY turns into a true
             	// return, with UserPLCParam and the parameters left unchanged.
             	if(commsResult == DriveComms.commResult.ERROR_REPLY) {
             		// No user plc
             		readSuccessful = true;
             	}
             	return readSuccessful;
             } else {
             	// Returns successful for softplc drives without support for user plc parameters
             	return true;
             }
         } catch {
         	// Any exception, including one from indexing the descriptor array, ends as false after
         	// finally has run.
         	return false;
         } finally {
         	numThreadsReadingFromDrive--;
            comms.Close();
         }
      }
      
      /// <summary>
      /// Polls the group-0 parameters marked RealTimeUpdate and stores their values without writing
      /// them back to the drive. It signals progress through IsUpdateGroup0Ongoing/Finished and
      /// clears CommsThreadOngoing when done.
      /// </summary>
      public void UpdateRealTimeParametersFromDrive()
      {
		 int commsErrorCount = 0;
		 // The two flags are set before comms opens, and every exit path resets them: the early
		 // return sets them directly and the other paths go through finally.
		 IsUpdateGroup0Ongoing = true;
		 IsUpdateGroup0Finished = false;
         DriveComms comms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
         // This path returns before the counter is raised, so it clears the three flags itself
         // instead of relying on finally.
         if (comms.CommsError) {
             IsUpdateGroup0Finished = true;
             IsUpdateGroup0Ongoing = false;
             CommsThreadOngoing = false;
             return;
         }
		try {
            bool sendSynMsg = !comms.ListenForSyncMessage();
			int driveAddress = Address;
			// By default, three consecutive failures mark real-time comms as lost.
			int commsErrorThreshold = 2;
            DriveComms.commResult commsResult;
			ReadParameterValue paramValue = null;
			bool readSuccessful = true;
			int numberOfParameters = 0;
			// The count covers sub-parameters, because the threshold below depends on how many
			// reads one poll makes.
			foreach (ParameterGroup group in driveParams) {
				if (group.GroupNumber == 0) {
					foreach (Parameter param in group.Params) {
						if (param.RealTimeUpdate) {
							for (int i = 0; i < param.NumSubParams; i++) {
								numberOfParameters++;
							}
						}
					}
				}
			}
			// The counter is raised only after counting, but finally lowers it on every exit from
			// the try.
			numThreadsReadingFromDrive++;
			foreach (ParameterGroup group in driveParams) {
				if (group.GroupNumber == 0) {
					foreach (Parameter param in group.Params) {
						if (param.RealTimeUpdate) {
							for (int i = 0; i < param.NumSubParams; i++) {
								System.Windows.Forms.Application.DoEvents();
								// Disconnecting ends the poll between sub-parameters, and finally
								// still runs.
								if (!isConnected) return;
								commsResult =
									comms.ReadSingleParam
									(DriveComms.targetDevice.DRIVE, driveAddress, 
									 group.GroupNumber, param.ParamNum, i, out paramValue, sendSynMsg);
								readSuccessful = commsResult == DriveComms.commResult.SUCCESS;
								if (!readSuccessful) {
									commsErrorCount++;
									// When a poll makes only one or two reads, the threshold drops
									// to 1. For example, with 2 reads, the second consecutive
									// failure clears IsRealtimeCommsOngoing instead of the third.
									if (numberOfParameters <= commsErrorThreshold && numberOfParameters > 0) {
										commsErrorThreshold = 1;
									}
									// The counter restarts after the flag is cleared, so another
									// full run of failures is needed before it is cleared again.
									if (commsErrorCount > commsErrorThreshold) {
										IsRealtimeCommsOngoing = false;
										commsErrorCount = 0;
									}
								} else {
									IsRealtimeCommsOngoing = true;
									commsErrorCount = 0;
									readSuccessful &= (commsResult == DriveComms.commResult.SUCCESS);
									if (readSuccessful) {
										// Values go through the NoWriteToDrive setters, so a
										// polled value is stored locally and is not sent back to
										// the drive.
										if (param is RangeParameter) {
											if ((param as RangeParameter).IsSigned) {
												(param as RangeParameter).SetInternalMax(i, (short)paramValue.Max);
												(param as RangeParameter).SetInternalMin(i, (short)paramValue.Min);
												(param as RangeParameter).SetInternalValueNoWriteToDrive(i, (short)paramValue.Value);
											} else {
												(param as RangeParameter).SetInternalMax(i, (ushort)paramValue.Max);
												(param as RangeParameter).SetInternalMin(i, (ushort)paramValue.Min);
												(param as RangeParameter).SetInternalValueNoWriteToDrive(i, (ushort)paramValue.Value);
											}
										} else {
											param.SetInternalValueNoWriteToDrive(i, (short)paramValue.Value);
										}
									} else {
										Notification.ShowMessage("DriveCommunicationLost");
										IsConnected = false;
										return;
									}
								}
							}
						}
					}
				}
			}
		} finally {
			IsUpdateGroup0Finished = true;
			IsUpdateGroup0Ongoing = false;
			numThreadsReadingFromDrive--;
			CommsThreadOngoing = false;
            comms.Close();
		}
      }

      /// <summary>
      /// Refreshes the current group for live display, or first performs a pending single-parameter
      /// write. Bulk results are cached whole in ParamListFromDrive or paramFromDriveE3;
      /// per-parameter results are cached in paramFromDriveE2.
      /// </summary>
      public void UpdateParamListFromConnectedDrive()
      {
		int commsErrorCount = 0;
		IsUpdateCurrentGroupFinished = false;
		IsUpdateCurrentGroupOngoing = true;
		DriveComms comms = null;
		try {
			// The counter is raised before comms is created, so the decrement in finally stays
			// balanced even when the CommsError return is taken.
			numThreadsReadingFromDrive++;
			comms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
			if (comms.CommsError) {
				return;
			}
			int driveAddress = Address;
			DriveComms.commResult commsResult;
			ReadParameterValue paramValue = null;
			bool sendSyncMsg = !comms.ListenForSyncMessage();

			// A pending write takes precedence over reading. Nothing is read in this call, and the
			// caches are cleared so the next call fetches fresh values.
			if (UpdateValueToDrive) {
				SendParamFlag = true;
				// SendParamFlag is set just before the write. If the write fails, the method
				// returns and UpdateValueToDrive stays true, so the write is attempted again on
				// the next call.
				if(!WriteSingleParameterToDrive(CurrentParam, CurrentParamSubIndex, CurrentParamValue)) {
					// Stop realtime reading if write command fails
					return;
				}
				// Writing parameter 12 while group index 1 is current also refreshes the terminal
				// status.
				if(CurrentParam.ParamNum == 12 && CurrentGroupIndex == 1) {
					UpdateTerminalStatus(comms, sendSyncMsg);
				}
				ParamListFromDrive = null;
				paramFromDriveE3 = null;
				paramFromDriveE2 = null;
				UpdateValueToDrive = false;
			} else {
				// On "P2" bulk drives the terminal status and the whole current group are read in
				// one bulk request.
				if (definition.paramSet[0].supportsBulkTransfer && definition.driveCommsProtocol == "P2") {
					UpdateTerminalStatus(comms, sendSyncMsg);
					ReadParameterValue[] paramValues;
					commsResult =
						comms.ReadBulkParamsByGroupIndex
						(DriveComms.targetDevice.DRIVE, driveAddress, BULK_TRANSFER_SIZE, 
						 CurrentGroupIndex, out paramValues, sendSyncMsg);
					// Only NO_REPLY and COMMS_LOSS mark real-time comms as lost; any other reply,
					// including an error reply, counts as the drive still responding.
					if (commsResult == DriveComms.commResult.NO_REPLY ||
						commsResult == DriveComms.commResult.COMMS_LOSS) {
						IsRealtimeCommsOngoing = false;
					} else {
						IsRealtimeCommsOngoing = true;
					}
					bool readSuccessful = commsResult == DriveComms.commResult.SUCCESS;
					// UpdateValueToDrive is checked again after the transfer. If it became true
					// during the read, the array is not published and the previous cache stays.
					if(readSuccessful && !UpdateValueToDrive) {
						ParamListFromDrive = paramValues;
					}
				} else if (definition.paramSet[0].supportsBulkTransfer) {
					// On E3 bulk drives the group is read without a terminal status request.
					ReadParameterValue[] e3paramValues;
					commsResult = comms.ReadBulkParamsByGroupIndex(
										DriveComms.targetDevice.DRIVE, driveAddress, 
										E3_BULK_TRANSFER_SIZE, CurrentGroupIndex, out e3paramValues, sendSyncMsg);
					if (commsResult == DriveComms.commResult.NO_REPLY ||
						commsResult == DriveComms.commResult.COMMS_LOSS) {
						IsRealtimeCommsOngoing = false;
					} else {
						IsRealtimeCommsOngoing = true;
					}
					bool readSuccessful = commsResult == DriveComms.commResult.SUCCESS;
					if(readSuccessful && !UpdateValueToDrive) {
						paramFromDriveE3 = e3paramValues;
					}
				} else {
					// Without bulk transfer, each sub-parameter of the current group is read and
					// stored in parameter order.
					UpdateTerminalStatus(comms, sendSyncMsg);
					int index = 0;
					int numberOfParams = 0;
										
					// Count number of parameters in current group
					foreach(ParameterGroup group in driveParams) {
						if(group.GroupNumber == CurrentGroupIndex) {
							foreach(Parameter param in group.Params) {
								for(int i = 0; i < param.NumSubParams; i++) {
									numberOfParams++;
								}
							}
						}
					}
					
					// The array has one slot per sub-parameter. A failed read leaves its slot
					// null.
					paramFromDriveE2 = new ReadParameterValue[numberOfParams];
					
				
					foreach (ParameterGroup group in driveParams) {
						if (group.GroupNumber == CurrentGroupIndex) {
							foreach (Parameter param in group.Params) {
								System.Windows.Forms.Application.DoEvents();
								for (int i = 0; i < param.NumSubParams; i++) {
									commsResult = comms.ReadSingleParam(DriveComms.targetDevice.DRIVE, driveAddress, 
									                      group.GroupNumber, param.ParamNum, i,
									                      out paramValue, sendSyncMsg);

										if (commsResult != DriveComms.commResult.SUCCESS) {
											commsErrorCount++;
											// After three consecutive failures real-time comms is
											// marked as lost and the count restarts.
											if (commsErrorCount > 2) {
												IsRealtimeCommsOngoing = false;
												commsErrorCount = 0;
											}
										} else {
											if (group.GroupNumber == CurrentGroupIndex) {
												IsRealtimeCommsOngoing = true;
												commsErrorCount = 0;
												paramFromDriveE2[index] = paramValue;
												CurrentUpdateGroupIndex = group.GroupNumber;
											}
										}
									// index advances on failures too, so slot k always belongs to
									// the k-th sub-parameter. For example, a failure on the second
									// read leaves slot 1 null and the third read still goes to
									// slot 2.
									index++;
								}
							}
						}
					}
				}
			}
         } catch {
         } finally {
         	// finally always marks the group update finished and clears CommsThreadOngoing,
         	// including after the swallowed exceptions and early returns above.
         	IsUpdateCurrentGroupFinished = true;
            IsUpdateCurrentGroupOngoing = false;
            numThreadsReadingFromDrive--;
			CommsThreadOngoing = false;
            if (comms != null) {
				comms.Close();
			}
         }
      }

		/// <summary>
		/// Reads the terminal status only when IsDriveCtrlModeHandled is set. A failed read keeps
		/// the previous TerminalStatus.
		/// </summary>
		private void UpdateTerminalStatus(DriveComms comms, bool sendSynMsg)
		{
			if (IsDriveCtrlModeHandled) {
				DriveComms.commResult commsResult;
				int termStatus = 0;
				commsResult =
					comms.ReadTerminalStatus
					(DriveComms.targetDevice.DRIVE, Address, 
					 out termStatus, sendSynMsg);
				if(commsResult == DriveComms.commResult.SUCCESS) {
					TerminalStatus = termStatus;
				}
			}
		}

      /// <summary>
      /// Reads the drive status and control registers into status and shows a message on failure.
      /// This call does not touch numThreadsReadingFromDrive.
      /// </summary>
      public bool ReadDriveStatusAndRegister(int address, out int[] status)
      {
		 DriveComms.targetDevice device = DriveComms.targetDevice.DRIVE;
		  
         DriveComms comms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
         if (comms.CommsError) {
             // The out parameter must be assigned before returning, so a comms error yields a
             // zero-filled array of USER_PARAM_LENGTH.
             status = new int[USER_PARAM_LENGTH];
             return false;
         }
         try {
            bool sendSyncMsg = !comms.ListenForSyncMessage();
			DriveComms.commResult commsResult = comms.ReadDriveStatusAndControlRegisters(device, address, out status, sendSyncMsg);
            // On a failed read, status holds whatever ReadDriveStatusAndControlRegisters assigned.
            if (commsResult != DriveComms.commResult.SUCCESS) {
               Notification.ShowMessage("DriveCannotGetDriveInfoMsgBox");
               return false;
            }
            return true;
         } finally {
            comms.Close();
         }
      }

		/// <summary>
		/// Reads sub-index 0 of parameter 10 in group 1 and reduces it to 0 or 1. The unit is -1
		/// when the read fails.
		/// </summary>
		public bool ReadDriveSpeedUnit(int address, out int unit)
		{
			DriveComms.targetDevice device = DriveComms.targetDevice.DRIVE;
			
			DriveComms comms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
			try {
				bool sendSyncMsg = !comms.ListenForSyncMessage();
				
				// unit is assigned before the request so the out parameter is set on the failure
				// path too.
				unit = -1;
				
				DriveComms.commResult commsResult;
				ReadParameterValue paramValue;
				commsResult = comms.ReadSingleParam(device, address, 1, 10, 0, out paramValue, sendSyncMsg);
				if(commsResult != DriveComms.commResult.SUCCESS) {
					Notification.ShowMessage("DriveCannotGetDriveInfoMsgBox");
					return false;
				}
				// Any nonzero value maps to 1. For example, a raw value of 3 gives unit 1 and a
				// raw 0 gives 0.
				unit = (paramValue.Value == 0) ? 0 : 1;
				return true;
			} finally {
				comms.Close();
			}
		}
     
   }
}
