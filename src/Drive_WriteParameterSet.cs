using System;

namespace DriveSupport {
	/// <summary>
	/// The C# wrapper for the whole Drive Support DLL.
	/// Supports reading from a <see cref="Drive"/> or OptiStick device.
	/// Supports writing to a <see cref="Drive"/> or OptiStick device.
	/// </summary>
	public partial class Drive {
		/// <summary>
		/// For P1 drives the method checks that the PLC with which it is attached supports scope indexing. 
		/// Reading scope indexed data will fail if the PLC does not support scope indexing.
		/// </summary>
		/// <returns>
		/// <value>true</value> if the attached PLC supports scope indexing, <value>false</value> if not.
		/// </returns>
		public bool CheckScopeIndexUsageInPLC() {
			// Each method opens its own comms object and closes it in finally, so no connection
			// outlives a call, including early returns.
			DriveComms comms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
			try {
				// When no sync message is heard, every following request is sent with version
				// checking switched on.
				bool checkVersion = !comms.ListenForSyncMessage();
				int languageRegister;
				ReadParameterValue val;

				DriveComms.commResult result = comms.ReadPLCLanguageRegister(Address, out languageRegister, checkVersion);
				// An error reply counts as "PLC without scope indexing" and returns false quietly;
				// only a failed read shows a message.
				if (result == DriveComms.commResult.ERROR_REPLY) {
					return false;
				}

				if (result == DriveComms.commResult.SUCCESS) {
					// Bit 1 of the language register (mask 0x02) gates the follow-up read; with
					// the bit clear the answer is false without asking the drive.
					if ((languageRegister & 0x02) == 0x02) { // Indexing Enabled
						// Parameter group 6, number 10, index 0 decides the answer: any nonzero
						// value means indexing is usable.
						result = comms.ReadSingleParam(DriveComms.targetDevice.DRIVE, Address, 6, 10, 0, out val, checkVersion);
						if (result != DriveComms.commResult.SUCCESS) {
							Notification.ShowMessage("DriveCannotGetDriveInfoMsgBox");
							return false;
						}

						if (val.Value == 0) {
							return false;
						} else {
							return true;
						}

					} else {
						return false;
					}
				} else {
					Notification.ShowMessage("DriveCannotGetDriveInfoMsgBox");
					return false;
				}
			} finally {
				comms.Close();
			}
		}

		/// <summary>
		/// The method reads the inverter's maximum speed.
		/// </summary>
		/// <param name="address">The inverter communications address.</param>
		/// <param name="speed">The maximum speed in revolutions per minute read from the inverter.</param>
		/// <returns>
		/// <see cref="bool"/> indicating success or failure.
		/// </returns>
		public bool ReadDriveMaxSpeed(int address, out int speed) {
			DriveComms.targetDevice targetDeviceType = DriveComms.targetDevice.DRIVE;
			DriveComms comms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
			try {
				bool checkVersion = !comms.ListenForSyncMessage();

				// The out value is set to 0 before the read, so callers see 0 whenever false is
				// returned.
				speed = 0;
				DriveComms.commResult result = DriveComms.commResult.NO_REPLY;
				ReadParameterValue val;
				// Group 1, parameter 1, index 0 holds the maximum speed; the raw value is returned
				// unscaled.
				result = comms.ReadSingleParam(targetDeviceType, address, 1, 1, 0, out val, checkVersion);
				if (result != DriveComms.commResult.SUCCESS) {
					Notification.ShowMessage("DriveCannotGetDriveInfoMsgBox");
					return false;
				}
				speed = val.Value;

				return true;
			} finally {
				comms.Close();
			}
		}

		/// <summary>
		/// The method reads the inverter's maximum current.
		/// </summary>
		/// <param name="address">The inverter communications address.</param>
		/// <param name="current">The maximum current in 10ths of Amps read from the inverter.</param>
		/// <returns>
		/// <see cref="bool"/> indicating success or failure.
		/// </returns>
		public bool ReadDriveMaxCurrent(int address, out int current) {
			DriveComms.targetDevice targetDeviceType = DriveComms.targetDevice.DRIVE;
			DriveComms comms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
			try {
				bool checkVersion = !comms.ListenForSyncMessage();

				// Set to 0 first so the out value is defined on failure.
				current = 0;
				DriveComms.commResult result = DriveComms.commResult.NO_REPLY;
				ReadParameterValue val;
				// Group 1, parameter 8, index 0 holds the maximum current; the raw value is passed
				// through unchanged.
				result = comms.ReadSingleParam(targetDeviceType, address, 1, 8, 0, out val, checkVersion);
				if (result != DriveComms.commResult.SUCCESS) {
					Notification.ShowMessage("DriveCannotGetDriveInfoMsgBox");
					return false;
				}
				current = val.Value;

				return true;
			} finally {
				comms.Close();
			}
		}

