/*
 * Builds fixed-layout command frames for a drive and for its OPTISTICK or bootloader target, sends
 * them over a shared serial port and decodes replies at fixed offsets. Request methods fill a byte
 * array with a start flag, two-byte fields from offset 1 (address, command code, then data), a
 * two-byte checksum and the end flag, and pass it to WriteToDriveAndGetReply. That method locks
 * serialPort and either sends its own sync frame (SendSyncMsg) or waits for one on the line
 * (ListenForSyncMessage). It then writes the command and reads a checksummed reply through
 * ReadMessage. Bulk transfers repeat this once per block of eight values, and the results are
 * unpacked into status codes, parameter records or integer arrays.
 */
namespace DriveSupport
{

    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Commands start with '(' and replies with ')', and both end with '\r'. A sync frame is 18
    /// bytes, starts with '#' and carries the device mark '2'. E3_SYNMESS_CONTENT is the frame
    /// SendSyncMsg writes; its length equals E3_SYNMESS_LENGTH, which ListenForSyncMessage demands
    /// of a received frame. NUM_VALUES_PER_BULK_MSG puts eight values of four bytes each into one
    /// bulk block, filling offsets 7 to 38 of a 42-byte frame.
    /// </summary>
    public class DriveCommsE3Wired : DriveComms
    {
        /// <summary>
        /// The e3 syn mess content
        /// </summary>
        protected static byte[] E3_SYNMESS_CONTENT = new byte[18] { 0x23, 0x32, 0x46, 0x30, 0x30, 0x30, 0x30, 0x30, 0x30, 0x30, 0x30, 0x30, 0x30, 0x30, 0x30, 0x34,
                                                            0x37, 0x0D };
        /// <summary>
        /// The e3 syn mess length
        /// </summary>
        protected const int E3_SYNMESS_LENGTH = 18;
        /// <summary>
        /// The e3 syn mess head
        /// </summary>
        protected const char E3_SYNMESS_HEAD = '#';
        /// <summary>
        /// The e3 syn mess devicemark
        /// </summary>
        protected const char E3_SYNMESS_DEVICEMARK = '2';
        /// <summary>
        /// The e3 syn mess end
        /// </summary>
        protected const char E3_SYNMESS_END = '\r';
		// current drive does not allow writing 128 bytes of data to consecutive parameters
        // which is bizarre since the same period of the same buffer can be correctly written
        // as 128 consecutive bytes.  Since the same logic is used to cut data into chunks,
        // changed the NUM_VALUES_PER_BULK_MSG to 8
        /// <summary>
        /// The num values per bulk MSG
        /// </summary>
        private const int NUM_VALUES_PER_BULK_MSG = 8;

        /// <summary>
        /// Gets the CMD endflag.
        /// </summary>
        /// <value>The CMD endflag.</value>
        protected override char CMD_ENDFLAG { get { return E3_SYNMESS_END; } }

        /// <summary>
        /// Gets the CMD startflag.
        /// </summary>
        /// <value>The CMD startflag.</value>
        protected override char CMD_STARTFLAG { get { return '('; } }

        /// <summary>
        /// Gets the reply startflag.
        /// </summary>
        /// <value>The reply startflag.</value>
        protected override char REPLY_STARTFLAG { get { return ')'; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveCommsE3Wired"/> class.
        /// </summary>
        /// <param name="port">The port.</param>
        public DriveCommsE3Wired(SerialPortWrapper port)
            : base(port)
        {
        }

        /// <summary>
        /// Reads the message.
        /// </summary>
        /// <param name="replyStartFlag">The reply start flag.</param>
        /// <returns></returns>
        public override string ReadMessage(char replyStartFlag)
        {
            // Reads one byte at a time until a frame with a valid checksum is complete or 60 ms
            // pass. calChkArea collects each byte from the start flag up to, but not including,
            // the end flag, and Compare_Checksum tests that list. A frame ')', body, '\r' is
            // returned as the whole string with both flags, while the checksum list holds ')' and
            // the body.
            byte[] readBuffer = new byte[1];
            string inputData = "";
            bool isHeaderOK = false;
            bool isEndOK = false;
            List<byte> calChkArea = new List<byte>();

            // Try for 60 milliseconds to read a complete message
            int start = Environment.TickCount;
            int timeout = start + 60;
            try
            {

                // Monitor locks are reentrant, so this succeeds when WriteToDriveAndGetReply
                // already holds the lock on serialPort on the same thread. It also keeps other
                // threads from reading the port in the middle of a frame.
                lock (serialPort)
                {
                    // Environment.TickCount is a signed millisecond counter that wraps. The second
                    // condition ends the wait if the counter drops below start, as it does on a
                    // wrap, instead of waiting for it to climb back to timeout.
                    while (Environment.TickCount < timeout && Environment.TickCount >= start)
                    {
                        readBuffer = new byte[1];
                        // Read is tried only when BytesToRead reports data, so an idle line just
                        // loops until the deadline.
                        if ((serialPort.BytesToRead > 0) && (1 <= serialPort.Read(readBuffer, 0, 1)))
                        {
                            // check for the correct start flag
                            if (replyStartFlag == readBuffer[0])
                            {
                                // Any byte equal to the start flag restarts the frame, even one in
                                // the middle of a frame, so a reply is always taken from the last
                                // start flag seen.
                                isHeaderOK = true;
                                inputData = "";
                                calChkArea.Clear();
                            }

                            // build up the message until we are done
                            if (isHeaderOK)
                            {
                                // The end flag goes into inputData but is kept out of calChkArea,
                                // so the checksum covers the start flag and the body only.
                                inputData = inputData + (char)readBuffer[0];
                                if (CMD_ENDFLAG == readBuffer[0])
                                {
                                    isEndOK = true;
                                }
                                else
                                {
                                    //Save data for calculating checksum
                                    calChkArea.Add(readBuffer[0]);
                                }
                                // isEndOK is set in the same pass, so the checksum is tested as
                                // soon as the end byte arrives.
                                if (isEndOK)
                                {
                                    // Verify the checksum
                                    if (Compare_Checksum(calChkArea))
                                    {
                                        //This is a valid ReadMessage, return now.
                                        return inputData;
                                    }
                                    else
                                    {
                                        //Checksum failed, reset all readbuffer and start receiving
                                        inputData = "";
                                        // After a bad checksum the loop keeps listening for a
                                        // later frame in whatever time is left.
                                        isHeaderOK = false;
                                        isEndOK = false;
                                        calChkArea.Clear();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                //Most likely the serial port has been closed and holds a lock
                //catch this exception so that caller doesn't get stuck.
            }

            // null means no valid frame within 60 ms, or an exception from the port;
            // WriteToDriveAndGetReply counts that as a failed try.
            return null;
        }

        /// <summary>
        /// Gets the drive status.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="status">The status.</param>
        /// <param name="errorCode">The error code.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult GetDriveStatus(targetDevice target, int address, out driveStatus status, out int errorCode, bool? sendSyncMsg)
        {
            // Sends the 8-byte status request (command 5 after the address). The status word at
            // reply offset 5 is mapped to a driveStatus, and the error code is read from offset 7.
            byte[] msgBuffer = new byte[8];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 5);
            // The two checksum bytes go at offsets 5 and 6, just before the end flag at 7. Every
            // frame built in this class keeps that layout: checksum at length minus 3 and minus 2,
            // end flag last.
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[5] = check[0];
            msgBuffer[6] = check[1];
            msgBuffer[7] = (byte)CMD_ENDFLAG;

            // The outputs are preset so they hold defined values when no reply comes back.
            status = driveStatus.UNDEFINED;
            errorCode = 0;

            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 4);

            // Decoding depends only on a reply buffer being present, not on result being SUCCESS.
            // The five-argument WriteToDriveAndGetReply also hands back the reply with
            // ERROR_REPLY.
            if (reply != null)
            {
                int statusWord = ReadValueFromMessage(reply, 5);
                errorCode = ReadValueFromMessage(reply, 7);
                // Bits are tested in a fixed priority. Zero means stopped, then standby (0x10)
                // beats running (0x01), then come tripped, foldback, autotune and overload. For
                // example, 0x11 gives STANDBY and 0x03 gives RUNNING.
                if (statusWord == 0)
                {
                    status = driveStatus.STOPPED;
                }
                else if ((statusWord & 0x0010) != 0)
                {
                    status = driveStatus.STANDBY;
                }
                else if ((statusWord & 0x0001) != 0)
                {
                    status = driveStatus.RUNNING;
                }
                else if ((statusWord & 0x0002) != 0)
                {
                    status = driveStatus.TRIPPED;
                }
                else if ((statusWord & 0x0008) != 0)
                {
                    status = driveStatus.FOLDBACK;
                }
                else if ((statusWord & 0x0020) != 0)
                {
                    status = driveStatus.AUTOTUNE;
                }
                else if ((statusWord & 0x0040) != 0)
                {
                    status = driveStatus.OVERLOAD;
                }
                else
                {
                    // A nonzero word with none of the tested bits, such as 0x04 or 0x80, is
                    // reported to the user and returned as TRIPPED.
                    Notification.ShowMessage("UnknownDriveState");
                    status = driveStatus.TRIPPED;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the drive status with terminal status.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="status">The status.</param>
        /// <param name="errorCode">The error code.</param>
        /// <param name="terminalStatus">The terminal status.</param>
		/// <param name="isExt24V">The is ext 24 V.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult GetDriveStatusWithTerminalStatus(targetDevice target, int address, out driveStatus status, out int errorCode, out int terminalStatus, out bool isExt24V, bool? sendSyncMsg)
        {
            // Same frame as GetDriveStatus but with command 0x11, the request
            // ReadDriveStatusAndControlRegisters also sends; the terminal status word is read from
            // offset 9.
            byte[] msgBuffer = new byte[8];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 0x11);
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[5] = check[0];
            msgBuffer[6] = check[1];
            msgBuffer[7] = (byte)CMD_ENDFLAG;
            status = driveStatus.UNDEFINED;
            errorCode = 0;
            terminalStatus = 0;
			// isExt24V stays false on every path of this method.
			isExt24V = false;

            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 4);

            if (reply != null)
            {
                int statusWord = ReadValueFromMessage(reply, 5);
                errorCode = ReadValueFromMessage(reply, 7);
                terminalStatus = ReadValueFromMessage(reply, 9);
                // Same bit priority as GetDriveStatus, except that an unrecognised nonzero word
                // becomes STOPPED without a message.
                if (statusWord == 0)
                {
                    status = driveStatus.STOPPED;
                }
                else if ((statusWord & 0x0010) != 0)
                {
                    status = driveStatus.STANDBY;
                }
                else if ((statusWord & 0x0001) != 0)
                {
                    status = driveStatus.RUNNING;
                }
                else if ((statusWord & 0x0002) != 0)
                {
                    status = driveStatus.TRIPPED;
                }
                else if ((statusWord & 0x0008) != 0)
                {
                    status = driveStatus.FOLDBACK;
                }
                else if ((statusWord & 0x0020) != 0)
                {
                    status = driveStatus.AUTOTUNE;
                }
                else if ((statusWord & 0x0040) != 0)
                {
                    status = driveStatus.OVERLOAD;
                }
                else
                {
                    status = driveStatus.STOPPED;
                }
            }

            return result;
        }
        /// <summary>
        /// Reads the min speed param.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="readParameterValue">The read parameter value.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <param name="quickRead">if set to <c>true</c> [quick read].</param>
        /// <returns></returns>
        public override DriveComms.commResult ReadMinSpeedParam(targetDevice target, int address, out ReadParameterValue readParameterValue, bool? sendSyncMsg, bool quickRead)
        {
            // A 14-byte read request: command 7 with fields 2, 0, 0. ReadSingleParam sends the
            // same frame for a nonzero group with param 2 and subParam 0.
            byte[] msgBuffer = new byte[14];
            byte[] reply = new byte[50];
            readParameterValue = new ReadParameterValue();

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 7);
            WriteValueToMessage(msgBuffer, 5, 2);
            WriteValueToMessage(msgBuffer, 7, 0);
            WriteValueToMessage(msgBuffer, 9, 0);
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[11] = check[0];
            msgBuffer[12] = check[1];
            msgBuffer[13] = (byte)CMD_ENDFLAG;

            commResult result;

            // quickRead switches to WriteToDriveAndGetReplyForOnce. Both calls take the same
            // buffer and the same last argument 0xa (10).
            if (quickRead)
            {
                result = this.WriteToDriveAndGetReplyForOnce(msgBuffer, out reply, sendSyncMsg, 0xa);
            }
            else
            {
                result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 0xa);
            }
            // The fields are read only on SUCCESS; otherwise readParameterValue stays a fresh
            // default record.
            if (result == commResult.SUCCESS)
            {
                // Each 16-bit value spans two fields, high byte first: high 0x01 at offset 11 and
                // low 0x2C at offset 13 give (1 << 8) + 44 = 300. Max and Min follow at 15/17 and
                // 19/21, and Boundary and DisplaySymbol are single fields at 23 and 25.
                readParameterValue.Value = (ReadValueFromMessage(reply, 11) << 8) + ReadValueFromMessage(reply, 13);
                readParameterValue.Max = (ReadValueFromMessage(reply, 15) << 8) + ReadValueFromMessage(reply, 17);
                readParameterValue.Min = (ReadValueFromMessage(reply, 19) << 8) + ReadValueFromMessage(reply, 21);
                readParameterValue.Boundary = ReadValueFromMessage(reply, 23);
                readParameterValue.DisplaySymbol = ReadValueFromMessage(reply, 25);
            }
            return result;
        }
        /// <summary>
        /// Reads the single param.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="group">The group.</param>
        /// <param name="param">The param.</param>
        /// <param name="subParam">The sub param.</param>
        /// <param name="readParameterValue">The read parameter value.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult ReadSingleParam(targetDevice target, int address, int group, int param, int subParam,
                                    out ReadParameterValue readParameterValue, bool? sendSyncMsg)
        {
            byte[] msgBuffer = new byte[14];
            byte[] reply = new byte[50];
            readParameterValue = new ReadParameterValue();

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            // Group 0 moves param and subParam one field to the right. For group 0 the frame
            // carries 0, param, subParam at offsets 5, 7 and 9; for any other group it carries
            // param, subParam, 0. The group number itself is never sent.
            if (group != 0)
            {
                WriteValueToMessage(msgBuffer, 1, address);
                WriteValueToMessage(msgBuffer, 3, 7);
                WriteValueToMessage(msgBuffer, 5, param);
                WriteValueToMessage(msgBuffer, 7, subParam);
                WriteValueToMessage(msgBuffer, 9, 0);
            }
            else
            {
                WriteValueToMessage(msgBuffer, 1, address);
                WriteValueToMessage(msgBuffer, 3, 7);
                WriteValueToMessage(msgBuffer, 5, 0);
                WriteValueToMessage(msgBuffer, 7, param);
                WriteValueToMessage(msgBuffer, 9, subParam);
            }
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[11] = check[0];
            msgBuffer[12] = check[1];
            msgBuffer[13] = (byte)CMD_ENDFLAG;


            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 10);

            if (result == commResult.SUCCESS)
            {
                // The reply layout matches ReadMinSpeedParam: three high/low word pairs from
                // offset 11, then two single fields.
                readParameterValue.Value = (ReadValueFromMessage(reply, 11) << 8) + ReadValueFromMessage(reply, 13);
                readParameterValue.Max = (ReadValueFromMessage(reply, 15) << 8) + ReadValueFromMessage(reply, 17);
                readParameterValue.Min = (ReadValueFromMessage(reply, 19) << 8) + ReadValueFromMessage(reply, 21);
                readParameterValue.Boundary = ReadValueFromMessage(reply, 23);
                readParameterValue.DisplaySymbol = ReadValueFromMessage(reply, 25);
            }
            return result;
        }
        /// <summary>
        /// Writes the single param.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="group">The group.</param>
        /// <param name="param">The param.</param>
        /// <param name="subParam">The sub param.</param>
        /// <param name="caliParam">The cali param.</param>
        /// <param name="value">The value.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult WriteSingleParam(targetDevice target, int address, int group, int param, int subParam, int caliParam, ushort value, bool? sendSyncMsg)
        {
            // Write request with command 8: param, subParam and caliParam at offsets 5, 7 and 9,
            // then the 16-bit value as a high and a low field. E3_SYNMESS_LENGTH is used here only
            // as the frame size of 18.
            byte[] msgBuffer = new byte[E3_SYNMESS_LENGTH];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 8);
            WriteValueToMessage(msgBuffer, 5, param);
            WriteValueToMessage(msgBuffer, 7, subParam);
            WriteValueToMessage(msgBuffer, 9, caliParam);
            // A value of 1000 is split into 1000 / 256 = 3 and 1000 % 256 = 232.
            WriteValueToMessage(msgBuffer, 11, value / 256);
            WriteValueToMessage(msgBuffer, 13, value % 256);
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[15] = check[0];
            msgBuffer[16] = check[1];
            msgBuffer[17] = (byte)CMD_ENDFLAG;

            // Only the comm result is returned; the content of the reply is not inspected.
            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 10);

            return result;
        }
        /// <summary>
        /// Drives in upgrade mode.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <param name="mode">The mode.</param>
        /// <returns></returns>
        public override DriveComms.commResult DriveInUpgradeMode(int address, bool? sendSyncMsg, ushort mode)
        {
            byte[] msgBuffer = new byte[E3_SYNMESS_LENGTH];
            byte[] reply = new byte[50];
            int upgradeCode = 0;

            // Modes 1, 2 and 3 select 0xC000, 0x8000 and 0x4000. Any other mode leaves 0 and sends
            // a zero word.
            if (mode == 1)
            {
                upgradeCode = 0xc000;
            }
            else if (mode == 2)
            {
                upgradeCode = 0x8000;
            }
            else if (mode == 3)
            {
                upgradeCode = 0x4000;
            }

            // Write command 8 to param 0 and subParam 0 with 255 in the third field.
            // SaveUserDefaultInDrive and ClearUserDefaultInDrive use the same addressing with
            // their own words. For mode 1 the value fields carry 0xC000 / 256 = 192 and 0.
            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 8);
            WriteValueToMessage(msgBuffer, 5, 0);
            WriteValueToMessage(msgBuffer, 7, 0);
            WriteValueToMessage(msgBuffer, 9, 255);
            WriteValueToMessage(msgBuffer, 11, upgradeCode / 256);
            WriteValueToMessage(msgBuffer, 13, upgradeCode % 256);
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[15] = check[0];
            msgBuffer[16] = check[1];
            msgBuffer[17] = (byte)CMD_ENDFLAG;

            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 10);

