/*
 * Copies parameter values from one in-memory drive model to another, writes a single parameter to
 * a live drive over a comms link, resets values to defaults, and saves the parameter set as
 * fixed-width text or compressed XML. CopyParameters picks one of three copy schemes from the
 * drive definitions. It reads the source values into a flat ushort buffer, then writes the
 * target's parameters from it, using CheckValidFlag to reject unacceptable values and
 * ChangeValueWhileCopyParam to rescale between drive classes. WriteSingleParameterToDrive checks
 * drive code, firmware and status before writing and closes its comms object in a finally block.
 * SaveParamSet and ExportParamSet build their content through SaveParamSetToXml and
 * ParamSetDataForExport.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.CodeDom.Compiler;
using System.Media;
using Microsoft.CSharp;
using System.Xml.Serialization;

namespace DriveSupport
{
	#region Drive Class

	public partial class Drive
	{
		/// <summary>
		/// Changes targetDrive's parameters in place and returns it, or returns null when the
		/// firmware rule below refuses the copy. The scheme depends on this drive's own definition,
		/// not sourceDrive's. With bulk transfer and the "P2" protocol it uses the P2 layout. With
		/// bulk transfer on both this and the target definition it uses the E3 layout. Otherwise it
		/// uses the per-sub-parameter table. Group 0 is skipped in every scheme.
		/// </summary>
		public Drive CopyParameters(Drive targetDrive, Drive sourceDrive, IProgressFeedback feedback)
		{
			driveSupport.SetOpeningCommPortMessage(feedback);

            // Drives count as similar when their power ratings differ by a factor strictly between
            // 1 and 2.1 in either direction and the 0x0f00 bits of their drive codes match. Source
            // 1.0 with target 2.0 passes (2.0 < 2.1 and 2.0 > 1.0); target 2.2 fails. Equal
            // ratings fail both tests, so identical drives rely on the DriveCode equality checks
            // further on.
            bool similarDrive = false;
            if (((targetDrive.PowerRating < ((sourceDrive.PowerRating) * 2.1)) && (targetDrive.PowerRating > (sourceDrive.PowerRating)))
                || ((targetDrive.PowerRating > ((sourceDrive.PowerRating) / 2.1)) && (targetDrive.PowerRating < (sourceDrive.PowerRating))))
            {
                if ((targetDrive.DriveCode & (0x0f00)) == (sourceDrive.DriveCode & (0x0f00)))
                {
                    similarDrive = true;
                }
            }

			if (definition.paramSet[0].supportsBulkTransfer && definition.driveCommsProtocol == "P2")
			{
				// The copy is refused with a message and null when the source type code is 0x1200
				// and either drive's firmware is 3.2 or lower; no target parameter has been
				// changed at that point.
				if (sourceDrive.DriveTypeCode == 0x1200)
				{
					if (targetDrive.DriveFirmwareVersion <= 3.2m || sourceDrive.DriveFirmwareVersion <= 3.2m)
					{
						Notification.ShowMessage("DriveCopyParamSetForbid");
						return null;
					}
				}

				// bulkArray holds each value at its BulkTransferIndex, plus hidden-flag bit words
				// from BULK_TRANSFER_VISIBILITY_START. bulkValid marks the slots the source
				// filled. The five per-slot arrays keep user parameter definitions indexed by
				// ParamNum minus paramSize.
				ushort[] bulkArray = new ushort[BULK_TRANSFER_SIZE];
				bool[] bulkValid = new bool[BULK_TRANSFER_SIZE];
				string[] name = new string[USER_PARAM_LENGTH];
				bool[] flag = new bool[USER_PARAM_LENGTH];
				int[] dec = new int[USER_PARAM_LENGTH];
				bool[] sign = new bool[USER_PARAM_LENGTH];
				string[] units = new string[USER_PARAM_LENGTH];
				int[] max = new int[USER_PARAM_LENGTH];
				// paramSize is the ParamNum of the first user parameter slot: ParamNum 16 maps to
				// slot 0, ParamNum 20 to slot 4.
				ushort paramSize = (ushort)16;
				int driveParametersToCopy = 0;
				// The progress maximum counts every source parameter outside group 0, while
				// position later advances once per target parameter processed in the two write
				// passes.
				foreach (ParameterGroup g in sourceDrive.driveParams)
					if (g.GroupNumber != 0)
						driveParametersToCopy += g.Params.Length;

				feedback.Minimum = 0;
				feedback.Maximum = driveParametersToCopy;
				feedback.Message = Notification.GetFormattedString("DriveCopyParamSet");

				int position = 0;

				// READ THE SOURCE DRIVE PARAMS -------------------------------
				// Put all the drive parameters in an array
				foreach (ParameterGroup g in sourceDrive.driveParams)
				{
					if (g.GroupNumber != 0)
					{
						foreach (Parameter p in g.Params)
						{
							if (p is RangeParameter)
							{
								RangeParameter rp = p as RangeParameter;
								if (rp.IsSigned)
								{
									// Signed values are stored as their 16-bit two's-complement
									// pattern, so -5 becomes 65531 here and turns back into -5
									// when cast to short on write.
									bulkArray[(p.BulkTransferIndex)] = (ushort)((short)p.InternalValue);
									bulkValid[p.BulkTransferIndex] = true;
								}
								else
								{
									bulkArray[(p.BulkTransferIndex)] = (ushort)p.InternalValue;
									bulkValid[p.BulkTransferIndex] = true;
								}

								// Also need to read user parameters
								if (rp.IsPLCParam)
								{
									// Description, display flag, decimal places, sign and maximum
									// are kept so the second write pass can rebuild the target's
									// user parameter definitions, not only their values.
									name[rp.ParamNum - paramSize] = rp.ShortDescription;
									flag[rp.ParamNum - paramSize] = rp.ShowPLCParam;
									dec[rp.ParamNum - paramSize] = rp.DecimalPlaces;
									sign[rp.ParamNum - paramSize] = rp.IsSigned;
									units[rp.ParamNum - paramSize] = rp.Units;
									max[rp.ParamNum - paramSize] = rp.InternalMax;
								}
							}
							else
							{
								bulkArray[(p.BulkTransferIndex)] = (ushort)p.InternalValue;
								bulkValid[p.BulkTransferIndex] = true;
							}
							// Pack the parameters visibility info during copying
							int visibilityByte = BULK_TRANSFER_VISIBILITY_START + (p.BulkTransferIndex / 16);
							// A hidden parameter sets bit BulkTransferIndex % 16 of word
							// BULK_TRANSFER_VISIBILITY_START + BulkTransferIndex / 16; visible
							// ones leave it clear. Index 37 sets bit 5 of the third visibility
							// word. The |= keeps bits already set by other parameters sharing that
							// word.
							ushort visibilityBit = (ushort)((p.IsVisible ? 0 : 1) << (p.BulkTransferIndex % 16));
							bulkArray[visibilityByte] |= (ushort)visibilityBit;
						}
					}
				}

				// WRITE THE COPIED PARAMETER VALUES TO THE TARGET DRIVE
				// Priority parameters are copied before all other parameters.
				foreach (ParameterGroup g in targetDrive.driveParams)
				{
					if (g.GroupNumber != 0)
					{
						foreach (Parameter p in g.Params)
						{
                            if (p.BulkTransferPriority)
                            {
                                // A parameter is written when it is marked copyable or when the
                                // drives share a drive code or are similar; otherwise only the
                                // SameAsSource check below runs.
                                if (p.CanCopyParam || targetDrive.DriveCode == sourceDrive.DriveCode || similarDrive)
                                {
                                    // Index 0 means no bulk slot, so such parameters are neither
                                    // written nor counted in progress, though their highlight can
                                    // still be cleared below.
                                    if (p.BulkTransferIndex > 0)
                                    {
                                        feedback.Current = position;
                                        if (bulkValid[p.BulkTransferIndex])
                                        {
                                            ushort finalset = 0;
                                            // Parameters flagged CopyAndChangeValue are rescaled
                                            // between drive classes first; a value that then fails
                                            // CheckValidFlag leaves the target's current value
                                            // untouched.
                                            if (p.CopyAndChangeValue)
                                            {
                                                finalset = ChangeValueWhileCopyParam(p.DriveCode, sourceDrive.DriveCode, bulkArray[(p.BulkTransferIndex)]);
                                            }
                                            else
                                            {
                                                finalset = bulkArray[(p.BulkTransferIndex)];
                                            }
                                            // Check every value against the target parameter's range instead of copying it blindly.
                                            
                                            if (CheckValidFlag(p, finalset))
                                            {
                                                if (p.IsSigned)
                                                    p.SetInternalValue(0, (short)(finalset));
                                                else
                                                    p.SetInternalValue(0, (finalset));
                                            }
                                        }
                                        position++;
                                    }

                                    // Highlighting is cleared only for same-code or similar
                                    // drives; for other pairs HighlightCopiedParam keeps whatever
                                    // state it had.
                                    if (targetDrive.DriveCode == sourceDrive.DriveCode || similarDrive)
                                    {
                                        p.HighlightCopiedParam = false;
                                    }
                                }
                                else
                                {
                                    // For parameters that are not copied, SameAsSource is set only
                                    // when the target's default equals the source value; it is
                                    // never set back to false here.
                                    if (!p.CanCopyParam && p.InternalDefaultValue == bulkArray[(p.BulkTransferIndex)])
                                    {
                                        p.SameAsSource = true;
                                    }
                                }
                            }
						}
					}
				}

				// Finally, copy parameters that may need scaling
				foreach (ParameterGroup g in targetDrive.driveParams)
				{
					if (g.GroupNumber != 0)
					{
						foreach (Parameter p in g.Params)
						{
							if (p.BulkTransferIndex > 0)
							{
								// This pass skips the value write for priority parameters already
								// handled. It still clears their highlight and restores their
								// visibility, since those steps sit outside the priority test.
								if (p.CanCopyParam || targetDrive.DriveCode == sourceDrive.DriveCode || similarDrive)
								{
									if (!p.BulkTransferPriority)
									{
										feedback.Current = position;

                                        // User parameter definitions are restored before the value
                                        // is checked, so CheckValidFlag tests against the copied
                                        // sign and maximum. Signed user parameters get the
                                        // symmetric range -max..max and unsigned ones 0..max; a
                                        // signed max of 500 gives -500..500.
                                        if (p is RangeParameter)
                                        {
                                            RangeParameter rp = p as RangeParameter;
                                            if (rp.IsPLCParam)
                                            {
                                                rp.ShortDescription = name[rp.ParamNum - paramSize];
                                                rp.ShowPLCParam = flag[rp.ParamNum - paramSize];
                                                rp.DecimalPlaces = dec[rp.ParamNum - paramSize];
                                                rp.IsSigned = sign[rp.ParamNum - paramSize];
                                                rp.Units = units[rp.ParamNum - paramSize];
                                                if (rp.IsSigned)
                                                {
                                                    rp.InternalMax =  max[rp.ParamNum - paramSize];
                                                    rp.InternalMin = -max[rp.ParamNum - paramSize];
                                                }
                                                else
                                                {
                                                    rp.InternalMax = max[rp.ParamNum - paramSize];
                                                    rp.InternalMin = 0;
                                                }
                                            }
                                        }

										if (bulkValid[p.BulkTransferIndex])
										{
											ushort finalset = 0;
											if (p.CopyAndChangeValue)
											{
                                                finalset = ChangeValueWhileCopyParam(p.DriveCode, sourceDrive.DriveCode, bulkArray[(p.BulkTransferIndex)]);
                                            }
											else
                                            {
                                                finalset = bulkArray[(p.BulkTransferIndex)];
                                            }
											if (CheckValidFlag(p, finalset))
                                            {
                                                if (p.IsSigned)
                                                    p.SetInternalValue(0, (short)(finalset));
                                                else
                                                    p.SetInternalValue(0, (finalset));
											}
                                        }

										position++;
									}

                                    if (targetDrive.DriveCode == sourceDrive.DriveCode || similarDrive)
                                    {
                                        p.HighlightCopiedParam = false;
                                    }
									// Reverses the packing above: a clear bit means visible. The
									// index arithmetic must match the read loop exactly, or each
									// parameter picks up a neighbour's flag.
									p.IsVisible = ((bulkArray[BULK_TRANSFER_VISIBILITY_START + (p.BulkTransferIndex / 16)] >> (p.BulkTransferIndex % 16)) & 1) == 0 ? true : false;  // visibility is zero to visible
								}
								else
								{
									if (!p.CanCopyParam && p.InternalDefaultValue == bulkArray[(p.BulkTransferIndex)])
									{
										p.SameAsSource = true;
									}
								}
							}
						}
					}
				}
			}

            // Copy between drives that both support bulk transfer
            else if (definition.paramSet[0].supportsBulkTransfer && targetDrive.Definition.paramSet[0].supportsBulkTransfer)
			{
				
				// Same two-pass scheme as the P2 branch, with E3-sized buffers and no firmware
				// restriction; user parameter definitions are not carried over, only values and
				// visibility.
				ushort[] bulkArray = new ushort[E3_BULK_TRANSFER_SIZE];
				bool[] bulkValid = new bool[E3_BULK_TRANSFER_SIZE];

				int driveParametersToCopy = 0;
				foreach (ParameterGroup g in sourceDrive.driveParams)
					if (g.GroupNumber != 0)
						driveParametersToCopy += g.Params.Length;

				feedback.Minimum = 0;
				feedback.Maximum = driveParametersToCopy;
				feedback.Message = Notification.GetFormattedString("DriveCopyParamSet");

				int position = 0;

				// READ THE SOURCE DRIVE PARAMS -------------------------------
				// Put all the drive parameters in an array
				foreach (ParameterGroup g in sourceDrive.driveParams)
				{
					if (g.GroupNumber != 0)
					{
						foreach (Parameter p in g.Params)
						{
							if (p is RangeParameter)
							{
								RangeParameter rp = p as RangeParameter;
								if (rp.IsSigned)
								{
									bulkArray[(p.BulkTransferIndex)] = (ushort)((short)p.InternalValue);
									bulkValid[p.BulkTransferIndex] = true;
								}
								else
								{
									bulkArray[(p.BulkTransferIndex)] = (ushort)p.InternalValue;
									bulkValid[p.BulkTransferIndex] = true;
								}
							}
							else
							{
								bulkArray[(p.BulkTransferIndex)] = (ushort)p.InternalValue;
								bulkValid[p.BulkTransferIndex] = true;
							}
							// Pack the parameters visibility info during copying
							int visibilityByte = E3_VISIBILITY_START + ((p.BulkTransferIndex - 1) / 16);
							// Visibility here is packed from BulkTransferIndex - 1, so index 1
							// maps to bit 0 of word E3_VISIBILITY_START and index 37 to bit 4 of
							// the third word, one bit lower than the P2 layout.
							ushort visibilityBit = (ushort)((p.IsVisible ? 0 : 1) << ((p.BulkTransferIndex - 1) % 16));
							bulkArray[visibilityByte] |= (ushort)visibilityBit;
						}
					}
				}

				// WRITE THE COPIED PARAMETER VALUES TO THE TARGET DRIVE
				// Priority parameters are copied before all other parameters.
				foreach (ParameterGroup g in targetDrive.driveParams)
				{
					if (g.GroupNumber != 0)
					{
						foreach (Parameter p in g.Params)
						{
                            if (p.BulkTransferPriority)
                            {
                                if (p.CanCopyParam || targetDrive.DriveCode == sourceDrive.DriveCode || similarDrive)
                                {
                                    if (p.BulkTransferIndex > 0)
                                    {
                                        feedback.Current = position;
                                        if (bulkValid[p.BulkTransferIndex])
                                        {
                                            ushort finalset = 0;
                                            if (p.CopyAndChangeValue)
                                            {
                                                finalset = ChangeValueWhileCopyParam(p.DriveCode, sourceDrive.DriveCode, bulkArray[(p.BulkTransferIndex)]);
                                            }
                                            else
                                            {
                                                finalset = bulkArray[(p.BulkTransferIndex)];
                                            }

                                            if (CheckValidFlag(p, finalset))
                                            {
                                                if (p.IsSigned)
                                                    p.SetInternalValue(0, (short)(finalset));
                                                else
                                                    p.SetInternalValue(0, (finalset));
                                            }
                                        }
                                        position++;
                                    }
                                    if (targetDrive.DriveCode == sourceDrive.DriveCode || similarDrive)
                                    {
                                        p.HighlightCopiedParam = false;
                                    }
                                }
                                else
                                {
                                    if (!p.CanCopyParam && p.InternalDefaultValue == bulkArray[(p.BulkTransferIndex)])
                                    {
                                        p.SameAsSource = true;
                                    }
                                }
                            }
						}
					}
				}

				// Finally, copy parameters that may need scaling
				foreach (ParameterGroup g in targetDrive.driveParams)
				{
					if (g.GroupNumber != 0)
					{
						foreach (Parameter p in g.Params)
						{
							if (p.BulkTransferIndex > 0)
							{
								if (p.CanCopyParam || targetDrive.DriveCode == sourceDrive.DriveCode || similarDrive)
								{
									if (!p.BulkTransferPriority)
									{
										feedback.Current = position;
										if (bulkValid[p.BulkTransferIndex])
										{
											ushort finalset = 0;
											if (p.CopyAndChangeValue)
											{
                                                finalset = ChangeValueWhileCopyParam(p.DriveCode, sourceDrive.DriveCode, bulkArray[(p.BulkTransferIndex)]);
                                            }
											else
                                            {
                                                finalset = bulkArray[(p.BulkTransferIndex)];
                                            }
											if (CheckValidFlag(p, finalset))
                                            {
                                                if (p.IsSigned)
                                                    p.SetInternalValue(0, (short)(finalset));
                                                else
                                                    p.SetInternalValue(0, (finalset));
											}
                                        }
										position++;
									}
                                    if (targetDrive.DriveCode == sourceDrive.DriveCode || similarDrive)
                                    {
                                        p.HighlightCopiedParam = false;
                                    }
									// Uses the same minus-one offset as the packing in the read
									// loop; any mismatch would read the neighbouring parameter's
									// bit.
									p.IsVisible = ((bulkArray[E3_VISIBILITY_START + ((p.BulkTransferIndex - 1) / 16)] >> ((p.BulkTransferIndex - 1) % 16)) & 1) == 0 ? true : false;  // visibility is zero to visible
								}
								else
								{
									if (!p.CanCopyParam && p.InternalDefaultValue == bulkArray[(p.BulkTransferIndex)])
									{
										p.SameAsSource = true;
									}
								}
							}
						}
					}
				}
			}

			else // Use old (slow) upload and download method
			{
				// Without bulk transfer, values go in a fixed 3010-slot table addressed by group,
				// parameter and sub-parameter, and only writable parameters are read and written,
				// one sub-parameter at a time.
				ushort[] bulkArray = new ushort[3010];
				bool[] bulkValid = new bool[3010];

				int driveParametersToCopy = 0;
				// Progress here counts every sub-parameter of each writable source parameter
				// outside group 0, matching the per-sub-parameter increments of the write loop.
				foreach (ParameterGroup g in sourceDrive.driveParams)
					if (g.GroupNumber != 0)
						foreach (Parameter p in g.Params)
							if (!p.IsReadOnly)
								for (int i = 0; i < p.NumSubParams; i++)
									driveParametersToCopy++;

				feedback.Minimum = 0;
				feedback.Maximum = driveParametersToCopy;
				feedback.Message = Notification.GetFormattedString("DriveCopyParamSet");

				int position = 0;
				int array_ptr = 0;

				// READ THE SOURCE DRIVE PARAMS -------------------------------
				// Put all the drive parameters in an array
				foreach (ParameterGroup g in sourceDrive.driveParams)
				{
					if (g.GroupNumber != 0)
					{
						foreach (Parameter p in g.Params)
						{
							if (!p.IsReadOnly)
							{
							    for (int index = 0; index < p.NumSubParams; index++)
							    {
                                    // DoEvents lets the window repaint and handle input during
                                    // this read loop.
                                    Application.DoEvents();

									// Each group takes 500 slots and each parameter 10, so group
									// 2, parameter 3, sub-parameter 1 lands in slot 500 + 20 + 1 =
									// 521. Entries stay apart only while a parameter has at most
									// 10 sub-parameters and ParamNum is at most 50.
									array_ptr = ((g.GroupNumber - 1) * 500) +
												((p.ParamNum - 1) * 10) + index;

									// Each sub-parameter slot holds that sub-parameter's own
									// source value.
									bulkArray[array_ptr] = (ushort)p.GetInternalValue(index);
									bulkValid[array_ptr] = true;
							    }
							}
						}
					}
				}

				// WRITE THE COPIED PARAMETER VALUES TO THE TARGET DRIVE
				foreach (ParameterGroup g in targetDrive.driveParams)
				{
					if (g.GroupNumber != 0)
					{
						foreach (Parameter p in g.Params)
						{
							if (!p.IsReadOnly)
							{
								// Non-copyable parameters between unrelated drives are not
								// written; each sub-parameter only advances progress and may set
								// SameAsSource when the default matches the source value.
								if (!p.CanCopyParam && (targetDrive.DriveCode != sourceDrive.DriveCode && !similarDrive))
								{
                                    for (int index = 0; index < p.NumSubParams; index++)
                                    {
										position++;

										array_ptr = ((g.GroupNumber - 1) * 500) +
													((p.ParamNum - 1) * 10) + index;

										if (p.InternalDefaultValue == bulkArray[array_ptr])
											p.SameAsSource = true;
									}
								}
								else
								{
                                    if (targetDrive.DriveCode == sourceDrive.DriveCode || similarDrive)
                                    {
                                        p.HighlightCopiedParam = false;
                                    }

                                    for (int index = 0; index < p.NumSubParams; index++)
									{
										feedback.Current = position;

										// correct the offset for this parameter group and parameter
										array_ptr = ((g.GroupNumber - 1) * 500) +
													((p.ParamNum - 1) * 10) + index;

										// Range parameters are checked and written as signed or
										// unsigned by their own IsSigned; other types are checked
										// and written as a signed 16-bit value.
										if (p is RangeParameter)
										{
											if (bulkValid[array_ptr])
                                            {
                                                if (CheckValidFlag(p, bulkArray[array_ptr]))
                                                {
                                                    if ((p as RangeParameter).IsSigned)
                                                        (p as RangeParameter).SetInternalValue(index, (short)(bulkArray[array_ptr]));
                                                    else
                                                        (p as RangeParameter).SetInternalValue(index, bulkArray[array_ptr]);
                                                }
											}
										}
										else
										{
											if (bulkValid[array_ptr])
                                            {
                                                if (CheckValidFlag(p, (short)(bulkArray[array_ptr])))
                                                {
                                                    p.SetInternalValue(index, (short)(bulkArray[array_ptr]));
                                                }
                                            }
										}

										position++;
									}
								}
                            }
                        }
					}
				}
			}
			// targetDrive is the same object passed in, now carrying the copied values.
			return targetDrive;
		}

        /// <summary>
        /// Returns true when value is acceptable for p. List parameters check it against their
        /// allowed values as a short. Range parameters check it as short or ushort according to
        /// IsSigned. Any other parameter type is accepted without a check. For example, 65531 on a
        /// signed range parameter is tested as -5.
        /// </summary>
        private bool CheckValidFlag(Parameter p, int value)
            {
            if (p is ListParameter)
                {
                if ((p as ListParameter).IsValidValue((short)value))
                    return true;
                }
            else if (p is RangeParameter)
                {
                if ((p as RangeParameter).IsSigned)
                {
                    if ((p as RangeParameter).IsValidValue((short)value))
                        return true;
                }
                else
                {
                    if ((p as RangeParameter).IsValidValue((ushort)value))
                        return true;
                }

            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rescales a value when target and source fall on different sides of 0x4000 in the top
        /// four bits of their codes; codes on the same side pass data through. Source at or above
        /// and target below multiplies by 10, and the ushort cast wraps results above 65535 (7000
        /// gives 70000, stored as 4464). The reverse divides by 10 with Math.Round's default
        /// to-even rounding, so 25 gives 2 and 35 gives 4.
        /// </summary>
        private ushort ChangeValueWhileCopyParam(int target, int source, ushort data)
        {
            int tpow = target & 0xf000;
            int spow = source & 0xf000;
            if ((tpow < 0x4000) && (spow < 0x4000))
                return data;
            else if ((tpow >= 0x4000) && (spow >= 0x4000))
                return data;
            else if ((tpow < 0x4000) && (spow >= 0x4000))
                return (ushort)(data * 10);
            else if ((tpow >= 0x4000) && (spow < 0x4000))
                return (ushort)(Math.Round(data / 10.0));
            // The four branches above cover every combination of the two tests, so this line is
            // not reached.
            return data;
        }

		// SINGLE PARAMETER WRITE
		public bool WriteSingleParameterToDrive(Parameter p, int subParam, int value)
		{
			// Each failure along the way shows a message and returns false; the finally block
			// closes the comms object on every exit after it is created.
			DriveComms.targetDevice targetDevice = DriveComms.targetDevice.DRIVE;
			DriveComms d = driveSupport.GetNewCommsObject(DriveCommsProtocol);
			if (d.CommsError)
				return false;

			try
			{
				// When no sync message is heard, each later call is asked to do a dummy read
				// first.
				bool doDummyRead = !d.ListenForSyncMessage();
				int driveAddress = this.Address;
				ParameterGroup g = p.OwningGroup;
				DriveComms.commResult ret;

				InfoMessage infoMessage;
				ret = d.ReadInfoMessage(targetDevice, driveAddress, out infoMessage, doDummyRead);

				// Compare the drive code reported by the drive with the one in our drive definition
				if (ret != DriveComms.commResult.SUCCESS)
				{
					Notification.ShowMessage("DriveCannotGetDriveInfoMsgBox");
					return false;
				}
				// The drive must report exactly this object's drive code and then exactly the
				// definition's firmware version. It reports the version times 100, so 3.25 expects
				// 325, and both older and newer drives are refused.
				if (infoMessage.DriveSizeAndInfo != driveCode)
				{
					Notification.ShowMessage("DriveInvalidDriveCodeMsgBox");
					return false;
				}

				// Check the firmware version reported by the drive
				if (infoMessage.IOSoftVer < definition.firmwareVersion * 100)
				{
					Notification.ShowMessage("DriveOlderVersionMsgBox", infoMessage.IOSoftVer / 100.0f);
					return false;
				}
				else if (infoMessage.IOSoftVer > definition.firmwareVersion * 100)
				{
					Notification.ShowMessage("DriveNewerVersionMsgBox", infoMessage.IOSoftVer / 100.0f);
					return false;
				}

				DriveComms.driveStatus driveStatus;
				int currentPosition;
				// Only the success of this status request gates the write.
				ret = d.GetDriveStatus(targetDevice, driveAddress, out driveStatus, out currentPosition, doDummyRead);
				if (ret != DriveComms.commResult.SUCCESS)
				{
					Notification.ShowMessage("DriveCannotGetDriveStatusMsgBox");
					return false;
				}

				// ok seems to be talking to the right drive, send the new parameter value
				ret = d.WriteSingleParam(targetDevice, driveAddress, g.GroupNumber, p.ParamNum, subParam, 0, (ushort)value, doDummyRead);
				if (ret != DriveComms.commResult.SUCCESS)
				{
					// The failure message appears only for groups whose number is not shown in
					// parameter names. An ERROR_REPLY result still returns true; other failures
					// return false.
					if (!g.ShowGroupNumberInParameter())
						Notification.ShowMessage("DriveCannotWriteParamPMsgBox", g.GroupNumber, p.ParamNum);
					if (ret == DriveComms.commResult.ERROR_REPLY)
						return true;
					else
						return false;
				}

				return true;
			}
			finally
			{
				d.Close();
			}
		}
		
		/// <summary>
		/// Composite parameters are reset through each of their sub-parameters rather than as a
		/// whole; every other parameter resets itself.
		/// </summary>
		public void RestoreDefaults() {

			foreach (ParameterGroup pg in driveParams)
				foreach(Parameter p in pg.Params)
					if(p is CompositeParameter) {
						foreach (Parameter cp in ((CompositeParameter)p).SubParams)
							cp.SetToDefault();
					}
					else {
						p.SetToDefault();
				}
		}

		/// <summary>
		/// Mirrors RestoreDefaults but applies each parameter's user default, again reaching
		/// composite parameters through their sub-parameters.
		/// </summary>
		public void RestoreUserDefaults()
		{

			foreach (ParameterGroup pg in driveParams)
				foreach (Parameter p in pg.Params)
					if (p is CompositeParameter)
					{
						foreach (Parameter cp in ((CompositeParameter)p).SubParams)
							cp.SetToUserDefault();
					}
					else
					{
						p.SetToUserDefault();
					}
		}


		// DRIVE parameter set functions -------------------------------------
		public string ParamSetDataForExport()
		{

			// Builds a fixed-width text listing. A header carries the drive ID and firmware
			// version, each group starts on a fresh line, and each parameter line is marked "*"
			// when its first value differs from its default.
			StringBuilder sb = new StringBuilder();

			// get paramater set info
			sb.Append(definition.driveID + " Drive");
			sb.Append(" V" + definition.firmwareVersion);

			foreach (ParameterGroup pg in driveParams)
			{
				sb.AppendLine("");
				foreach (Parameter p in pg.Params)
				{
					// composite parameters
					if (p is CompositeParameter)
					{
						foreach (Parameter sp in ((CompositeParameter)p).SubParams)
						{
							string[] lines = sp.DisplayValue.Split(new string[] { "\r\n" }, StringSplitOptions.None);
							if (sp.ParamNum > 0)
							{
								// The columns are the change mark, then P plus the group number
								// (only when the group shows it) and a two-digit parameter number,
								// then the description padded to 50 and the first display line
								// right-aligned to 20. Group 1, ParamNum 5 prints "P1-05". Range
								// parameters append their units.
								sb.Append(String.Format("\r\n{0} P{1}-{2:D2} {3} {4}",
									sp.InternalDefaultValue == sp.GetInternalValue(0) ? " " : "*",
									pg.ShowGroupNumberInParameter() ? pg.GroupNumber.ToString() : "",
									sp.ParamNum,
									 sp.ShortDescription.PadRight(50),
									lines[0].PadLeft(20)));
								if (sp is RangeParameter)
									sb.Append(" " + (sp as RangeParameter).Units);
								// Further display lines are right-aligned to 79 characters so they
								// end near the value column, with units repeated for range
								// parameters.
								for (int i = 1; i < lines.Length; i++)
								{
                                    sb.Append("\r\n" + lines[i].PadLeft(79));
                                    if (sp is RangeParameter)
                                        sb.Append(" " + (sp as RangeParameter).Units);
								}
							}
							else
							{
								// Sub-parameters without a positive ParamNum print seven spaces in
								// place of the number; the format skips arguments 1 and 2, and the
								// value column ends at character 79.
								sb.Append(String.Format("\r\n{0}       {3} {4}", 
									sp.InternalDefaultValue == sp.GetInternalValue(0) ? " " : "*", 
									pg.ShowGroupNumberInParameter() ? pg.GroupNumber.ToString() : "", 
									sp.ParamNum,
									sp.ShortDescription.PadRight(50),
									lines[0].PadLeft(20)));
								if (sp is RangeParameter)
									sb.Append(" " + (sp as RangeParameter).Units);
								for (int i = 1; i < lines.Length; i++)
								{
                                    sb.Append("\r\n" + lines[i].PadLeft(79));
                                    if (sp is RangeParameter)
                                        sb.Append(" " + (sp as RangeParameter).Units);
                                }
							}
						}
					}

					// non composite parameters
					else
					{
						// Non-composite parameters print one block each, in the same layout as
						// numbered sub-parameters.
						Parameter sp = (Parameter)p;
						string[] lines = sp.DisplayValue.Split(new string[] { "\r\n" }, StringSplitOptions.None);
						sb.Append(String.Format("\r\n{0} P{1}-{2:D2} {3} {4}", 
							sp.InternalDefaultValue == sp.GetInternalValue(0) ? " " : "*",
							pg.ShowGroupNumberInParameter() ? pg.GroupNumber.ToString() : "",
							 sp.ParamNum,
							 sp.ShortDescription.PadRight(50),
							lines[0].PadLeft(20)));
						if (sp is RangeParameter)
							sb.Append(" " + (sp as RangeParameter).Units);
						for (int i = 1; i < lines.Length; i++)
						{
                            sb.Append("\r\n" + lines[i].PadLeft(79));
                            if (sp is RangeParameter)
                                sb.Append(" " + (sp as RangeParameter).Units);
                        }

					}
				}
			}
			return sb.ToString();
		}
		public bool ExportParamSet(string filename, out string errorMessage)
		{

			string fileData = ParamSetDataForExport();
			try
			{
				// FileMode.Create overwrites an existing file, and Encoding.Unicode writes the
				// text as UTF-16.
				System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Create);
				using (StreamWriter sw = new StreamWriter(fs, Encoding.Unicode))
				{
					sw.Write(fileData);
					sw.Close();
				}
			}
#pragma warning disable 0168
            catch (System.Exception e)
            {
#pragma warning restore
                // Every exception gives the same fixed message. The text is built before the try,
                // so exceptions raised while building it are not caught here.
                errorMessage = "Cannot write to file.";
				return false;
			}
			errorMessage = "";
			return true;
		}

		public bool SaveParamSet(string filename, out string errorMessage)
		{
			// Unlike ExportParamSet, this passes the exception's own message back to the caller.
			ParamProgram progParams = SaveParamSetToXml();
			XmlUtils u = new XmlUtils();
			try
			{
				u.WriteCompressedXmlToFile(progParams, typeof(ParamProgram), filename);
			}
			catch (System.Exception e)
			{
				errorMessage = e.Message;
				return false;
			}
			errorMessage = "";
			return true;
		}

		public ParamProgram SaveParamSetToXml()
		{
			// Header fields record drive type, code, firmware and file version, name, power units
			// and a company name from the resource strings. The items hold one entry per top-level
			// parameter in every group, group 0 included.
			ParamProgram progParams = new ParamProgram();

			progParams.driveParameterSet = new DriveParamStore();

			progParams.driveParameterSet.DriveType = definition.driveID;
			progParams.driveParameterSet.DriveCode = driveCode;
			progParams.driveParameterSet.DriveVersion = definition.firmwareVersion;
			progParams.driveParameterSet.DriveName = this.DriveName;
			progParams.driveParameterSet.DrivePowerUnits = this.DrivePowerUnits.ToString();
			progParams.driveParameterSet.DriveFileVersion = (decimal)definition.fileVersion;
			progParams.driveParameterSet.DriveCompanyName = Notification.GetFormattedString("companyNameInSavedFiles");

			List<object> itemsList = new List<object>();
			// write each parameter to the XML document
			foreach (ParameterGroup pg in driveParams)
			{
				foreach (Parameter p in pg.Params)
				{
					// Composite parameters are stored as one item each, not as their
					// sub-parameters.
					object o = SaveIndividualParamToXml(p, pg.GroupNumber);
					itemsList.Add(o);
				}
			}

			progParams.driveParameterSet.Items = itemsList.ToArray();
			return progParams;
		}

		object SaveIndividualParamToXml(Parameter param, int groupNum)
		{
			bool vSet;

			// Type tests run in the order composite, list, range. Any other parameter type throws
			// ParameterException, which aborts the whole save.
			if (param is CompositeParameter)
			{
				// Composite and list entries keep only group, number, InternalValue and
				// visibility.
				CompositeParam cp = new CompositeParam();
				cp.groupNum = groupNum;
				cp.paramNum = param.ParamNum;
				cp.currentValue = param.InternalValue;
				vSet = param.IsVisible;
				cp.visible = vSet;

				return cp;
			}
			else if (param is ListParameter)
			{
				ListParam lp = new ListParam();

				lp.groupNum = groupNum;
				lp.paramNum = param.ParamNum;
				lp.currentValue = param.InternalValue;
				vSet = param.IsVisible;
				lp.visible = vSet;						

				return lp;
			}

			else if (param is RangeParameter)
			{
				RangeParam rp = new RangeParam();

				rp.groupNum = groupNum;
				rp.paramNum = param.ParamNum;
				// Range entries keep per-sub-parameter arrays of value, limits, boundary and
				// symbol, all sized by NumSubParams.
				rp.currentValue = new int[param.NumSubParams];
				rp.max = new int[param.NumSubParams];
				rp.min = new int[param.NumSubParams];

				rp.boundary = new byte[param.NumSubParams];
				rp.symbol = new byte[param.NumSubParams];

				for (int i = 0; i < param.NumSubParams; i++)
				{
					rp.currentValue[i] = param.GetInternalValue(i);
					rp.max[i] = (param as RangeParameter).GetInternalMax(i);
					rp.min[i] = (param as RangeParameter).GetInternalMin(i);
					rp.boundary[i] = (param as RangeParameter).GetBoundary(i);
					rp.symbol[i] = (param as RangeParameter).GetSymbol(i);
				}

				rp.units = (param as RangeParameter).Units;
				vSet = param.IsVisible;
				rp.visible = vSet;
				// User parameters also store their description, display flag, decimal places and
				// sign, the same fields CopyParameters carries across for them.
				if (param.IsPLCParam)
				{
					rp.description = param.ShortDescription;
					rp.showPlcParam = param.ShowPLCParam;
					rp.@decimal = param.DecimalPlaces;
					rp.signFlag = param.IsSigned;
				}

				return rp;
			}

			else
				throw new ParameterException("Unsupported parameter type");
		}
	}
	#endregion
}