		/// <summary>
		/// The method reads the inverter's discad info %3 ( pole pairs and scalings: mechanical, feedback).
		/// </summary>
		/// <param name="address">The inverter communications address.</param>
		/// <param name="driveDisplayValues">The values specific to the drive: mechanical - The load mechanical coupling 
		/// coefficient, mechanical divider 2 - The feedback divider where dis1: 1 == TENS, 2 == HUNDREDS feedback == (rpm * numpolepairs * 120)/fbdisplayscaling, feedback divider 1 - The feedback divider where dis1: 1 == DECS, 2 == UNITS, feedback divider 2 - The feedback divider where dis1: 1 == HUNDREDS feedback == (rpm * numpolepairs * 120)/fbdisplayscaling for User units 2 digits: 12.34 rpm, feedback divider 3 - The feedback divider where dis1: 1 == HUNDREDS, 2 == TENS, 3 == DECS and fbdivider3 == 4 feedback == (rpm * numpolepairs * 120)/ (4 * fbdisplayscaling) for User units 3 digits 1234.5 rpm, feedback divider 4 - The feedback divider where dis1: 1 == TENS feedback == (rpm * numpolepairs * 120)/fbdisplayscaling, feedback divider 5 - The feedback divider where dis1: 1 == DECS feedback == (rpm * numpolepairs * 120)/fbdisplayscaling, number of pole pairs - Number of pole pairs in the motor being used (default 0)).
		/// </param>
		/// <returns>
		/// <see cref="bool"/> indicating success or failure.
		/// </returns>
		public bool ReadDrivePolePairsAndScaling(int address, out int[] driveDisplayValues) {
			DriveComms.targetDevice targetDeviceType = DriveComms.targetDevice.DRIVE;
			DriveComms comms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
			try {
				// The sync result is ignored here, and DriveDisplayRequest takes no version flag,
				// so this read never depends on it.
				comms.ListenForSyncMessage();
				// The out array comes from DriveDisplayRequest as is; its length and order follow
				// that call, and on failure the caller must not rely on its contents.
				DriveComms.commResult result = comms.DriveDisplayRequest(targetDeviceType, address, out driveDisplayValues, null);

				if (result != DriveComms.commResult.SUCCESS) {
					Notification.ShowMessage("DriveCannotGetDriveInfoMsgBox");
					return false;
				}
				return true;
			} finally {
				comms.Close();
			}
		}