            return result;

        }
        /// <summary>
        /// Updates the drive unit.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <param name="unit">The unit.</param>
        /// <returns></returns>
        public override DriveComms.commResult UpdateDriveUnit(int address, bool? sendSyncMsg, ushort unit)
        {
            byte[] msgBuffer = new byte[E3_SYNMESS_LENGTH];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 8);
            WriteValueToMessage(msgBuffer, 5, 0);
            WriteValueToMessage(msgBuffer, 7, 0);
            // Write command 8 to param 0 and subParam 0 with 9 in the third field. The high value
            // field is fixed at 0, and unit is written whole into the low field.
            WriteValueToMessage(msgBuffer, 9, 9);
            WriteValueToMessage(msgBuffer, 11, 0);
            WriteValueToMessage(msgBuffer, 13, (int)unit);
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[15] = check[0];
            msgBuffer[16] = check[1];
            msgBuffer[17] = (byte)CMD_ENDFLAG;

            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 10);

            return result;
        }

        /// <summary>
        /// Writes the bulk params.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="data">The data.</param>
        /// <param name="driveInfo">The drive info.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <param name="progress">The progress.</param>
        /// <returns></returns>
        public override DriveComms.commResult WriteBulkParams(targetDevice target, int address, ushort[] data,
                                                        InfoMessage driveInfo, bool? sendSyncMsg, IProgressFeedback progress)
        {
            // Writes data in blocks of eight 16-bit values. The drive gets a header frame first;
            // the other target does not. In the 42-byte frame, offset 5 holds the block index and
            // slot j holds high and low at 7 + 4j and 9 + 4j (7 to 37), followed by the checksum
            // at 39 and 40 and the end flag at 41. data and progress are used without null checks,
            // so callers must pass both.
            byte[] msgBuffer = new byte[42];
            byte[] reply = new byte[50];
            commResult result = commResult.NO_REPLY;

            int dataLen = data.Length;
            int retryTimes = 0;

            progress.Minimum = 0;
            // Integer division: 20 values give Maximum 20 / 8 = 2, while blocks 0, 1 and 2 are
            // sent, so Current ends at the last block index, 2.
            progress.Maximum = dataLen / NUM_VALUES_PER_BULK_MSG;

            if (target == targetDevice.DRIVE)
            {
                msgBuffer[0] = (byte)CMD_STARTFLAG;
                WriteValueToMessage(msgBuffer, 1, address);
                // Header frame: command 24 with 0xff in the block-index field and 0 after it. Then
                // come the high byte of DriveIDAndInfo and DriveSizeAndInfo split high and low.
                // Fields 15 to 37 are zeroed.
                WriteValueToMessage(msgBuffer, 3, 24);
                if (!sendSyncMsg.HasValue)
                {
                    // A null sendSyncMsg is resolved once here by listening. If a sync frame is
                    // heard, every exchange waits for the line's sync; if not, this side sends its
                    // own. Either way the header and all blocks use the same mode.
                    sendSyncMsg = !ListenForSyncMessage();
                }

                WriteValueToMessage(msgBuffer, 5, 0xff);
                WriteValueToMessage(msgBuffer, 7, 0);
                WriteValueToMessage(msgBuffer, 9, driveInfo.DriveIDAndInfo / 256);
                WriteValueToMessage(msgBuffer, 11, driveInfo.DriveSizeAndInfo / 256);
                WriteValueToMessage(msgBuffer, 13, driveInfo.DriveSizeAndInfo % 256);
                for (int j = 15; j < 39; j += 2)
                {
                    WriteValueToMessage(msgBuffer, j, 0);
                }
                byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
                msgBuffer[39] = check[0];
                msgBuffer[40] = check[1];
                msgBuffer[41] = (byte)CMD_ENDFLAG;

                // After the header, only ERROR_REPLY and NO_REPLY stop the transfer. Any other
                // result, COMMS_LOSS included, goes on to the data blocks.
                result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 6);
                if (commResult.ERROR_REPLY == result)
                {
                    return result;
                }
                if (commResult.NO_REPLY == result)
                {
                    return result;
                }

                // msgBuffer is reused from the header, so the address and command 24 in fields 1
                // and 3 carry over to every block. Only the block index and the values are
                // rewritten, so a change to the header build also changes the blocks.
                for (int i = 0; (i * NUM_VALUES_PER_BULK_MSG) < dataLen; i++)
                {
                    progress.Message = Notification.GetFormattedString("P2WriteBulkParamsProgressMessage", address);
                    progress.Current = i;
                    WriteValueToMessage(msgBuffer, 5, i);

                    // Slots past the end of data are zero-filled. With 20 values, block 2 holds
                    // data[16..19] in slots 0 to 3 and zeros in slots 4 to 7.
                    for (int j = 0; j < NUM_VALUES_PER_BULK_MSG; j++)
                    {
                        if ((j + i * NUM_VALUES_PER_BULK_MSG) < dataLen)
                        {
                            WriteValueToMessage(msgBuffer, 7 + j * 4, data[j + i * NUM_VALUES_PER_BULK_MSG] / 256);
                            WriteValueToMessage(msgBuffer, 9 + j * 4, data[j + i * NUM_VALUES_PER_BULK_MSG] % 256);
                        }
                        else
                        {
                            WriteValueToMessage(msgBuffer, 7 + j * 4, 0);
                            WriteValueToMessage(msgBuffer, 9 + j * 4, 0);
                        }
                    }

                    // The upper bound minus 3 is 38 here, while the header's checksum call passed
                    // the full upper bound of 41.
                    check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0) - 3); // ignore last 4 values
                    msgBuffer[39] = check[0];
                    msgBuffer[40] = check[1];
                    msgBuffer[41] = (byte)CMD_ENDFLAG;

                    //prompt paint on main window.
                    Application.DoEvents();
                    // Application.DoEvents runs queued UI messages on this thread between blocks,
                    // so UI handlers can run before the next frame is exchanged.
                    result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 6);
                    if (commResult.ERROR_REPLY == result)
                    {
                        // On ERROR_REPLY, reply offset 5 carries an error index. For index 8, i--
                        // followed by continue makes the loop's i++ land on the same block again.
                        // retryTimes counts failures in a row and is reset by a SUCCESS, so the
                        // eleventh such error in a row ends the transfer.
                        char errorIndex = ReadValueFromMessage(reply, 5);
                        if (errorIndex == 8)            // Comms Timeout (probably V3.01 issue)
                        {
                            retryTimes++;
                            if (retryTimes > 10)      // Retry up to 10 times
                            {
                                return result;
                            }
                            i--;
                            continue;
                        }
                        return result;
                    }
                    if (commResult.NO_REPLY == result || commResult.COMMS_LOSS == result)
                    {
                        return result;
                    }
                    if (commResult.SUCCESS == result)
                    {
                        retryTimes = 0;
                    }
                }
            }
            else
            {
                // This branch never listens for sync: a null sendSyncMsg becomes false.
                if (!sendSyncMsg.HasValue)
                {
                    sendSyncMsg = false;
                }

                // No header frame is sent here. Fields 1 and 3 are fixed at 255 and 242 after the
                // other start flag, and the address parameter is not used. The block loop fills
                // the rest exactly as in the drive branch.
                msgBuffer[0] = (byte)CMD_STARTFLAG_OPTISTICK;
                WriteValueToMessage(msgBuffer, 1, 255);
                WriteValueToMessage(msgBuffer, 3, 242);

                for (int i = 0; i * NUM_VALUES_PER_BULK_MSG < dataLen; i++)
                {
                    // The progress text gets the first value number of the block and the total,
                    // for example 16 and 20 for block 2.
                    progress.Message = Notification.GetFormattedString("DriveCommsWriteParamPrgrsMsg", i * NUM_VALUES_PER_BULK_MSG, dataLen);
                    progress.Current = i;
                    WriteValueToMessage(msgBuffer, 5, i);

                    for (int j = 0; j < NUM_VALUES_PER_BULK_MSG; j++)
                    {
                        if ((j + i * NUM_VALUES_PER_BULK_MSG) < dataLen)
                        {
                            WriteValueToMessage(msgBuffer, 7 + j * 4, data[j + i * NUM_VALUES_PER_BULK_MSG] / 256);
                            WriteValueToMessage(msgBuffer, 9 + j * 4, data[j + i * NUM_VALUES_PER_BULK_MSG] % 256);
                        }
                        else
                        {
                            WriteValueToMessage(msgBuffer, 7 + j * 4, 0);
                            WriteValueToMessage(msgBuffer, 9 + j * 4, 0);
                        }
                    }
                    byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0) - 3); // ignore last 4 values
                    msgBuffer[39] = check[0];
                    msgBuffer[40] = check[1];
                    msgBuffer[41] = (byte)CMD_ENDFLAG;

                    //prompt paint on main window.
                    Application.DoEvents();
                    // Cancel is checked after DoEvents, so a cancel raised while events are pumped
                    // stops the transfer before the next frame is written; it is reported as
                    // NO_REPLY.
                    if (progress.Cancel)
                    {
                        return commResult.NO_REPLY;
                    }
                    result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 6);
                    if (commResult.ERROR_REPLY == result)
                    {
                        return result;
                    }
                    if (commResult.NO_REPLY == result)
                    {
                        return result;
                    }

                    if (commResult.COMMS_LOSS == result)
                    {
                        return result;
                    }
                }
            }

            // With an empty data array neither loop sends a block, but the drive branch has still
            // sent the header.
            return commResult.SUCCESS;
        }

        /// <summary>
        /// Reads the bulk params by group index.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="totalNumberToRead">The total number to read.</param>
        /// <param name="group">The group.</param>
        /// <param name="readParameterValue">The read parameter value.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult ReadBulkParamsByGroupIndex(targetDevice target, int address, int totalNumberToRead,
                                    int group, out ReadParameterValue[] readParameterValue, bool? sendSyncMsg)
        {
            // Reads a fixed range of 8-value blocks chosen by group into an array of
            // totalNumberToRead entries. Where the values land is decided by the block index the
            // reply echoes at offset 5, not by the index requested.
            int numberToRead = 0;
            int startMessageIndex = 0;
            byte[] msgBuffer = new byte[10];
            byte[] reply = new byte[50];
            commResult result = commResult.NO_REPLY;

            // Group 1 reads blocks 0 and 1, and group 2 reads blocks 1 to 7. Any other group reads
            // nothing and returns SUCCESS with an untouched array.
            switch (group)
            {
                case 1:
                    numberToRead = 2;
                    startMessageIndex = 0;
                    break;
                case 2:
                    numberToRead = 7;
                    startMessageIndex = 1;
                    break;
                default:
                    break;
            }

            readParameterValue = new ReadParameterValue[totalNumberToRead];

            if (!sendSyncMsg.HasValue)
            {
                // Sync mode is resolved here for both targets, while WriteBulkParams and
                // ReadBulkParams resolve it only for the drive.
                sendSyncMsg = !ListenForSyncMessage();
            }

            if (target == targetDevice.DRIVE)
            {
                // The drive gets command 23. The other target gets its own start flag with 255 and
                // 243.
                msgBuffer[0] = (byte)CMD_STARTFLAG;
                WriteValueToMessage(msgBuffer, 1, address);
                WriteValueToMessage(msgBuffer, 3, 23);
            }
            else
            {
                msgBuffer[0] = (byte)CMD_STARTFLAG_OPTISTICK;
                WriteValueToMessage(msgBuffer, 1, 255);
                WriteValueToMessage(msgBuffer, 3, 243);
            }

            for (int index = startMessageIndex; index < startMessageIndex + numberToRead; index++)
            {
                WriteValueToMessage(msgBuffer, 5, index);
                // The 10-byte request gets its checksum at 7 and 8; Get_Checksum is passed a fixed
                // 6 here instead of an upper bound.
                byte[] check = Get_Checksum(msgBuffer, 1, 6);
                msgBuffer[7] = check[0];
                msgBuffer[8] = check[1];
                msgBuffer[9] = (byte)CMD_ENDFLAG;

                //prompt paint on main window.
                Application.DoEvents();
                result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 6);
                if (commResult.ERROR_REPLY == result)
                {
                    return result;
                }
                if (commResult.NO_REPLY == result)
                {
                    return result;
                }
                if (commResult.COMMS_LOSS == result)
                {
                    return result;
                }

                for (int bufferAdd = 0; bufferAdd < NUM_VALUES_PER_BULK_MSG; bufferAdd++)
                {
                    int theGroup = ReadValueFromMessage(reply, 5);
                    ReadParameterValue value1 = new ReadParameterValue();
                    value1.Value = ReadValueFromMessage(reply, 7 + bufferAdd * 4) * 256;
                    value1.Value += ReadValueFromMessage(reply, 9 + bufferAdd * 4);
                    // Values that would land at or past totalNumberToRead are dropped. With group
                    // 2 and a total of 60, blocks 1 to 7 cover positions 8 to 63, and only 8 to 59
                    // are kept.
                    if ((theGroup * NUM_VALUES_PER_BULK_MSG) + bufferAdd < totalNumberToRead)
                    {
                        readParameterValue[theGroup * NUM_VALUES_PER_BULK_MSG + bufferAdd] = value1;
                    }
                }
            }
            return commResult.SUCCESS;
        }

        /// <summary>
        /// Reads the user default params.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="totalNumberToRead">The total number to read.</param>
        /// <param name="userDefaultParamValue">The user default param value.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <param name="progress">The progress.</param>
        /// <returns></returns>
        public override DriveComms.commResult ReadUserDefaultParams(int address, int totalNumberToRead,
                                    out ReadParameterValue[] userDefaultParamValue, bool? sendSyncMsg, IProgressFeedback progress)
        {
            // Reads the user-default values in 8-value blocks. Block n is requested as n + 100,
            // and the values are stored by the index the reply echoes. progress may be null, and
            // every use of it is guarded.
            byte[] msgBuffer = new byte[10];
            byte[] reply = new byte[50];
            commResult result = commResult.NO_REPLY;
            int cnt_retry = 0;

            userDefaultParamValue = new ReadParameterValue[totalNumberToRead];

            if (!sendSyncMsg.HasValue)
            {
                sendSyncMsg = !ListenForSyncMessage();
            }

            if (progress != null)
            {
                progress.Minimum = 0;
                progress.Maximum = totalNumberToRead / NUM_VALUES_PER_BULK_MSG;
                progress.Current = 0;
            }

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 23);

            for (int index = 0; (index * NUM_VALUES_PER_BULK_MSG) < totalNumberToRead; index++)
            {
                if (progress != null)
                {
                    progress.Message = Notification.GetFormattedString("P2ReadUserParamsProgressMessage", address);
                }

                // cnt_retry counts echo mismatches in a row and is tested before each request.
                // After six mismatches in a row the method returns ERROR_REPLY without sending
                // again.
                if (cnt_retry > 5)
                {
                    return commResult.ERROR_REPLY;
                }

                //Set block index
                WriteValueToMessage(msgBuffer, 5, index + 100);

                // Block 2 goes out as 102, and its values belong at positions 16 to 23.
                byte[] check = Get_Checksum(msgBuffer, 1, 6);
                msgBuffer[7] = check[0];
                msgBuffer[8] = check[1];
                msgBuffer[9] = (byte)CMD_ENDFLAG;

                //prompt paint on main window.
                Application.DoEvents();
                if (progress != null && progress.Cancel)
                {
                    return commResult.NO_REPLY;
                }
                result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 6);
                // On ERROR_REPLY, only an error code of 20 at offset 5 is passed on as
                // ERROR_REPLY; any other code is reported as NO_REPLY.
                if (commResult.ERROR_REPLY == result)
                {
                    char now = ReadValueFromMessage(reply, 5);
                    if (now == 20)
                    {
                        return result;
                    }
                    return commResult.NO_REPLY;
                }
                if (commResult.NO_REPLY == result || commResult.COMMS_LOSS == result)
                {
                    return result;
                }

                //Check returned block index == requested block index
                int old = ReadValueFromMessage(reply, 5);
                // On a mismatch, index-- makes the next pass request the same block again. The
                // values just received are still stored below, at the position of the block the
                // reply echoed.
                if (old != (index + 100))
                {
                    index--;
                    cnt_retry++;
                }
                else
                {
                    cnt_retry = 0;
                }

                for (int bufferAdd = 0; bufferAdd < NUM_VALUES_PER_BULK_MSG; bufferAdd++)
                {
                    ReadParameterValue value1 = new ReadParameterValue();
                    value1.Value = ReadValueFromMessage(reply, 7 + bufferAdd * 4) * 256;
                    value1.Value += ReadValueFromMessage(reply, 9 + bufferAdd * 4);
                    // (old - 100) * 8 maps an echoed 102 to positions 16 to 23; positions at or
                    // past totalNumberToRead are skipped.
                    if ((old - 100) * NUM_VALUES_PER_BULK_MSG + bufferAdd < totalNumberToRead)
                    {
                        userDefaultParamValue[(old - 100) * NUM_VALUES_PER_BULK_MSG + bufferAdd] = value1;
                    }
                }
                if (progress != null)
                {
                    // Current counts completed blocks. After a mismatch index was decremented, so
                    // Current does not advance for that pass.
                    progress.Current = index + 1;
                }
            }
            return commResult.SUCCESS;
        }
        /// <summary>
        /// Reads the user PLC params.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="unicodeList">The unicode list.</param>
        /// <param name="count">The count.</param>
        /// <param name="userPLCParams">The user PLC params.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <param name="progress">The progress.</param>
        /// <returns></returns>
        public override DriveComms.commResult ReadUserPLCParams(int address, Int32[] unicodeList, out int count, out ReadParameterValue[] userPLCParams, bool? sendSyncMsg, IProgressFeedback progress)
        {
            // Sends nothing: count is 0, the array is null and ERROR_REPLY is returned.
            count = 0;
            userPLCParams = null;
            return commResult.ERROR_REPLY;
        }
        /// <summary>
        /// Reads the PLC language register.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="plcCode">The PLC code.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult ReadPLCLanguageRegister(int address, out int plcCode, bool? sendSyncMsg)
        {
            // Sends nothing: plcCode is 0 and ERROR_REPLY is returned.
            plcCode = 0;
            return commResult.ERROR_REPLY;
        }
        /// <summary>
        /// Reads the bulk params.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="totalNumberToRead">The total number to read.</param>
        /// <param name="readParameterValue">The read parameter value.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <param name="progress">The progress.</param>
        /// <returns></returns>
        public override DriveComms.commResult ReadBulkParams(targetDevice target, int address, int totalNumberToRead,
                                    out ReadParameterValue[] readParameterValue, bool? sendSyncMsg, IProgressFeedback progress)
        {
            // Reads totalNumberToRead values in 8-value blocks from block 0. The drive branch
            // checks the echoed block index and repeats the request on a mismatch. The other
            // branch stores each reply by the index it requested.
            byte[] msgBuffer = new byte[10];
            byte[] reply = new byte[50];
            commResult result = commResult.NO_REPLY;
            int retryTimes = 0;

            readParameterValue = new ReadParameterValue[totalNumberToRead];

            if (target == targetDevice.DRIVE)
            {
                // Only the drive branch resolves a null sendSyncMsg here; the other branch passes
                // it on as given.
                if (!sendSyncMsg.HasValue)
                {
                    sendSyncMsg = !ListenForSyncMessage();
                }

                if (progress != null)
                {
                    progress.Minimum = 0;
                    progress.Maximum = totalNumberToRead / NUM_VALUES_PER_BULK_MSG;
                    progress.Current = 0;
                }

                msgBuffer[0] = (byte)CMD_STARTFLAG;
                WriteValueToMessage(msgBuffer, 1, address);
                WriteValueToMessage(msgBuffer, 3, 23);

                for (int index = 0; (index * NUM_VALUES_PER_BULK_MSG) < totalNumberToRead; index++)
                {
                    if (progress != null)
                    {
                        progress.Message = Notification.GetFormattedString("P2ReadBulkParamsProgressMessage", address);
                    }

                    // Six echo mismatches in a row end the read with ERROR_REPLY before a seventh
                    // request goes out.
                    if (retryTimes > 5)
                    {
                        return commResult.ERROR_REPLY;
                    }

                    // During TXIN upload, the first block index is 100. for args files, still 0
                    WriteValueToMessage(msgBuffer, 5, index);
                    byte[] check = Get_Checksum(msgBuffer, 1, 6);
                    msgBuffer[7] = check[0];
                    msgBuffer[8] = check[1];
                    msgBuffer[9] = (byte)CMD_ENDFLAG;

                    //prompt paint on main window.
                    Application.DoEvents();
                    if (progress != null && progress.Cancel)
                    {
                        return commResult.NO_REPLY;
                    }
                    result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 6);
                    if (commResult.ERROR_REPLY == result)
                    {
                        return result;
                    }
                    if (commResult.NO_REPLY == result || commResult.COMMS_LOSS == result)
                    {
                        return result;
                    }

                    // now is the block index the reply echoes. When it differs, index-- repeats
                    // the request, while the values are still stored at now's position.
                    int now = ReadValueFromMessage(reply, 5);
                    if (now != index)
                    {
                        index--;
                        retryTimes++;
                    }
                    else
                    {
                        retryTimes = 0;
                    }
                    // The literal 8 equals NUM_VALUES_PER_BULK_MSG. With the 4-byte stride, value
                    // k is read from 7 + 4k and 9 + 4k, so value 7 comes from 35 and 37.
                    for (int bufferAdd = 0; bufferAdd < 8; bufferAdd++)
                    {
                        ReadParameterValue value1 = new ReadParameterValue();
                        value1.Value = ReadValueFromMessage(reply, 7 + bufferAdd * 4) * 256;
                        value1.Value += ReadValueFromMessage(reply, 9 + bufferAdd * 4);
                        if ((now * NUM_VALUES_PER_BULK_MSG) + bufferAdd < totalNumberToRead)
                        {
                            readParameterValue[(now * NUM_VALUES_PER_BULK_MSG) + bufferAdd] = value1;
                        }
                    }
                    if (progress != null)
                    {
                        progress.Current = index + 1;
                    }
                }
            }
            else
            {
                // Other target: its own start flag, address field 255 and command 241.
                // ReadInfoMessage reads the bootloader and the remaining targets through this
                // branch.
                msgBuffer[0] = (byte)CMD_STARTFLAG_OPTISTICK;
                WriteValueToMessage(msgBuffer, 1, 255);
                WriteValueToMessage(msgBuffer, 3, 241);

                if (progress != null)
                {
                    progress.Minimum = 0;
                    progress.Maximum = totalNumberToRead / NUM_VALUES_PER_BULK_MSG;
                    progress.Current = 0;
                }

                for (int index = 0; (index * NUM_VALUES_PER_BULK_MSG) < totalNumberToRead; index++)
                {
                    WriteValueToMessage(msgBuffer, 5, index);
                    byte[] check = Get_Checksum(msgBuffer, 1, 6);
                    msgBuffer[7] = check[0];
                    msgBuffer[8] = check[1];
                    msgBuffer[9] = (byte)CMD_ENDFLAG;

                    //prompt paint on main window.
                    Application.DoEvents();
                    if (progress != null && progress.Cancel)
                    {
                        return commResult.NO_REPLY;
                    }
                    result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 6);
                    if (commResult.ERROR_REPLY == result)
                    {
                        return result;
                    }
                    if (commResult.NO_REPLY == result)
                    {
                        return result;
                    }
                    if (commResult.COMMS_LOSS == result)
                    {
                        return result;
                    }

                    for (int bufferAdd = 0; bufferAdd < 8; bufferAdd++)
                    {
                        ReadParameterValue value1 = new ReadParameterValue();
                        value1.Value = ReadValueFromMessage(reply, 7 + bufferAdd * 4) * 256;
                        value1.Value += ReadValueFromMessage(reply, 9 + bufferAdd * 4);
                        // With no echo check here, values go by the requested index. With a total
                        // of 10, block 1 fills positions 8 and 9 and drops its other six values.
                        if ((index * NUM_VALUES_PER_BULK_MSG) + bufferAdd < totalNumberToRead)
                        {
                            readParameterValue[(index * NUM_VALUES_PER_BULK_MSG) + bufferAdd] = value1;
                        }
                    }
                    if (progress != null)
                    {
                        progress.Current = index + 1;
                    }
                }
            }
            // A totalNumberToRead of 0 sends no request and returns SUCCESS with an empty array.
            return commResult.SUCCESS;
        }

        /// <summary>
        /// Writes the list single param.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="group">The group.</param>
        /// <param name="param">The param.</param>
        /// <param name="subParam">The sub param.</param>
        /// <param name="value">The value.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult WriteListSingleParam(targetDevice target, int address, int group, int param, int subParam, short value, bool? sendSyncMsg)
        {
            // Command 9 carries param and subParam at 5 and 7, a zero third field, and then the
            // value split into two bytes.
            byte[] msgBuffer = new byte[E3_SYNMESS_LENGTH];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 9);
            WriteValueToMessage(msgBuffer, 5, param);
            WriteValueToMessage(msgBuffer, 7, subParam);
            WriteValueToMessage(msgBuffer, 9, 0);
            // value is signed, so it is sent as its unsigned 16-bit pattern. For example, -1
            // gives 255 and 255.
            WriteValueToMessage(msgBuffer, 11, (ushort)value / 256);
            WriteValueToMessage(msgBuffer, 13, (ushort)value % 256);
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[15] = check[0];
            msgBuffer[16] = check[1];
            msgBuffer[17] = (byte)CMD_ENDFLAG;

            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 10);

            return result;
        }
        /// <summary>
        /// Writes the list completion.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult WriteListCompletion(targetDevice target, int address, bool? sendSyncMsg)
        {
            // The same command 9 frame as WriteListSingleParam, but with param 0, 0xff in the next
            // two fields and a zero value.
            byte[] msgBuffer = new byte[E3_SYNMESS_LENGTH];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 9);
            WriteValueToMessage(msgBuffer, 5, 0);
            WriteValueToMessage(msgBuffer, 7, 0xff);
            WriteValueToMessage(msgBuffer, 9, 0xff);
            WriteValueToMessage(msgBuffer, 11, 0);
            WriteValueToMessage(msgBuffer, 13, 0); ;
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[15] = check[0];
            msgBuffer[16] = check[1];
            msgBuffer[17] = (byte)CMD_ENDFLAG;
            commResult result = commResult.NO_REPLY;
            result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 10);
            return result;
        }

        /// <summary>
        /// Reads the info message.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="infoMessage">The info message.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult ReadInfoMessage(targetDevice target, int address, out InfoMessage infoMessage, bool? sendSyncMsg)
        {
            // Fills an InfoMessage in one of three ways. The drive gets a command-16 frame. The
            // bootloader is read as one 8-value block, and any other target as 10 values (two
            // blocks). Both block reads use ReadBulkParams with target OPTISTICK, sync off and no
            // progress.
            infoMessage = new InfoMessage();
            commResult result;
            if (target == targetDevice.DRIVE)
            {
                byte[] msgBuffer = new byte[8];
                byte[] reply = new byte[50];

                msgBuffer[0] = (byte)CMD_STARTFLAG;
                WriteValueToMessage(msgBuffer, 1, address);
                WriteValueToMessage(msgBuffer, 3, 16);
                byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
                msgBuffer[5] = check[0];
                msgBuffer[6] = check[1];
                msgBuffer[7] = (byte)CMD_ENDFLAG;

                result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 4);

                // Seven words are rebuilt from high/low pairs at offsets 5 to 27. This reply has
                // no DriveIDAndInfo, so it is set to 0.
                if ((reply != null) && (commResult.SUCCESS == result))
                {
                    infoMessage.DriveSizeAndInfo = (ReadValueFromMessage(reply, 5) << 8) + ReadValueFromMessage(reply, 7);
                    infoMessage.DriveIDAndInfo = 0;
                    infoMessage.PowerRating = (ReadValueFromMessage(reply, 9) << 8) + ReadValueFromMessage(reply, 11);
                    infoMessage.IOSoftVer = (ReadValueFromMessage(reply, 13) << 8) + ReadValueFromMessage(reply, 15);
                    infoMessage.IOSoftChecksum = (ReadValueFromMessage(reply, 17) << 8) + ReadValueFromMessage(reply, 19);
                    infoMessage.PowerSoftVer = (ReadValueFromMessage(reply, 21) << 8) + ReadValueFromMessage(reply, 23);
                    infoMessage.PowerSoftChecksum = (ReadValueFromMessage(reply, 25) << 8) + ReadValueFromMessage(reply, 27);
                    // PowerUnit is bit 0x10 of DriveSizeAndInfo: 0x0213 gives 1, and 0x0203 gives
                    // 0.
                    infoMessage.PowerUnit = (infoMessage.DriveSizeAndInfo & 0x10) == 0 ? 0 : 1;
                }
            }
            else if (target == targetDevice.BOOTLOADER)
            {
                ReadParameterValue[] values;
                result = this.ReadBulkParams(targetDevice.OPTISTICK, address, 8, out values, false, null);
                if (commResult.SUCCESS == result)
                {
                    infoMessage.DriveIDAndInfo = values[0].Value;
                    infoMessage.DriveSizeAndInfo = values[1].Value;
                    infoMessage.PowerRating = values[2].Value;
                    infoMessage.IOSoftVer = values[3].Value;
                    infoMessage.IOSoftChecksum = values[4].Value;
                    infoMessage.PowerSoftVer = values[5].Value;
                    infoMessage.PowerSoftChecksum = values[6].Value;
                    infoMessage.PowerUnit = (infoMessage.DriveSizeAndInfo & 0x10) == 0 ? 0 : 1;
                }
            }
            else
            {
                ReadParameterValue[] values;
                result = this.ReadBulkParams(targetDevice.OPTISTICK, address, 10, out values, false, null);
                if (commResult.SUCCESS == result)
                {
                    infoMessage.DriveIDAndInfo = values[0].Value;
                    infoMessage.DriveSizeAndInfo = values[1].Value;
                    infoMessage.PowerRating = values[2].Value;
                    infoMessage.IOSoftVer = values[3].Value;
                    infoMessage.IOSoftChecksum = values[4].Value;
                    infoMessage.PowerSoftVer = values[5].Value;
                    infoMessage.PowerSoftChecksum = values[6].Value;
                    // Here PowerUnit comes from the low byte of values[7] instead of the size bit.
                    infoMessage.PowerUnit = (values[7].Value & 0x00ff);
                    // DriveIDAndInfo is widened by one byte. When its 0xF0 bits equal 0x20,
                    // values[9] becomes the new low byte, so 0x25 with values[9] 0x03 gives
                    // 0x2503. Otherwise a values[9] of 2 appends 0xF2, so 0x31 becomes 0x31F2. In
                    // every other case the value stays as read.
                    if ((infoMessage.DriveIDAndInfo & 0x00f0) == 0x0020)
                    {
                        infoMessage.DriveIDAndInfo = (infoMessage.DriveIDAndInfo << 8) + values[9].Value;
                    }
                    else if (values[9].Value == 0x02)
                    {
                        infoMessage.DriveIDAndInfo = (infoMessage.DriveIDAndInfo << 8) + 0xf2;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the drive sub code.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="value">The value.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult ReadDriveSubCode(targetDevice target, int address, out int value, bool? sendSyncMsg)
        {
            // Read command 7 with fields 0, 0 and 10. The result word is rebuilt from 11 and 13
            // only on SUCCESS; otherwise value stays 0.
            value = 0;
            commResult result;
            byte[] msgBuffer = new byte[14];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 7);
            WriteValueToMessage(msgBuffer, 5, 0);
            WriteValueToMessage(msgBuffer, 7, 0);
            WriteValueToMessage(msgBuffer, 9, 10);
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[11] = check[0];
            msgBuffer[12] = check[1];
            msgBuffer[13] = (byte)CMD_ENDFLAG;

            result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 10);

            if (commResult.SUCCESS == result)
            {
                value = (ReadValueFromMessage(reply, 11) << 8) + ReadValueFromMessage(reply, 13);
            }
            return result;
        }
        /// <summary>
        /// Sets the drive control mode.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="value">The value.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult SetDriveControlMode(targetDevice target, int address, ushort value, bool? sendSyncMsg)
        {
            // Write command 8 to param 12 with zero subParam and third field. The value is split
            // high and low, so 0x0102 goes out as 1 and 2.
            byte[] msgBuffer = new byte[E3_SYNMESS_LENGTH];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 8);
            WriteValueToMessage(msgBuffer, 5, 12);
            WriteValueToMessage(msgBuffer, 7, 0);
            WriteValueToMessage(msgBuffer, 9, 0);
            WriteValueToMessage(msgBuffer, 11, value / 256);
            WriteValueToMessage(msgBuffer, 13, value % 256);
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[15] = check[0];
            msgBuffer[16] = check[1];
            msgBuffer[17] = (byte)CMD_ENDFLAG;

            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 10);

            return result;
        }

        /// <summary>
        /// Reads the drive status and control registers.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="driveStatus">The drive status.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult ReadDriveStatusAndControlRegisters(targetDevice target, int address, out int[] driveStatus, bool? sendSyncMsg)
        {
            // Sends command 0x11 and unpacks the reply into 11 entries. [0] is the status, [1] the
            // error code, and [2] and [3] are the low nibble and the upper bits of the terminal
            // status. [5] and [4] are the two control registers, [6] to [8] are three words and
            // [10] is the 24 V flag. [9] is never written and stays 0.
            byte[] msgBuffer = new byte[8];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 0x11);
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[5] = check[0];
            msgBuffer[6] = check[1];
            msgBuffer[7] = (byte)CMD_ENDFLAG;

            driveStatus = new int[11];

            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 4);

            // The highest offsets read are 0x1f and 0x21, hence the length test. A shorter or
            // missing reply leaves every entry 0, while result is still returned.
            if ((reply != null) && (reply.Length > 32))
            {
                int statusWord = ReadValueFromMessage(reply, 5);

                // This priority differs from GetDriveStatus. Standby comes first, then autotune,
                // running and tripped; anything else, zero or not, is STOPPED, and foldback is
                // never reported.
                if ((statusWord & 0x0010) > 0)
                {
                    driveStatus[0] = (int)DriveComms.driveStatus.STANDBY;
                }
                else if ((statusWord & 0x0020) > 0)
                {
                    driveStatus[0] = (int)DriveComms.driveStatus.AUTOTUNE;
                }
                else if ((statusWord & 0x0001) > 0)
                {
                    driveStatus[0] = (int)DriveComms.driveStatus.RUNNING;
                }
                else if ((statusWord & 0x0002) > 0)
                {
                    driveStatus[0] = (int)DriveComms.driveStatus.TRIPPED;
                }
                else
                {
                    driveStatus[0] = (int)DriveComms.driveStatus.STOPPED;
                }
                driveStatus[1] = ReadValueFromMessage(reply, 7);                                    // Error code

                int terminalStatus = ReadValueFromMessage(reply, 9);
                driveStatus[2] = (terminalStatus & 0x0f);                                           // Current Hand off auto mode
                // terminalStatus >> 7 keeps bit 7 and above: 0x8B gives 1 here and 0xB in [2].
                driveStatus[3] = terminalStatus >> 7;                                               // don't care

                driveStatus[5] = ReadValueFromMessage(reply, 11);                                   // Control Register 1

                // Bit 0x0008 of control register 1 replaces whatever status was chosen above with
                // ExtendedDriveStatus.DRV_OVERLOAD.
                if ((driveStatus[5] & 0x0008) > 0)													// Set overload status
                {
                    driveStatus[0] = (int)ExtendedDriveStatus.DRV_OVERLOAD;
                }

                driveStatus[4] = ReadValueFromMessage(reply, 13);                                   // Control Register 2

				// The hex offsets 0x13/0x15, 0x1b/0x1d and 0x1f/0x21 are 19/21, 27/29 and 31/33.
				// Offsets 17, 23 and 25 are not read.
				driveStatus[6] = (ReadValueFromMessage(reply, 0x13) << 8) + ReadValueFromMessage(reply, 0x15);	// Motor Load
                
                driveStatus[7] = (ReadValueFromMessage(reply, 0x1b) << 8) + ReadValueFromMessage(reply, 0x1d);      //Actual Frequency
                driveStatus[8] = (ReadValueFromMessage(reply, 0x1f) << 8) + ReadValueFromMessage(reply, 0x21);      //Power Consumption

                //Get Ext24V from driveStatus, used in E3 parameter disable
                if (driveStatus[0] != (int)ExtendedDriveStatus.DRV_TRIPPED && (driveStatus[5] & 0x0010) == 0 && (ReadValueFromMessage(reply, 0xf) & 0x0001) != 0)
                {
                    driveStatus[10] = 1;
                }
                else
                {
                    driveStatus[10] = 0;
                }
            }

            return result;
        }
        /// <summary>
        /// Reads the terminal status.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="terminalStatus">The terminal status.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult ReadTerminalStatus(targetDevice target, int address, out int terminalStatus, bool? sendSyncMsg)
        {
            byte[] msgBuffer = new byte[8];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            // The command code is E3_SYNMESS_LENGTH - 1, that is 17. Only the terminal field at
            // offset 9 is used, masked to its low nibble, so 0x2B gives 11.
            WriteValueToMessage(msgBuffer, 3, E3_SYNMESS_LENGTH - 1);
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[5] = check[0];
            msgBuffer[6] = check[1];
            msgBuffer[7] = (byte)CMD_ENDFLAG;

            terminalStatus = 0;

            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 4);

            // A missing reply, or one of 32 bytes or fewer, leaves terminalStatus at 0.
            if ((reply != null) && (reply.Length > 32))
            {
                int status = ReadValueFromMessage(reply, 9);
                terminalStatus = status & 0x0f;
            }

            return result;
        }

        /// <summary>
        /// Drives the display request.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="DisplayValue">The display value.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult DriveDisplayRequest(targetDevice target, int address, out int[] DisplayValue, bool? sendSyncMsg)
        {
            // The command code is E3_SYNMESS_LENGTH, that is 18. Of the 14 entries, 6, 7, 8 and 13
            // are never written, and 10 and 12 are set to 0.
            DisplayValue = new int[14];
            byte[] msgBuffer = new byte[8];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, E3_SYNMESS_LENGTH);
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[5] = check[0];
            msgBuffer[6] = check[1];
            msgBuffer[7] = (byte)CMD_ENDFLAG;

            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 4);

            if (reply != null)
            {
                DisplayValue[0] = (ReadValueFromMessage(reply, 5) << 8) + ReadValueFromMessage(reply, 7);               // error code
                // referenceSpeed is stored raw in [1], with the decimal count in [9].
                // DownloadSpeedRef2 divides it instead.
                int referenceSpeed = (ReadValueFromMessage(reply, 9) << 8) + ReadValueFromMessage(reply, 11);
                DisplayValue[11] = (ReadValueFromMessage(reply, 15) << 8) + ReadValueFromMessage(reply, 17);   // Power(percentage)
                int speedDecimal = ReadValueFromMessage(reply, 13);
                DisplayValue[1] = referenceSpeed;
                DisplayValue[9] = speedDecimal;
                DisplayValue[10] = 0;
                DisplayValue[4] = ReadValueFromMessage(reply, 19);
                DisplayValue[5] = (ReadValueFromMessage(reply, 21) << 8) + ReadValueFromMessage(reply, 23);
                DisplayValue[12] = 0;
                DisplayValue[2] = (ReadValueFromMessage(reply, 25) << 8) + ReadValueFromMessage(reply, 27);
                DisplayValue[3] = (ReadValueFromMessage(reply, 29) << 8) + ReadValueFromMessage(reply, 31);
            }

            return result;
        }

        /// <summary>
        /// Downloads the speed ref1.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="speedRef">The speed ref.</param>
        /// <param name="driveStatus">The drive status.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult DownloadSpeedRef1(targetDevice target, int address, int speedRef, out int[] driveStatus, bool? sendSyncMsg)
        {
            // Command 0x14 with the speed reference split into two bytes: 1500 gives (byte)(1500
            // >> 8) = 5 and 1500 & 0xff = 220. The byte casts keep only the low 16 bits of
            // speedRef.
            byte[] msgBuffer = new byte[12];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 0x14);
            WriteValueToMessage(msgBuffer, 5, (byte)(speedRef >> 8));
            WriteValueToMessage(msgBuffer, 7, (byte)(speedRef & 0xff));
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[9] = check[0];
            msgBuffer[10] = check[1];
            msgBuffer[11] = (byte)CMD_ENDFLAG;

            driveStatus = new int[10];

            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 4);

            if ((reply != null) && (reply.Length > 32))
            {
                int statusWord = ReadValueFromMessage(reply, 5);

                // Only the exact words 0, 1, 2 and 0x11 are mapped, to 0, 1, 2 and 3. Any other
                // word leaves [0] at 0, the same as a zero word.
                if (statusWord == 0)
                {
                    driveStatus[0] = 0;
                }
                else if (statusWord == 1)
                {
                    driveStatus[0] = 1;
                }
                else if (statusWord == 2)
                {
                    driveStatus[0] = 2;
                }
                else if (statusWord == 0x11)
                {
                    driveStatus[0] = 3;
                }

                // The rest of the decoding matches ReadDriveStatusAndControlRegisters, but with no
                // overload override and no 24 V flag; offset 27 here is the same field as 0x1b
                // there.
                driveStatus[1] = ReadValueFromMessage(reply, 7);                    // Error code
                int terminalStatus = ReadValueFromMessage(reply, 9);
                driveStatus[2] = (terminalStatus & 0x0f);                           // Current Hand off auto mode
                driveStatus[3] = terminalStatus >> 7;                               // don't care

                driveStatus[5] = ReadValueFromMessage(reply, 11);                   // Control Register 1
                driveStatus[4] = ReadValueFromMessage(reply, 13);                   // Control Register 2

				driveStatus[6] = (ReadValueFromMessage(reply, 0x13) << 8) + ReadValueFromMessage(reply, 0x15);	// Motor Load
                
                driveStatus[7] = (ReadValueFromMessage(reply, 27) << 8) + ReadValueFromMessage(reply, 0x1d);        //Actual Frequency
                driveStatus[8] = (ReadValueFromMessage(reply, 0x1f) << 8) + ReadValueFromMessage(reply, 0x21);      //Power Consumption
            }

            return result;
        }

        /// <summary>
        /// Downloads the speed ref2.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="speedRef">The speed ref.</param>
        /// <param name="DisplayValue">The display value.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult DownloadSpeedRef2(targetDevice target, int address, int speedRef, out int[] DisplayValue, bool? sendSyncMsg)
        {
            // Command 0x15. The reply is decoded as in DriveDisplayRequest, except for [1] and
            // [12].
            DisplayValue = new int[14];
            byte[] msgBuffer = new byte[12];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 0x15);
            WriteValueToMessage(msgBuffer, 5, (byte)(speedRef >> 8));
            WriteValueToMessage(msgBuffer, 7, (byte)(speedRef & 0xff));
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[9] = check[0];
            msgBuffer[10] = check[1];
            msgBuffer[11] = (byte)CMD_ENDFLAG;

            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 4);

            if (reply != null)
            {
                DisplayValue[0] = (ReadValueFromMessage(reply, 5) << 8) + ReadValueFromMessage(reply, 7);                   // error code
                int referenceSpeed = (ReadValueFromMessage(reply, 9) << 8) + ReadValueFromMessage(reply, 11);
                DisplayValue[11] = (ReadValueFromMessage(reply, 15) << 8) + ReadValueFromMessage(reply, 17);       // Power(percentage)
                int speedDecimal = ReadValueFromMessage(reply, 13);
                // A speedDecimal of 0 scales the reference by 10/6, so 300 becomes 3000 / 6 = 500.
                // Otherwise the reference is divided, so 3000 with a speedDecimal of 10 gives 300.
                // Integer division drops any remainder in both cases.
                if (speedDecimal == 0)                   // Frequency hz/rpm is 3000f/hz for 4 pole
                {
                    DisplayValue[1] = (referenceSpeed * 10) / 6;
                }
                else
                {
                    DisplayValue[1] = (referenceSpeed / speedDecimal);
                }
				DisplayValue[9] = speedDecimal;

                DisplayValue[10] = 0;   // not supported for E3
                DisplayValue[4] = ReadValueFromMessage(reply, 19);
                DisplayValue[5] = (ReadValueFromMessage(reply, 21) << 8) + ReadValueFromMessage(reply, 23);
                // [12] is 0xffff here, but 0 in DriveDisplayRequest.
                DisplayValue[12] = 0xffff;
                DisplayValue[2] = (ReadValueFromMessage(reply, 25) << 8) + ReadValueFromMessage(reply, 27);
                DisplayValue[3] = (ReadValueFromMessage(reply, 29) << 8) + ReadValueFromMessage(reply, 31);                 // Motor Power
            }

            return result;
        }


        /// <summary>
        /// After finding the first letter, need 9.5 bits = 4.75ms at 19200 baud
        /// </summary>
        /// <returns></returns>
        public override bool ListenForSyncMessage()
        {
            // Returns true once a well-formed sync frame arrives within about 120 ms. A frame
            // starts at the head character, ends at the carriage return and must be exactly 18
            // characters long. The device mark must sit at index 1, and characters 15 and 16 must
            // match the checksum computed from index 1.
            bool message_ok = false;
            string inputdata = "";

            bool isStart = false;
            bool isEnd = false;

            try
            {
                // Opens the port if needed and drops anything already buffered, so only bytes
                // arriving after the call count. Any failure in this step returns false.
                if (!serialPort.IsOpen)
                {
                    serialPort.Open();
                }

                if (serialPort.IsOpen)
                {
                    serialPort.DiscardInBuffer();
                }
            }
            catch
            {
                return false;
            }

            byte[] readBuffer = new byte[1];

            // No lock is taken here. Calls from inside WriteToDriveAndGetReply run under its lock;
            // the bulk methods call this without one.
            int start = System.Environment.TickCount;
            int timeout = start + 120;

            try
            {
                while (System.Environment.TickCount < timeout)
                {
                    if ((serialPort.BytesToRead > 0) && (1 == serialPort.Read(readBuffer, 0, 1)))
                    {
                        // A head character anywhere restarts the frame, just as the start flag
                        // does in ReadMessage.
                        if (E3_SYNMESS_HEAD == readBuffer[0]) //first we start the command:'#2'
                        {
                            isStart = true;
                            inputdata = "";
                        }
                        if (isStart)
                        {
                            inputdata = inputdata + (char)readBuffer[0];
                            if (CMD_ENDFLAG == readBuffer[0])//second we end the command:'\r'
                            {
                                isEnd = true;
                            }
                            if (isEnd)
                            {
                                // A frame that ends at any other length, such as 17 characters, is
                                // dropped, and scanning resumes at the next head character.
                                if (inputdata.Length == 18)//third we check the message length
                                {
                                    // Get_Checksum runs over the ASCII bytes of the collected
                                    // text. Its two result bytes are compared directly with
                                    // characters 15 and 16.
                                    byte[] buffer = Get_Checksum(System.Text.Encoding.ASCII.GetBytes(inputdata), 1, 14);
                                    if ((inputdata[1] == E3_SYNMESS_DEVICEMARK) && (inputdata[15] == buffer[0]) && (inputdata[16] == buffer[1]))//fouth we check message head '#2' and checksum
                                    {
                                        message_ok = true;
                                        break;//This is a valid SyncMessage, quit the loop now
                                    }
                                    else//message head or checksum is wrong
                                    {
                                        inputdata = "";
                                        isStart = false;
                                        isEnd = false;
                                    }
                                }
                                else//fail to reach the 18 bytes, something wrong
                                {
                                    inputdata = "";
                                    isStart = false;
                                    isEnd = false;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                //Most likely the serial port has been closed and holds a lock
                //catch this exception so that caller doesn't get stuck.
            }

            // false after the window runs out, or when the port throws while reading.
            return message_ok;
        }

        /// <summary>
        /// Sends the sync MSG.
        /// </summary>
        protected override void SendSyncMsg()
        {
            // Writes the fixed 18-byte sync frame. WriteToDriveAndGetReply calls this before and
            // after the command when this side supplies the sync.
            serialPort.Write(E3_SYNMESS_CONTENT, 0, E3_SYNMESS_CONTENT.Length);
        }

        /// <summary>
        /// Reads the opti stick info.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <returns></returns>
        public override DriveComms.commResult ReadOptiStickInfo(out int version)
        {
            // Queries the other target with its start flag, address field 255, command 240 and a
            // zero field, always with sync on. version is the word at offsets 7 and 9, so 1 and 2
            // give 258.
            byte[] msgBuffer = new byte[10];
            byte[] reply = new byte[50];
            commResult result = commResult.NO_REPLY;

            version = 0;

            msgBuffer[0] = (byte)CMD_STARTFLAG_OPTISTICK;
            WriteValueToMessage(msgBuffer, 1, 255);
            WriteValueToMessage(msgBuffer, 3, 240);
            WriteValueToMessage(msgBuffer, 5, 0);
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[7] = check[0];
            msgBuffer[8] = check[1];
            msgBuffer[9] = (byte)CMD_ENDFLAG;

            //prompt paint on main window.
            Application.DoEvents();
            result = WriteToDriveAndGetReply(msgBuffer, out reply, true, 4);
            if (commResult.ERROR_REPLY == result)
            {
                return result;
            }
            if (commResult.NO_REPLY == result || commResult.COMMS_LOSS == result)
            {
                return result;
            }
            int s_version = ReadValueFromMessage(reply, 7) * 256 + ReadValueFromMessage(reply, 9);
            version = s_version;
            return commResult.SUCCESS;
        }

        #region DriveCommandsMethods

        /// <summary>
        /// Starts the drive.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <param name="errorCode">The error code.</param>
        /// <returns></returns>
        public override DriveComms.commResult StartDrive(int address, bool? sendSyncMsg, out int errorCode)
        {
            errorCode = 0;
            // The preset errorCode is overwritten by CommandMessage's out argument. The command
            // codes are 1 here, 2 for stop and 3 for reset.
            return CommandMessage(address, 1, sendSyncMsg, out errorCode);
        }

        /// <summary>
        /// Stops the drive.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <param name="errorCode">The error code.</param>
        /// <returns></returns>
        public override DriveComms.commResult StopDrive(int address, bool? sendSyncMsg, out int errorCode)
        {
            errorCode = 0;
            return CommandMessage(address, 2, sendSyncMsg, out errorCode);
        }

        /// <summary>
        /// Resets the drive.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <param name="errorCode">The error code.</param>
        /// <returns></returns>
        public override DriveComms.commResult ResetDrive(int address, bool? sendSyncMsg, out int errorCode)
        {
            errorCode = 0;
            return CommandMessage(address, 3, sendSyncMsg, out errorCode);
        }

        /// <summary>
        /// Factories the default drive.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns></returns>
        public override DriveComms.commResult FactoryDefaultDrive(int address)
        {
            int status;
            // Code 25 here and code 4 in UserDefaultDrive, both with a null sendSyncMsg; the
            // status returned through the out argument is discarded.
            return CommandMessage(address, 25, null, out status);
        }



        /// <summary>
        /// Saves the user default in drive.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult SaveUserDefaultInDrive(int address, bool? sendSyncMsg)
        {
            byte[] msgBuffer = new byte[E3_SYNMESS_LENGTH];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 8);
            // Write command 8 to param 0 and subParam 0 with 255 in the third field and the word
            // 0x1000 (0x10 high, 0 low). DriveInUpgradeMode uses the same addressing with its mode
            // words.
            WriteValueToMessage(msgBuffer, 5, 0);
            WriteValueToMessage(msgBuffer, 7, 0);
            WriteValueToMessage(msgBuffer, 9, 255);
            WriteValueToMessage(msgBuffer, 11, 0x10);
            WriteValueToMessage(msgBuffer, 13, 0);

            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[15] = check[0];
            msgBuffer[16] = check[1];
            msgBuffer[17] = (byte)CMD_ENDFLAG;

            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 10);

            return result;
        }

        /// <summary>
        /// Clears the user default in drive.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult ClearUserDefaultInDrive(int address, bool? sendSyncMsg)
        {
            byte[] msgBuffer = new byte[E3_SYNMESS_LENGTH];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 8);
            WriteValueToMessage(msgBuffer, 5, 0);
            WriteValueToMessage(msgBuffer, 7, 0);
            WriteValueToMessage(msgBuffer, 9, 255);
            // 0x20 in the high field makes the word 0x2000, the only difference from the save
            // frame.
            WriteValueToMessage(msgBuffer, 11, 0x20);
            WriteValueToMessage(msgBuffer, 13, 0);

            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[15] = check[0];
            msgBuffer[16] = check[1];
            msgBuffer[17] = (byte)CMD_ENDFLAG;

            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 10);

            return result;
        }
        /// <summary>
        /// Resets the varialbes in drive.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="cmd">The cmd.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override commResult ResetVarialbesInDrive(int address, int cmd, bool? sendSyncMsg)
        {
            byte[] msgBuffer = new byte[E3_SYNMESS_LENGTH];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 8);
            WriteValueToMessage(msgBuffer, 5, 0);
            WriteValueToMessage(msgBuffer, 7, 0);
            // Differs from the save and clear frames only in 254 in the third field and the
            // caller's cmd word, split high and low, so 0x0103 goes out as 1 and 3.
            WriteValueToMessage(msgBuffer, 9, 254);
            WriteValueToMessage(msgBuffer, 11, cmd/256);
            WriteValueToMessage(msgBuffer, 13, cmd%256);

            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[15] = check[0];
            msgBuffer[16] = check[1];
            msgBuffer[17] = (byte)CMD_ENDFLAG;

            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 10);

            return result;

        }
        /// <summary>
        /// Reads the inter params.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="index">The index.</param>
        /// <param name="paramValue">The param value.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override commResult ReadInterParams(int address,int index,out int paramValue, bool? sendSyncMsg)
        {

            byte[] msgBuffer = new byte[14];
            byte[] reply = new byte[50];
            paramValue = 0;

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 7);
            // Read command 7 with 0, 255 and index. The word at 11 and 13 is used only on SUCCESS;
            // otherwise paramValue stays 0.
            WriteValueToMessage(msgBuffer, 5, 0);
            WriteValueToMessage(msgBuffer, 7, 255);
            WriteValueToMessage(msgBuffer, 9, index);
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[11] = check[0];
            msgBuffer[12] = check[1];
            msgBuffer[13] = (byte)CMD_ENDFLAG;


            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 10);

            if (result == commResult.SUCCESS)
            {
                paramValue = (ReadValueFromMessage(reply, 11) << 8) + ReadValueFromMessage(reply, 13);
            }
            return result;

        }

        /// <summary>
        /// Users the default drive.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns></returns>
        public override DriveComms.commResult UserDefaultDrive(int address)
        {
            int status;
            return CommandMessage(address, 4, null, out status);
        }

        /// <summary>
        /// Sets the drive speed.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="scaledRpmSpeed">The scaled rpm speed.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult SetDriveSpeed(int address, int scaledRpmSpeed, bool? sendSyncMsg)
        {
            byte[] msgBuffer = new byte[12];
            byte[] reply = new byte[50];

            msgBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(msgBuffer, 1, address);
            WriteValueToMessage(msgBuffer, 3, 10);
            // The ushort cast applies before the division, so a negative speed goes out as its
            // 16-bit pattern: -100 becomes 65436, sent as 255 and 156. Speeds beyond 16 bits keep
            // only their low 16 bits.
            WriteValueToMessage(msgBuffer, 5, (ushort)scaledRpmSpeed / 256);
            WriteValueToMessage(msgBuffer, 7, (ushort)scaledRpmSpeed % 256);
            byte[] check = Get_Checksum(msgBuffer, 1, msgBuffer.GetUpperBound(0));
            msgBuffer[9] = check[0];
            msgBuffer[10] = check[1];
            msgBuffer[11] = (byte)CMD_ENDFLAG;

            commResult result = WriteToDriveAndGetReply(msgBuffer, out reply, sendSyncMsg, 4);

            return result;
        }

		/// <summary>
		/// Scopes the data transfer.
		/// </summary>
		/// <param name="address">The address.</param>
		/// <param name="scopeSubCommand">The scope sub command.</param>
		/// <param name="scopeCommand">The scope command.</param>
		/// <param name="triggerMode">The trigger mode.</param>
		/// <param name="triggerSlope">The trigger slope.</param>
		/// <param name="triggerLevel">The trigger level.</param>
		/// <param name="tripCode">The trip code.</param>
		/// <param name="digitalInput">The digital input.</param>
		/// <param name="sampleTime">The sample time.</param>
		/// <param name="preTrigger">The pre trigger.</param>
		/// <param name="channelIndex">Index of the channel.</param>
		/// <param name="channelData">The channel data.</param>
		/// <param name="sendSyncMsg">The send sync MSG.</param>
		/// <returns></returns>
		public override DriveComms.commResult ScopeDataTransfer(int address, int scopeSubCommand, int scopeCommand, int triggerMode, int triggerSlope, short triggerLevel, int tripCode, int digitalInput, int sampleTime, int preTrigger, int[] channelIndex, out int[] channelData, bool? sendSyncMsg) {
			// Sends the 40-byte scope command 45 with the trigger and sample settings and the
			// first four channel indexes, and returns eight channel readings. channelIndex needs
			// at least four entries. The checksum sits at 37 and 38 and the end flag at 39.
			commResult ret = commResult.NO_REPLY;
			channelData = new int[8];

			byte[] outBuffer = new byte[40];
			byte[] inputBuffer = new byte[50];

			// A null sendSyncMsg is resolved once by listening before the frame is built.
			if (!sendSyncMsg.HasValue) sendSyncMsg = !ListenForSyncMessage();

			outBuffer[0] = (byte)CMD_STARTFLAG;
			WriteValueToMessage(outBuffer, 1, address);
			WriteValueToMessage(outBuffer, 3, 45);
			WriteValueToMessage(outBuffer, 5, scopeSubCommand);
			WriteValueToMessage(outBuffer, 7, scopeCommand);
			WriteValueToMessage(outBuffer, 9, triggerMode);
			WriteValueToMessage(outBuffer, 11, triggerSlope);
			// triggerLevel is cast to ushort first, so -200 goes out as 65336, sent as 255 and 56.
			WriteValueToMessage(outBuffer, 13, (ushort)triggerLevel / 256);
			WriteValueToMessage(outBuffer, 15, (ushort)triggerLevel % 256);
			WriteValueToMessage(outBuffer, 17, tripCode);
			WriteValueToMessage(outBuffer, 19, digitalInput);
			WriteValueToMessage(outBuffer, 21, sampleTime / 256);
			WriteValueToMessage(outBuffer, 23, sampleTime % 256);
			WriteValueToMessage(outBuffer, 25, preTrigger / 256);
			WriteValueToMessage(outBuffer, 27, preTrigger % 256);
			WriteValueToMessage(outBuffer, 29, channelIndex[0]);
			WriteValueToMessage(outBuffer, 31, channelIndex[1]);
			WriteValueToMessage(outBuffer, 33, channelIndex[2]);
			WriteValueToMessage(outBuffer, 35, channelIndex[3]);
			byte[] check = Get_Checksum(outBuffer, 1, 36);
			outBuffer[37] = check[0];
			outBuffer[38] = check[1];
			outBuffer[39] = (byte)CMD_ENDFLAG;

			ret = WriteToDriveAndGetReply(outBuffer, out inputBuffer, sendSyncMsg, 6);

			if (ret == commResult.SUCCESS) {
				// Each reply byte from index 1 up to, but not including, the last three must be
				// one of '0' to '9' or 'A' to 'F'. Any other byte turns a SUCCESS into
				// ERROR_REPLY.
				for (int i = 1; i < inputBuffer.Length - 3; i++) {//check any byte between start char and check sum, is there any invalid char?
					if ((inputBuffer[i] < '0')
						|| (inputBuffer[i] > 'F')
						|| ((inputBuffer[i] > '9') && (inputBuffer[i] < 'A'))) {
						return commResult.ERROR_REPLY;
					}
				}
				// [0] and [1] are single fields at 7 and 9, and [2] is always 0. [3] to [6] are
				// signed words from pairs starting at 15, 19, 23 and 27, and [7] comes from 35 and
				// 37. Fields 11, 13, 31 and 33 are not used.
				channelData[0] = ReadValueFromMessage(inputBuffer, 7);
				channelData[1] = ReadValueFromMessage(inputBuffer, 9);
				channelData[2] = 0;
				channelData[3] = (ReadValueFromMessage(inputBuffer, 15) << 8);
				channelData[3] += ReadValueFromMessage(inputBuffer, 17);
				// Casting to short makes the 16-bit pair signed: high 0xFF and low 0x38 give
				// 65336, which becomes -200.
				channelData[3] = (short)channelData[3];
				channelData[4] = (ReadValueFromMessage(inputBuffer, 19) << 8);
				channelData[4] += ReadValueFromMessage(inputBuffer, 21);
				channelData[4] = (short)channelData[4];
				channelData[5] = (ReadValueFromMessage(inputBuffer, 23) << 8);
				channelData[5] += ReadValueFromMessage(inputBuffer, 25);
				channelData[5] = (short)channelData[5];
				channelData[6] = (ReadValueFromMessage(inputBuffer, 27) << 8);
				channelData[6] += ReadValueFromMessage(inputBuffer, 29);
				channelData[6] = (short)channelData[6];
				channelData[7] = (ReadValueFromMessage(inputBuffer, 35) << 8);
				channelData[7] += ReadValueFromMessage(inputBuffer, 37);
				channelData[7] = (short)channelData[7];
			}

			return ret;
		}

		/// <summary>
		/// Reads the triggered channel data.
		/// </summary>
		/// <param name="address">The address.</param>
		/// <param name="channel">The channel.</param>
		/// <param name="index">The index.</param>
		/// <param name="outData">The out data.</param>
		/// <param name="sendSyncMsg">The send sync MSG.</param>
		/// <returns></returns>
		public override DriveComms.commResult ReadTriggeredChannelData(int address, int channel, int index, out int[] outData, bool? sendSyncMsg) {
			// Requests one page of captured samples with command 45, the channel at offset 5, the
			// index at 7 and zeros elsewhere, and returns eight signed samples.
			commResult ret = commResult.NO_REPLY;
			outData = new int[8];

			byte[] outBuffer = new byte[40];
			byte[] inputBuffer = new byte[50];
			if (!sendSyncMsg.HasValue) sendSyncMsg = !ListenForSyncMessage();

			outBuffer[0] = (byte)CMD_STARTFLAG;
			WriteValueToMessage(outBuffer, 1, address);
			WriteValueToMessage(outBuffer, 3, 45);
			WriteValueToMessage(outBuffer, 5, channel);
			WriteValueToMessage(outBuffer, 7, index);
			// The zero fields fill offsets 9 to 35; offsets 37 to 39 are then set to the checksum
			// and the end flag.
			for (int i = 9; i < outBuffer.Length - 3; i += 2) {
				WriteValueToMessage(outBuffer, i, 0);//fill empty to all other parameters.
			}
			byte[] check = Get_Checksum(outBuffer, 1, 36);
			outBuffer[37] = check[0];
			outBuffer[38] = check[1];
			outBuffer[39] = (byte)CMD_ENDFLAG;

			ret = WriteToDriveAndGetReply(outBuffer, out inputBuffer, sendSyncMsg, 6);
			string device = Encoding.ASCII.GetString(outBuffer);
			int ioffset = 9;
			if (ret == commResult.SUCCESS) {
				int startidx = ReadValueFromMessage(inputBuffer, 7);
				// The reply echoes the start index at offset 7. A different index turns SUCCESS
				// into NO_REPLY and leaves outData all zero.
				if (startidx == index) {
					for (int i = 0; i < 8; i++) {
						// Sample i is the signed pair at 9 + 4i and 11 + 4i, so sample 7 comes
						// from 37 and 39.
						outData[i] = ReadValueFromMessage(inputBuffer, ioffset + 4 * i) << 8;
						outData[i] += ReadValueFromMessage(inputBuffer, ioffset + 2 + 4 * i);
						outData[i] = (short)outData[i];
					}
				}
				else {
					ret = commResult.NO_REPLY;
				}
			}
			return ret;
		}

        /// <summary>
        /// Reads the triggered setting.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="outData">The out data.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <returns></returns>
        public override DriveComms.commResult ReadTriggeredSetting(int address, out int[] outData, bool? sendSyncMsg)
        {
            // Command 45 with 255 in the first data field and zeros in the rest; returns 17 signed
            // values.
            commResult ret = commResult.NO_REPLY;
            outData = new int[17];

            byte[] outBuffer = new byte[40];
            byte[] inputBuffer = new byte[50];
            if (!sendSyncMsg.HasValue) sendSyncMsg = !ListenForSyncMessage();

            outBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(outBuffer, 1, address);
            WriteValueToMessage(outBuffer, 3, 45);
            WriteValueToMessage(outBuffer, 5, 255);
            for (int i = 7; i < outBuffer.Length - 3; i += 2)
            {
                WriteValueToMessage(outBuffer, i, 0);//fill empty to all other parameters.
            }
            byte[] check = Get_Checksum(outBuffer, 1, 36);
            outBuffer[37] = check[0];
            outBuffer[38] = check[1];
            outBuffer[39] = (byte)CMD_ENDFLAG;

            ret = WriteToDriveAndGetReply(outBuffer, out inputBuffer, sendSyncMsg, 6);
            string device = Encoding.ASCII.GetString(outBuffer);
            int ioffset = 7;
            if (ret == commResult.SUCCESS)
            {
                // The 17 values are single fields at 7 + 2i, offsets 7 to 39, each cast to short.
                for (int i = 0; i < 17; i++)
                {
                    outData[i] = ReadValueFromMessage(inputBuffer, ioffset + 2 * i);
                    outData[i] = (short)outData[i];
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes to drive and get reply.
        /// </summary>
        /// <param name="CurCmd">The cur CMD.</param>
        /// <param name="reply">The reply.</param>
        /// <param name="sendSyncMsg">The send sync MSG.</param>
        /// <param name="maxNumAttempts">The max num attempts.</param>
        /// <param name="compareRange">The compare range.</param>
        /// <returns></returns>
        public override DriveComms.commResult WriteToDriveAndGetReply(byte[] CurCmd, out byte[] reply, bool? sendSyncMsg, int maxNumAttempts, int compareRange)
        {
            // Runs one command and reply exchange in up to maxNumAttempts tries. The port is
            // opened on demand; a failure to open gives COMMS_LOSS with a null reply.
            try
            {
                if (!serialPort.IsOpen)
                {
                    serialPort.Open();
                }
            }
            catch
            {
                reply = null;
                return commResult.COMMS_LOSS;
            }
            if (!serialPort.IsOpen)
            {
                reply = null;
                return commResult.COMMS_LOSS;
            }
            // The expected reply flag follows the command's first byte. CMD_STARTFLAG expects
            // REPLY_STARTFLAG and CMD_STARTFLAG_OPTISTICK expects REPLY_STARTFLAG_OPTISTICK; any
            // other first byte falls back to REPLY_STARTFLAG.
            char reply_start = REPLY_STARTFLAG;
            if (CurCmd[0] == CMD_STARTFLAG)         // normal drive command
            {
                reply_start = REPLY_STARTFLAG;
            }
            else if (CurCmd[0] == CMD_STARTFLAG_OPTISTICK)    // boot cmd
            {
                reply_start = REPLY_STARTFLAG_OPTISTICK;
            }

            try
            {
                // The lock covers sync detection, writing and reading, so another thread cannot
                // slip frames in between; ReadMessage locks the same object again on this thread.
                lock (serialPort)
                {
                    try
                    {
                        // The thread runs at Highest priority for the timed steps below. The
                        // finally block always sets it back to Normal, whatever the priority was
                        // on entry.
                        System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Highest;
                        if (!sendSyncMsg.HasValue)
                        {
                            // A null sendSyncMsg is resolved once per call. Hearing a sync frame
                            // selects the listen-then-write path; hearing none selects the path
                            // that sends its own sync frames.
                            sendSyncMsg = !ListenForSyncMessage();
                        }
                        bool flag = true;
                        int j = 0;
                        int count = 0;

                        //We should have a valid COM port here since we tested it before
                        while (count++ < maxNumAttempts)
                        {
                            // flag is reset on each try, so a mismatch in one try does not carry
                            // into the next.
                            flag = true;
                            if (sendSyncMsg.Value && sendSyncMsg.HasValue)
                            {
                                // Forced-sync sequence: sync frame, 8 ms pause, clear the input,
                                // write the command, 20 ms pause, clear the input again, send
                                // another sync frame, then read for up to 60 ms. The second clear
                                // drops whatever arrived during the 20 ms pause before the read
                                // starts.
                                SendSyncMsg();
                                System.Threading.Thread.Sleep(8);
                                serialPort.DiscardInBuffer();
                                serialPort.Write(CurCmd, 0, CurCmd.Length);
                                System.Threading.Thread.Sleep(20);
                                string retVal1 = null;
                                serialPort.DiscardInBuffer();
                                SendSyncMsg();

                                //Try for 60 milliseconds to read a complete message
                                retVal1 = ReadMessage(reply_start);

                                if (retVal1 == null)
                                {
                                    reply = null;
                                }
                                else
                                {
                                    reply = new byte[retVal1.Length];
                                    for (int i = 0; i < retVal1.Length; i++)
                                        reply[i] = (byte)retVal1[i];
                                    // The reply must repeat the command's bytes 1 to compareRange.
                                    // With compareRange 4, the address and command fields must
                                    // match. A reply shorter than compareRange + 1 throws here,
                                    // which the inner catch turns into NO_REPLY.
                                    j = 0;
                                    while (j < compareRange)
                                    {
                                        if (retVal1[j + 1] != CurCmd[j + 1])
                                        {
                                            flag = false;
                                        }
                                        j++;
                                    }
                                    if (flag)
                                    {
                                        return commResult.SUCCESS;
                                    }
                                    else if ((retVal1[1] == CurCmd[1]) && (retVal1[2] == CurCmd[2]) &&
                                        (retVal1[3] == 'F') && (retVal1[4] == 'F'))     // header and watchdog
                                    {
                                        // A reply that matches the address field but has 'F','F'
                                        // where the command field goes is treated as an error
                                        // answer. ERROR_REPLY is returned at once with reply set,
                                        // so callers can read the code at offset 5. A null reply
                                        // or any other mismatch falls through to the next try.
                                        return commResult.ERROR_REPLY;
                                    }
                                }
                            }
                            else
                            {
                                bool syncMsgHeard = false;
                                // Listen path: wait for a sync frame, clear the input, write the
                                // command, wait for the next sync frame, then read. Each
                                // ListenForSyncMessage call clears the input and may take up to
                                // 120 ms, so one try can last about 120 + 120 + 60 = 300 ms.
                                syncMsgHeard = this.ListenForSyncMessage();
                                if (syncMsgHeard)
                                {
                                    serialPort.DiscardInBuffer();
                                    serialPort.Write(CurCmd, 0, CurCmd.Length);
                                    // The reply is read only after a second sync frame. The buffer
                                    // clear at the start of that call drops any bytes that arrived
                                    // before it.
                                    bool waitForReply = ListenForSyncMessage();
                                    if (waitForReply)
                                    {
                                        string retVal = ReadMessage(reply_start);
                                        if (retVal == null)
                                        {
                                            reply = null;
                                        }
                                        else
                                        {
                                            reply = new byte[retVal.Length];
                                            for (int i = 0; i < retVal.Length; i++)
                                                reply[i] = (byte)retVal[i];

                                            //Check for command acknowledge here
                                            j = 0;
                                            while (j < compareRange)
                                            {
                                                if (retVal[j + 1] != CurCmd[j + 1])
                                                {
                                                    flag = false;
                                                }
                                                j++;
                                            }
                                            if (flag)
                                            {
                                                return commResult.SUCCESS;
                                            }
                                            else if ((retVal[1] == CurCmd[1]) && (retVal[2] == CurCmd[2]) &&
                                                (retVal[3] == 'F') && (retVal[4] == 'F'))     // header and watchdog
                                            {
                                                return commResult.ERROR_REPLY;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Exceptions inside the exchange end the call with NO_REPLY and a null
                        // reply.
                        reply = null;
                        return commResult.NO_REPLY;
                    }
                    finally
                    {
                        System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Normal;
                    }
                }
            }
            catch
            {
            }

            reply = null;
            // Reached when every try fails or taking the lock throws: NO_REPLY with a null reply.
            return commResult.NO_REPLY;
        }

        // This generation has no PLC.
        public override commResult HasPlc(targetDevice target, int address, out bool plc, out bool plcLocked)
        {
            // No port traffic: both flags are false and NO_REPLY is returned.
            plc = false;
            plcLocked = false;
            return commResult.NO_REPLY;
        }

        public override commResult ReadPlcFromDrive(targetDevice target, int address, out byte[] plcCode, bool? sendSyncMsg, IProgressFeedback progress)
        {
            // The read reports NO_REPLY with a null result, while WritePlcToDrive and
            // ErasePlcInDrive report ERROR_REPLY; none of them touches the port.
            plcCode = null;
            return commResult.NO_REPLY;
        }

        public override commResult WritePlcToDrive(targetDevice target, int address, byte[] plcCode, bool? sendSyncMsg, IProgressFeedback progress)
        {
            return commResult.ERROR_REPLY;
        }

        public override commResult ErasePlcInDrive(targetDevice target, int address, bool? sendSyncMsg)
        {
            return commResult.ERROR_REPLY;
        }

        public override commResult ReadParamsInfo(targetDevice target, int address, out string paramName, out InfoMessage infoMessage, bool? sendSyncMsg)
        {
            // Both outputs are null with NO_REPLY, so callers must check the result before using
            // infoMessage.
            paramName = null;
            infoMessage = null;
            return commResult.NO_REPLY;
        }

        public override commResult ReadDrivePresetSpeed(targetDevice target, int address, out int driveSpeed, bool? sendSyncMsg)
        {
            // driveSpeed is 0 with NO_REPLY; no request is sent.
            driveSpeed = 0;
            return commResult.NO_REPLY;
        }

        #endregion
    }
}