		/// <summary>
		/// Writes a parameter set from the currently open configuration set to an OptiStick.
		/// </summary>
		/// <param name="feedback">An object implementing <see cref="IProgressFeedback"/> to monitor the progress.</param>
		/// <param name="selectedDrive">The <see cref="Drive"/> whose power rating and units are written.</param>
		/// <param name="setAsUserDefault">A <see cref="bool">true/false</see> value indicating whether it's default setting should be changed to user or not.</param>
		/// <returns>
		/// <see cref="bool"/> indicating success or failure.
		/// </returns>
		/// <remarks>
		/// Opens a communications connection and writes the values to the OptiStick.
		/// Closes the connection when done.
		/// Error conditions may be produced that cause the method to return false and the open communications connection to be closed.
		/// </remarks>
		public bool WriteParameterSetToOptiStick(IProgressFeedback feedback, Drive selectedDrive, bool setAsUserDefault) {
			// The progress message is set before the port is opened so the user sees it during the
			// open.
			driveSupport.SetOpeningCommPortMessage(feedback);

			DriveComms comms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
			// A comms object that failed to open returns false with no message, and it is never
			// closed here because the try block is not entered.
			if (comms.CommsError) {
				return false;
			}
			try {
				int driveAddress;
				DriveComms.commResult result;
				int optistickVersion = 0;
				int groupIndex;
				int index;
				InfoMessage infoMessage;
				comms.ListenForSyncMessage();

				driveAddress = Address;
				infoMessage = new InfoMessage();

				// Only P2 definitions whose first parameter set allows bulk transfer use this
				// layout; everything else goes through the stick version check below.
				if (definition.paramSet[0].supportsBulkTransfer && definition.driveCommsProtocol == "P2") {
					// The frame is BULK_TRANSFER_SIZE words of drive image plus 16 extra words: a
					// 10 word header in front, the image checksum at BULK_TRANSFER_SIZE + 10, and
					// a whole-frame checksum in the last word.
					ushort[] bulkFrame = new ushort[BULK_TRANSFER_SIZE + 16];

					// The high byte of the type code goes in word 0 and the full code is truncated
					// to a ushort in word 2.
					bulkFrame[0] = (ushort)(DriveSupport.ParseHexValue(definition.driveTypeCode) >> 8);
					bulkFrame[1] = (ushort)driveCode;
					bulkFrame[2] = (ushort)DriveSupport.ParseHexValue(definition.driveTypeCode);
					// Firmware version is stored times 100, so version 1.23 becomes 123; words 3
					// and 5 carry the same value.
					bulkFrame[3] = (ushort)(definition.firmwareVersion * 100);
					bulkFrame[5] = (ushort)(definition.firmwareVersion * 100);
					// Word 7 holds the units flag (0 for kW, 1 otherwise) in its high byte and the
					// high byte of the power rating in its low byte; word 8 carries the low byte
					// of the rating shifted into its high byte.
					bulkFrame[7] = (ushort)(((selectedDrive.DrivePowerUnits == PowerType.kW ? 0 : 1) << 8) + (selectedDrive.PowerRating >> 8));		// Power + Hz, Power
					bulkFrame[8] = (ushort)((((int)selectedDrive.PowerRating) & 0xFF) << 8);

					// This flag decides whether parameters without a bulk index still get
					// visibility bits; it is true as soon as one group 0 parameter is hidden.
					bool firstGroupContainsHiddenParam = false;
					foreach (ParameterGroup paramGroup in driveParams) {
						if (paramGroup.GroupNumber == 0) {
							foreach (Parameter param in paramGroup.Params) {
								if (param.IsVisible) {
									continue;
								}
								firstGroupContainsHiddenParam = true;
								break;
							}
						}
					}
					foreach (ParameterGroup paramGroup in driveParams) {
						foreach (Parameter param in paramGroup.Params) {			// Write the parameter values
							// A bulk index of 0 means the parameter has no slot in the image, so
							// only its visibility can be recorded.
							if (param.BulkTransferIndex > 0) {
								// Signed values go through short first so that negative numbers
								// keep their two's complement bit pattern in the ushort word.
								if ((param is RangeParameter)) {						// This check needs to be added as there is no OO conversion from ushort to short
									if (((RangeParameter)param).IsSigned) {
										// All image offsets are shifted by 10 to skip the header;
										// the drive-only frame uses the same indices with no
										// offset.
										bulkFrame[10 + param.BulkTransferIndex] = (ushort)(short)param.InternalValue;
									} else {
										bulkFrame[10 + param.BulkTransferIndex] = (ushort)param.InternalValue;
									}
								} else {
									bulkFrame[10 + param.BulkTransferIndex] = (ushort)param.InternalValue;
								}

								// One hidden bit per parameter, 16 per word. For example, bulk
								// index 37 sets bit 5 of word VISIBILITY_START + 2; a set bit
								// means hidden. OR-ing keeps bits already set, so the frame must
								// start zeroed.
								groupIndex = BULK_TRANSFER_VISIBILITY_START + (param.BulkTransferIndex / 16);
								int val1 = (param.IsVisible ? 0 : 1) << ((param.BulkTransferIndex) % 16);
								bulkFrame[10 + groupIndex] |= (ushort)val1;

							} else if (firstGroupContainsHiddenParam) {
								// This word acts as a flag telling the target that group 0
								// visibility bits are present.
								bulkFrame[10 + BULK_TRANSFER_VISIBILITY_GROUP0_START] = 1;
								int val1 = ((param.IsVisible ? 0 : 1) << ((param.ParamNum - 1) % 16));
								// Parameters without a bulk index use their parameter number
								// instead. For example, ParamNum 17 gives word 273 + 1, bit 0.
								groupIndex = 273 + ((param.ParamNum - 1) / 16);
								bulkFrame[10 + groupIndex] |= (ushort)val1;
							}
						}
					}

					// The name area starts at word 290 of the whole frame and is 15 words long, so
					// it can hold up to 30 characters.
					index = 290;
					for (int i = 0; i < 15; i++) {							// Setting the drive's name to 0...
						bulkFrame[index + i] = 0;
					}
					int j = 0;
					// Two characters per word, the even one in the high byte. For example, "AB"
					// gives 0x4142. A name longer than 30 characters runs past the zeroed area,
					// and characters above 255 spill into the next byte.
					foreach (char c in DriveName) {							// Try to encode the name as a 0x00<2 ASCII characters>
						bulkFrame[index + j / 2] += (ushort)(c * ((j % 2) == 0 ? 256 : 1));
						j++;
					}

					// Checksum
					Int16 checkSum1 = 0;
					// The first checksum covers the image words only, from offset 10 up to
					// BULK_TRANSFER_SIZE + 10 exclusive, and wraps in 16 bits.
					for (int i = 10; i < BULK_TRANSFER_SIZE + 10; i++) {
						checkSum1 = (short)(checkSum1 + bulkFrame[i]);
					}
					// Stored as the one's complement of the 16 bit sum, and written before the
					// outer sum is taken so that the outer sum includes it.
					bulkFrame[BULK_TRANSFER_SIZE + 10] = (ushort)~checkSum1;

					Int16 checkSum2 = 0;
					// The outer checksum covers every word except the last, header included, so
					// any change to the header or image has to come before this loop.
					for (int i = 0; i < bulkFrame.Length - 1; i++) {
						checkSum2 = (short)(checkSum2 + bulkFrame[i]);
					}
					bulkFrame[bulkFrame.Length - 1] = (ushort)~checkSum2;

					result = comms.WriteBulkParams(DriveComms.targetDevice.OPTISTICK, driveAddress, bulkFrame, infoMessage, null, feedback);
					if (result != DriveComms.commResult.SUCCESS) {
						// A failed transfer after the user cancelled gets the cancel message
						// instead of the failure message.
						if (feedback.Cancel) {
							Notification.ShowMessage("DriveTransferCancelledMsgBox");
						} else {
							Notification.ShowMessage("OptiStickTransferFailedMsgBox", Notification.GetFormattedString("optiStickName"));
						}
						return false;
					}
				} else {
					// Non-P2 bulk paths depend on the stick's own version, so it is read first; a
					// failed read aborts with the stick transfer message.
					result = comms.ReadOptiStickInfo(out optistickVersion);
					if (result != DriveComms.commResult.SUCCESS) {
						Notification.ShowMessage("OptiStickTransferFailedMsgBox", Notification.GetFormattedString("optiStickName"));
						return false;
					}

					// Sticks at version 200 or above take a 128 word frame; older sticks take the
					// 96 word layout below.
					if (optistickVersion >= 200) {
						ushort[] bulkFrame = new ushort[2 * 64];
						int protocolIdCode = DriveSupport.ParseHexValue(definition.driveTypeCode);
						// E3 puts only the high byte of the type code in word 0; other protocols
						// write the full code truncated to 16 bits.
						bulkFrame[0] = (ushort)(definition.driveCommsProtocol == "E3" ? protocolIdCode >> 8 : protocolIdCode);
						bulkFrame[1] = (ushort)driveCode;
						bulkFrame[2] = (ushort)selectedDrive.PowerRating;
						bulkFrame[3] = (ushort)(definition.firmwareVersion * 100);
						bulkFrame[5] = (ushort)(definition.firmwareVersion * 100);
						// Word 7 packs the units flag into bit 0 and the user-default request into
						// bit 4. For example, a non-kW drive with setAsUserDefault set gives 0x11.
						bulkFrame[7] = (ushort)(((selectedDrive.DrivePowerUnits == PowerType.kW ? 0 : 1)) + (setAsUserDefault ? 1 << 4 : 0));
						// Type codes with top nibble 2 (0x2000 through 0x2FFF) put their low byte
						// in word 9; otherwise E3 writes 2 and other protocols write 0.
						bulkFrame[9] = (ushort)((protocolIdCode & 0xF000) == 8192 ? protocolIdCode & 0xFF : definition.driveCommsProtocol == "E3" ? 2 : 0);

						if (definition.driveCommsProtocol == "E3") {
							bool firstGroupContainsHiddenParam = false;
							foreach (ParameterGroup paramGroup in driveParams) {
								if (paramGroup.GroupNumber == 0) {
									foreach (Parameter param in paramGroup.Params) {
										if (param.IsVisible) {
											continue;
										}
										firstGroupContainsHiddenParam = true;
										break;
									}
								}
							}
							foreach (ParameterGroup paramGroup in driveParams) {		// Write the parameter values
								// Unlike the P2 layout, group 0 is skipped here, so its parameters
								// never write values or visibility bits on this path.
								if (paramGroup.GroupNumber != 0) {
									foreach (Parameter param in paramGroup.Params) {
										if (param.BulkTransferIndex > 0) {
											if ((param is RangeParameter)) {						// This check needs to be added as there is no OO conversion from ushort to short
												if (((RangeParameter)param).IsSigned) {
													bulkFrame[10 + param.BulkTransferIndex] = (ushort)(short)param.InternalValue;
												} else {
													bulkFrame[10 + param.BulkTransferIndex] = (ushort)param.InternalValue;
												}
											} else {
												bulkFrame[10 + param.BulkTransferIndex] = (ushort)param.InternalValue;
											}

											groupIndex = E3_VISIBILITY_START + (param.BulkTransferIndex / 16);
											int val1 = (param.IsVisible ? 0 : 1) << ((param.BulkTransferIndex) % 16);
											bulkFrame[10 + groupIndex] |= (ushort)val1;
										} else if (firstGroupContainsHiddenParam) {
											bulkFrame[10 + E3_VISIBILITY_GROUP0_START] = 1;
											int val1 = ((param.IsVisible ? 0 : 1) << ((param.ParamNum - 1) % 16));
											// Group 0 style visibility words start at 87 in the E3
											// layout, against 273 in P2.
											groupIndex = 87 + ((param.ParamNum - 1) / 16);
											bulkFrame[10 + groupIndex] |= (ushort)val1;
										}
									}
								}
							}

							// The name area starts at E3_NAME_START past the 10 word header and is
							// zeroed for 15 words, so it holds up to 30 characters.
							index = 10 + E3_NAME_START;
							for (int i = 0; i < 15; i++) {							// Setting the drive's name to 0...
								bulkFrame[index + i] = 0;
							}
							int j = 0;
							foreach (char c in DriveName) {							// Try to encode the name as a 0x00<2 ASCII characters>
								bulkFrame[index + j / 2] += (ushort)(c * ((j % 2) == 0 ? 256 : 1));
								j++;
							}
						} else {
							// The image begins one word after the header, at offset 11, and takes
							// parameter values one after another in group order with no index
							// table. Reordering groups or parameters changes where each value
							// lands.
							int firstGroupIndex = 10;

							firstGroupIndex++;
							foreach (ParameterGroup paramGroup in driveParams) {		// Write the parameter values
								if (paramGroup.GroupNumber != 0) {
									foreach (Parameter param in paramGroup.Params) {
										if ((param is RangeParameter)) {						// This check needs to be added as there is no OO conversion from ushort to short
											if (((RangeParameter)param).IsSigned) {
												bulkFrame[firstGroupIndex] = (ushort)(short)param.InternalValue;
											} else {
												bulkFrame[firstGroupIndex] = (ushort)param.InternalValue;
											}
										} else {
											bulkFrame[firstGroupIndex] = (ushort)param.InternalValue;
										}
										firstGroupIndex++;
									}
								}
							}
						}

						Int16 checkSum = 0;
						// The image checksum covers E3_BULK_TRANSFER_SIZE - 1 words from offset 10
						// and goes into the last image word, so that word is not part of its own
						// sum.
						for (int i = 10; i < 10 + E3_BULK_TRANSFER_SIZE - 1; i++) {			// Checksum start
							checkSum = (short)(checkSum + bulkFrame[i]);
						}
						bulkFrame[10 + E3_BULK_TRANSFER_SIZE - 1] = (ushort)~checkSum;		// Checksum value on finish
						checkSum = 0;

						for (int i = 0; i < bulkFrame.Length - 1; i++) {				// For the entire block checksum
							checkSum = (short)(checkSum + bulkFrame[i]);				// For each index that is not the checksum itself: checkSum = checkSum + bulkFrame[i]
						}
						bulkFrame[bulkFrame.Length - 1] = (ushort)~checkSum;			// Checksum value on finish /  ~, 1s complement

						result = comms.WriteBulkParams(DriveComms.targetDevice.OPTISTICK, driveAddress, bulkFrame, infoMessage, null, feedback);
						if (result != DriveComms.commResult.SUCCESS) {
							if (feedback.Cancel) {
								Notification.ShowMessage("DriveTransferCancelledMsgBox");
							} else {
								Notification.ShowMessage("OptiStickTransferFailedMsgBox", Notification.GetFormattedString("optiStickName"));
							}
							return false;
						}
					} else {
						// Older sticks get a 96 word frame carrying only header words 0 to 5 and
						// sequential values; the last word is the checksum, so values past word 94
						// would be overwritten by it.
						ushort[] bulkFrame = new ushort[96];
						int protocolIdCode = DriveSupport.ParseHexValue(definition.driveTypeCode);
						// For these type codes only the high byte is sent: codes whose low byte is
						// 242 or whose top nibble is 2.
						if ((protocolIdCode & 0xFF) == 242 || (protocolIdCode & 0xF000) == 8192)
							protocolIdCode = (protocolIdCode >> 8);
						bulkFrame[0] = (ushort)protocolIdCode;
						bulkFrame[1] = (ushort)driveCode;
						bulkFrame[2] = (ushort)selectedDrive.PowerRating;
						bulkFrame[3] = (ushort)(definition.firmwareVersion * 100);
						bulkFrame[5] = (ushort)(definition.firmwareVersion * 100);

						int firstGroupIndex = 10;

						firstGroupIndex++;
						foreach (ParameterGroup paramGroup in driveParams) {		// Write the parameter values
							if (paramGroup.GroupNumber != 0) {
								foreach (Parameter param in paramGroup.Params) {
									if ((param is RangeParameter)) {						// This check needs to be added as there is no OO conversion from ushort to short
										if (((RangeParameter)param).IsSigned) {
											bulkFrame[firstGroupIndex] = (ushort)(short)param.InternalValue;
										} else {
											bulkFrame[firstGroupIndex] = (ushort)param.InternalValue;
										}
									} else {
										bulkFrame[firstGroupIndex] = (ushort)param.InternalValue;
									}
									firstGroupIndex++;
								}
							}
						}

						Int16 checkSum = 0;
						for (int i = 0; i < bulkFrame.Length - 1; i++) {				// For the entire block checksum
							checkSum = (short)(checkSum + bulkFrame[i]);				// For each index that is not the checksum itself: checkSum = checkSum + bulkFrame[i]
						}
						bulkFrame[bulkFrame.Length - 1] = (ushort)~checkSum;			// Checksum value on finish /  ~, 1s complement

						result = comms.WriteBulkParams(DriveComms.targetDevice.OPTISTICK, driveAddress, bulkFrame, infoMessage, null, feedback);
						if (result != DriveComms.commResult.SUCCESS) {
							if (feedback.Cancel) {
								Notification.ShowMessage("DriveTransferCancelledMsgBox");
							} else {
								Notification.ShowMessage("OptiStickTransferFailedMsgBox", Notification.GetFormattedString("optiStickName"));
							}
							return false;
						}
					}

				}
				return true;
			} finally {
				comms.Close();
			}
		}

		/// <summary>
		/// Writes a parameter set from the currently open configuration set saving it to the selected drive.
		/// </summary>
		/// <param name="feedback">An object implementing <see cref="IProgressFeedback"/> to monitor the progress.</param>
		/// <returns>
		/// <see cref="bool"/> indicating success or failure.
		/// </returns>
		/// <remarks>
		/// Opens a communications connection and sends a status request to the drive.
		/// Varifies the drive information from the drive identification message and makes sure the drive code is the one expected.
		/// Checks that the drive status is one of: stopped, tripped or drive inhibit.
		/// Saves the values and closes the connection on success.
		/// Error conditions may be produced that cause the method to return false and the open communications connection to be closed.
		/// </remarks>
		public bool WriteParameterSetToDrive(IProgressFeedback feedback, int selectedAddress) {
			DriveComms.targetDevice targetDeviceType = DriveComms.targetDevice.DRIVE;
			driveSupport.SetOpeningCommPortMessage(feedback);
			DriveComms comms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
			if (comms.CommsError) {
				return false;
			}
			try {

				Boolean checkVersion = !comms.ListenForSyncMessage();
				int driveAddress = Address;
				DriveComms.commResult result;
				// Only addresses 1 to 63 override the stored Address; 0 or anything out of range
				// falls back to it.
				if (selectedAddress > 0 && selectedAddress <= 63) {
					driveAddress = selectedAddress;
				}
				InfoMessage infoMessage;

				// The handshake result is not checked directly; a failed handshake shows up as a
				// null or "Unknown" drive type below.
				int idMessage = comms.IDHandshakeMessageWithDriveType(targetDeviceType, driveAddress, checkVersion, 0, out result);
				int driveTypeNum = 0;
				bool encoderFound = false;
				string driveType = this.DriveSupport.GetDriveTypeBaseOnCode(idMessage, out encoderFound, out driveTypeNum);
				if (driveType == null || driveType == "Unknown") {
					Notification.ShowMessage("DriveCannotDetermineDriveTypeMsgBox");
					return false;
				}
				// The connected drive must be the same type as this object, so one type's
				// parameter set is never written to another.
				if (driveType != DriveType) {
					Notification.ShowMessage("DriveInvalidDriveTypeMsgBox");
					return false;
				}

				result = comms.ReadInfoMessage(targetDeviceType, driveAddress, out infoMessage, checkVersion);
				if (result != DriveComms.commResult.SUCCESS) {
					Notification.ShowMessage("DriveCannotGetDriveInfoMsgBox");
					return false;
				}
				// The size and info code in the info message must equal driveCode exactly.
				if (infoMessage.DriveSizeAndInfo != driveCode) {
					Notification.ShowMessage("DriveInvalidDriveCodeMsgBox");
					return false;
				}
				// An upgrade bound of 0 means "no range": the drive firmware must then match
				// firmwareVersion exactly, after both checks, with versions compared times 100.
				if (definition.upgradeMinFirmwareVersion == 0) {
					if (infoMessage.IOSoftVer < (definition.firmwareVersion * 100)) {
						Notification.ShowMessage("DriveOlderVersionMsgBox", infoMessage.IOSoftVer / 100f);
						return false;
					}
				} else {
					if (infoMessage.IOSoftVer < (definition.upgradeMinFirmwareVersion * 100)) {
						Notification.ShowMessage("DriveOlderVersionMsgBox", infoMessage.IOSoftVer / 100f);
						return false;
					}
				}

				if (definition.upgradeMaxFirmwareVersion == 0) {
					if (infoMessage.IOSoftVer > (definition.firmwareVersion * 100)) {
						Notification.ShowMessage("DriveNewerVersionMsgBox", infoMessage.IOSoftVer / 100f);
						return false;
					}
				} else {
					if (infoMessage.IOSoftVer > (definition.upgradeMaxFirmwareVersion * 100)) {
						Notification.ShowMessage("DriveNewerVersionMsgBox", infoMessage.IOSoftVer / 100f);
						return false;
					}
				}

				int driveSize;
				DriveComms.driveStatus status;
				// The drive must be stopped, tripped or inhibited before anything is written; any
				// other state ends with no write.
				result = comms.GetDriveStatus(targetDeviceType, driveAddress, out status, out driveSize, checkVersion);
				if (result != DriveComms.commResult.SUCCESS) {
					Notification.ShowMessage("DriveCannotGetDriveStatusMsgBox");
					return false;
				}

				switch (status) {
					case DriveComms.driveStatus.STOPPED:
					case DriveComms.driveStatus.TRIPPED:
					case DriveComms.driveStatus.DRIVE_INHIBIT:
						if (definition.paramSet[0].supportsBulkTransfer && definition.driveCommsProtocol == "P2") {
							// The drive frame has no header, so bulk indices address it directly
							// and the last word holds the checksum.
							ushort[] bulkFrame = new ushort[BULK_TRANSFER_SIZE];
							bool firstGroupContainsHiddenParam = false;
							foreach (ParameterGroup paramGroup in driveParams) {
								if (paramGroup.GroupNumber == 0) {
									foreach (Parameter param in paramGroup.Params) {
										if (param.IsVisible) {
											continue;
										}
										firstGroupContainsHiddenParam = true;
										break;
									}
								}
							}
							foreach (ParameterGroup paramGroup in driveParams) {
								foreach (Parameter param in paramGroup.Params) {			// Write the parameter values
									if (param.BulkTransferIndex > 0) {
										if ((param is RangeParameter)) {						// This check needs to be added as there is no OO conversion from ushort to short
											if (((RangeParameter)param).IsSigned) {
												bulkFrame[param.BulkTransferIndex] = (ushort)(short)param.InternalValue;
											} else {
												bulkFrame[param.BulkTransferIndex] = (ushort)param.InternalValue;
											}
										} else {
											bulkFrame[param.BulkTransferIndex] = (ushort)param.InternalValue;
										}

										int groupIndex = BULK_TRANSFER_VISIBILITY_START + (param.BulkTransferIndex / 16);
										int val1 = (param.IsVisible ? 0 : 1) << ((param.BulkTransferIndex) % 16);
										bulkFrame[groupIndex] |= (ushort)val1;

									} else if (firstGroupContainsHiddenParam) {
										bulkFrame[BULK_TRANSFER_VISIBILITY_GROUP0_START] = 1;
										int val1 = ((param.IsVisible ? 0 : 1) << ((param.ParamNum - 1) % 16));
										var groupIndex = 273 + ((param.ParamNum - 1) / 16);
										bulkFrame[groupIndex] |= (ushort)val1;
									}
								}
							}

							// The name area is not zeroed here; it relies on the freshly allocated
							// array being all zero.
							int index = BULK_TRANSFER_NAME_START;
							int j = 0;
							foreach (char c in DriveName) {							// Try to encode the name as a 0x00<2 ASCII characters>
								bulkFrame[index + j / 2] += (ushort)(c * ((j % 2) == 0 ? 256 : 1));
								j++;
							}
							// Checksum
							Int16 checkSum = 0;
							for (int i = 0; i < bulkFrame.Length - 1; i++) {
								checkSum = (short)(checkSum + bulkFrame[i]);
							}
							bulkFrame[bulkFrame.Length - 1] = (ushort)~checkSum;
							result = comms.WriteBulkParams(targetDeviceType, driveAddress, bulkFrame, infoMessage, null, feedback);
							if (result != DriveComms.commResult.SUCCESS) {
								if (feedback.Cancel) {
									Notification.ShowMessage("DriveTransferCancelledMsgBox");
								} else {
									Notification.ShowMessage("DriveTransferFailedMsgBox");
								}
								return false;
							}
						} else if (definition.paramSet[0].supportsBulkTransfer) {

							ushort[] bulkFrame = new ushort[E3_BULK_TRANSFER_SIZE];
							// This fills the ID field from the handshake result because the E3
							// info message does not supply it.
							infoMessage.DriveIDAndInfo = idMessage; // Because E3 didn't implement it

							bool firstGroupContainsHiddenParam = false;
							foreach (ParameterGroup paramGroup in driveParams) {
								if (paramGroup.GroupNumber == 0) {
									foreach (Parameter param in paramGroup.Params) {
										if (param.IsVisible) {
											continue;
										}
										firstGroupContainsHiddenParam = true;
										break;
									}
								}
							}
							foreach (ParameterGroup paramGroup in driveParams) {
								foreach (Parameter param in paramGroup.Params) {			// Write the parameter values
									if (param.BulkTransferIndex > 0) {
										if ((param is RangeParameter)) {						// This check needs to be added as there is no OO conversion from ushort to short
											if (((RangeParameter)param).IsSigned) {
												bulkFrame[param.BulkTransferIndex] = (ushort)(short)param.InternalValue;
											} else {
												bulkFrame[param.BulkTransferIndex] = (ushort)param.InternalValue;
											}
										} else {
											bulkFrame[param.BulkTransferIndex] = (ushort)param.InternalValue;
										}

										// E3 drive visibility counts from index 1: index 17 gives
										// word E3_VISIBILITY_START + 1, bit 0. The stick frame
										// above uses the index without subtracting 1, so the two
										// layouts differ.
										int groupIndex = E3_VISIBILITY_START + ((param.BulkTransferIndex - 1) / 16);
										int val1 = (param.IsVisible ? 0 : 1) << ((param.BulkTransferIndex - 1) % 16);
										bulkFrame[groupIndex] |= (ushort)val1;
									} else if (firstGroupContainsHiddenParam) {
										bulkFrame[E3_VISIBILITY_GROUP0_START] = 1;
										int val1 = ((param.IsVisible ? 0 : 1) << ((param.ParamNum - 1) % 16));
										var groupIndex = 87 + ((param.ParamNum - 1) / 16);
										bulkFrame[groupIndex] |= (ushort)val1;
									}
								}
							}

							int index = E3_NAME_START;
							int j = 0;
							foreach (char c in DriveName) {							// Try to encode the name as a 0x00<2 ASCII characters>
								bulkFrame[index + j / 2] += (ushort)(c * ((j % 2) == 0 ? 256 : 1));
								j++;
							}
							// Checksum
							Int16 checkSum = 0;
							for (int i = 0; i < bulkFrame.Length - 1; i++) {
								checkSum = (short)(checkSum + bulkFrame[i]);
							}
							bulkFrame[bulkFrame.Length - 1] = (ushort)~checkSum;
							result = comms.WriteBulkParams(targetDeviceType, driveAddress, bulkFrame, infoMessage, null, feedback);
							if (result != DriveComms.commResult.SUCCESS) {
								if (feedback.Cancel) {
									Notification.ShowMessage("DriveTransferCancelledMsgBox");
								} else {
									Notification.ShowMessage("DriveTransferFailedMsgBox");
								}
								return false;
							}
						} else {
							// Without BulkTransferIndex support
							int index = 0;
							int numParams = 0;
							// The progress maximum counts read-only parameters too, so the bar
							// still reaches its end although those parameters are skipped.
							feedback.Minimum = 0;

							foreach (ParameterGroup paramGroup in driveParams) {	// Sum number of parameters
								if (paramGroup.GroupNumber != 0) {
									numParams += paramGroup.Params.Length;
								}
							}
							feedback.Maximum = numParams;

							foreach (ParameterGroup paramGroup in driveParams) {
								if (paramGroup.GroupNumber != 0) {
									foreach (Parameter param in paramGroup.Params) {
										feedback.Current = index++;
										if (paramGroup.ShowGroupNumberInParameter()) {
											feedback.Message = Notification.GetFormattedString("DriveWritingParamPMsgfBox", paramGroup.GroupNumber, param.ParamNum);
										} else {
											feedback.Message = Notification.GetFormattedString("DriveWritingParamE2MsgfBox", param.ParamNum);
										}
										// Without bulk transfer, parameters are written one at a
										// time; DoEvents keeps the UI and progress updating during
										// the loop.
										System.Windows.Forms.Application.DoEvents();
										if (!param.IsReadOnly) {
											// The value is cast to short, so anything outside the
											// short range wraps.
											result = comms.WriteListSingleParam(targetDeviceType, driveAddress, paramGroup.GroupNumber, param.ParamNum, 0, (short)((Parameter)param).InternalValue, checkVersion);
											if (result != DriveComms.commResult.SUCCESS) {
												if (paramGroup.ShowGroupNumberInParameter()) {
													Notification.ShowMessage("DriveCannotWriteParamMsgBox", paramGroup.GroupNumber, param.ParamNum);
												} else {
													Notification.ShowMessage("DriveCannotWriteParamPMsgBox", paramGroup.GroupNumber, param.ParamNum);
												}
												return false;
											}
										}
									}
								}
							}
							// Write 0 values to any remaing parameters so that extra old paramters are overwritten
							if (numParams < 47 && DriveCommsProtocol == "E2") {
								// E2 drives expect 47 slots in group 2. The ones past numParams
								// are zeroed with up to 2 tries each, so values left over from a
								// larger set are cleared.
								for (int i = 0; i < 47 - numParams; i++) {
									result = DriveComms.commResult.NO_REPLY;
									for (int retry = 0; result != DriveComms.commResult.SUCCESS && retry < 2; retry++) {
										result = comms.WriteListSingleParam(targetDeviceType, driveAddress, 2, numParams + 1 + i, 0, 0, checkVersion);
									}
									if (result != DriveComms.commResult.SUCCESS) {
										Notification.ShowMessage("DriveCannotWriteParamPMsgBox", 0, 40);
										return false;
									}
								}
							}
						}
						// Every write path ends with this completion call. If it fails the command
						// returns false even though the values were already sent.
						result = comms.WriteListCompletion(targetDeviceType, driveAddress, checkVersion);
						if (result != DriveComms.commResult.SUCCESS) {
							Notification.ShowMessage("DriveCannotWriteParamSetCloseMsgBox");
							return false;
						}
						break;
					default:
						// Any other drive status refuses the write.
						Notification.ShowMessage("DriveNotStoppeOrTrippedMsgBox");
						return false;
				}
				return true;
			} finally {
				comms.Close();
			}
		}

		/// <summary>
		/// Checks that the drive status is one of: stopped, tripped or drive inhibit.
		/// Writes the hardcoded default to the drive and closes the connection on success.
		/// Error conditions may be produced that cause the method to return false and the open communications connection to be closed.
		/// </summary>
		/// <returns>
		/// <see cref="bool"/> indicating success or failure.
		/// </returns>
		public bool SetDefaultCmdToDrive(int selectedAddress, int cmd) {
			DriveComms.targetDevice targetDeviceType = DriveComms.targetDevice.DRIVE;
			DriveComms comms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
			if (comms.CommsError) {
				return false;
			}
			try {
				bool checkVersion = !comms.ListenForSyncMessage();
				int driveAddress = Address;
				DriveComms.commResult result;
				if (selectedAddress > 0 && selectedAddress <= 63) {
					driveAddress = selectedAddress;
				}

				DriveComms.driveStatus status;
				int driveSize;
				result = comms.GetDriveStatus(targetDeviceType, driveAddress, out status, out driveSize, checkVersion);
				if (result != DriveComms.commResult.SUCCESS) {
					Notification.ShowMessage("DriveCannotGetDriveStatusMsgBox");
					return false;
				}

				switch (status) {
					case DriveComms.driveStatus.STOPPED:
					case DriveComms.driveStatus.TRIPPED:
					case DriveComms.driveStatus.DRIVE_INHIBIT:
						// cmd 1 restores factory defaults and cmd 2 restores user defaults; any
						// other value returns false with no message and sends nothing.
						if (cmd == 1) {
							result = comms.FactoryDefaultDrive(driveAddress);
						} else if (cmd == 2) {
							result = comms.UserDefaultDrive(driveAddress);
						} else {
							return false;
						}
						// A failed default command returns false without showing a message.
						if (result != DriveComms.commResult.SUCCESS) {
							return false;
						}
						break;
					default:
						Notification.ShowMessage("DriveNotStoppeOrTrippedMsgBox");
						return false;
				}
				return true;

			} finally {
				comms.Close();
			}
		}

		/// <summary>
		/// Saves (cmd 0) or clears (cmd 1) the user defaults in a stopped, tripped or inhibited
		/// drive. Errors come back as text in errorMsg instead of a message box, and errorMsg is
		/// empty on success. Any other cmd sends nothing and still returns true.
		/// </summary>
		public bool UpdateUserDefaultCtrl(int selectedAddress, int cmd, out string errorMsg) {
			DriveComms.targetDevice targetDeviceType = DriveComms.targetDevice.DRIVE;
			DriveComms comms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
			// errorMsg is set before any return so the out parameter always holds a value.
			errorMsg = "";
			if (comms.CommsError) {
				errorMsg = Notification.FormatString("DriveCommunicationLost");
				return false;
			}

			try {
				bool checkVersion = !comms.ListenForSyncMessage();
				int driveAddress = Address;
				DriveComms.commResult result;
				if (selectedAddress > 0 && selectedAddress <= 63) {
					driveAddress = selectedAddress;
				}

				DriveComms.driveStatus status;
				int driveSize;
				result = comms.GetDriveStatus(targetDeviceType, driveAddress, out status, out driveSize, checkVersion);
				if (result != DriveComms.commResult.SUCCESS) {
					errorMsg = Notification.FormatString("DriveCannotGetDriveStatusMsgBox");
					return false;
				}
				switch (status) {
					case DriveComms.driveStatus.STOPPED:
					case DriveComms.driveStatus.TRIPPED:
					case DriveComms.driveStatus.DRIVE_INHIBIT:
						if (cmd == 0) {
							result = comms.SaveUserDefaultInDrive(driveAddress,checkVersion);
							if (result != DriveComms.commResult.SUCCESS) {
								errorMsg = Notification.FormatString("parameterSetUserParameterFailed");
								return false;
							}
						} else if (cmd == 1) {
							result = comms.ClearUserDefaultInDrive(driveAddress,checkVersion);
							if (result != DriveComms.commResult.SUCCESS) {
								errorMsg = Notification.FormatString("parameterClearUserParameterFailed");
								return false;
							}
						}
						break;
					default:
						errorMsg = Notification.FormatString("DriveNotStoppeOrTrippedMsgBox");
						return false;
				}
				return true;
			} finally {
				comms.Close();
			}
		}
	}
}
