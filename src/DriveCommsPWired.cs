/*
 * Talks to a drive over a serial bus using short ASCII request/reply frames. Each operation builds
 * a frame: a '}' start flag, two address positions, a command letter with any fields, two checksum
 * bytes from Get_Checksum, and a '\r' end flag. It sends the frame through WriteToDriveAndGetReply
 * and decodes values at fixed reply offsets, mostly as high*256+low pairs. The
 * WriteToDriveAndGetReply override here opens and locks the port for the whole exchange and times
 * the write against 14-byte sync frames, either sending its own with SendSyncMsg or waiting for
 * one with ListenForSyncMessage. ReadMessage collects a checksummed reply, and the exchange
 * succeeds when the reply's command letter is the request's letter in lowercase. Several
 * operations chain two or three requests, and the last request's result becomes the return value.
 */
using System;
using System.Text;
using System.Threading;
using System.Collections.Generic;


namespace DriveSupport
{
    /// <summary>
    /// This class encapsulates communications with the Unidrive M drive.
    /// However, it differs from the base class "DriveComms" in that it uses the 
    /// "Serial Communications Bus" addition "Comms bus modifications" (176-0001-00C-10).
    /// </summary>
    public class DriveCommsPWired : DriveComms
    {
        /// <summary>
        /// Full length of a sync frame, head and end included; ListenForSyncMessage drops any
        /// 'z'…'\r' run whose length differs from this.
        /// </summary>
        protected const int P_SYNMESS_LENGTH = 14;
        /// <summary>
        /// Frame that SendSyncMsg writes unchanged. Its 14 bytes match P_SYNMESS_LENGTH, and it
        /// starts with the head and device mark and ends with the end character, which are the
        /// three things ListenForSyncMessage tests.
        /// </summary>
        protected static byte[] P_SYNMESS_CONTENT = { (byte)'z', (byte)'2', (byte)'T', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0',
                                                    (byte)'0', (byte)'0', (byte)'0', (byte)'C', (byte)'9', (byte)'\r' };
        /// <summary>
        /// ListenForSyncMessage compares against the literals 'z', '2' and '\r' rather than these
        /// constants, so editing a constant here alone does not change which frames are recognized.
        /// </summary>
        protected const char P_SYNMESS_HEAD = 'z';
        protected const char P_SYNMESS_DEVICEMARK = '2';
        protected const char P_SYNMESS_END = '\r';
        /// <summary>
        /// Commands and replies share '}', so ReadMessage treats any '}' it reads, even one in the
        /// middle of a reply, as the start of a fresh reply.
        /// </summary>
        protected const char P_CMD_STARTFLAG = '}';
        protected const char P_REPLY_STARTFLAG = '}';
        protected const char P_CMD_ENDFLAG = '\r';

        private const int NUM_VALUES_PER_BULK_MSG = 8;

        /// <summary>
        /// Serves as the last byte of every command frame built here and, in ReadMessage, as the
        /// byte that ends reply capture.
        /// </summary>
        protected override char CMD_ENDFLAG
        {
            get { return P_CMD_ENDFLAG; }
        }

        protected override char CMD_STARTFLAG
        {
            get { return P_CMD_STARTFLAG; }
        }

        protected override char REPLY_STARTFLAG
        {
            get { return P_REPLY_STARTFLAG; }
        }

        /// <summary>
        /// Hands the port to the base class; every method here works through the inherited
        /// serialPort.
        /// </summary>
        public DriveCommsPWired(SerialPortWrapper port)
            : base(port)
        {
        }

        /// <summary>
        /// Polls the port one byte at a time for up to 60 ms. It captures text from the most recent
        /// replyStartFlag up to CMD_ENDFLAG and returns it, both flags included, once
        /// Compare_Checksum accepts the captured bytes. A frame failing the checksum is dropped and
        /// reading continues, and a timeout or any exception gives null.
        /// </summary>
        public override string ReadMessage(char replyStartFlag)
        {
            string buffer = "";
            bool foundStart = false;
            bool foundEnd = false;
            List<byte> replyMsgContent = new List<byte>();

            // Deadline is 60 ms from now; the second loop test also stops reading if TickCount
            // wraps round below the start value, which it does after about 24.9 days of uptime.
            int tick = Environment.TickCount;
            const int TIMEOUT_VALUE = 60;
            int tickend = tick + TIMEOUT_VALUE;

            try
            {
                // When called from WriteToDriveAndGetReply the same thread already holds this
                // lock, and a C# lock is reentrant, so the call does not block there.
                lock (serialPort)
                {
                    while (Environment.TickCount < tickend && Environment.TickCount >= tick)
                    {
                        byte[] msg = new byte[1];

                        // Reads only when a byte is already waiting, so the loop spins on
                        // BytesToRead instead of blocking inside Read.
                        if (serialPort.BytesToRead > 0 && 1 == (serialPort.Read(msg, 0, 1)))
                        {
                            // if the start flag is found, save the startup characters and start capture the message.
                            if (replyStartFlag == msg[0])
                            {
                                // A start flag always restarts capture and discards any partial
                                // frame; the flag itself is then added to both the text and the
                                // checksum bytes below.
                                foundStart = true;
                                buffer = "";
                                replyMsgContent.Clear();
                            }

                            if (foundStart)
                            {
                                buffer += (char)msg[0];

                                // The end flag goes into the returned text but not into
                                // replyMsgContent, so the checksum covers the start flag and
                                // everything before the end flag.
                                if (CMD_ENDFLAG == msg[0])
                                    foundEnd = true;
                                else
                                    replyMsgContent.Add(msg[0]);
                                // if both context is found 
                                if (foundEnd)
                                {
                                    // just checking the check sum
                                    if (Compare_Checksum(replyMsgContent))
                                        return buffer;
                                    else
                                    {
                                        // Checksum failed: clear all state and wait for the next
                                        // start flag within the same 60 ms window.
                                        buffer = "";
                                        foundStart = false;
                                        foundEnd = false;
                                        replyMsgContent.Clear();
                                    }
                                }
                            } // end if (foundStart)
                        }// end if
                    } //end while
                }
            }
            catch
            {
            }
            
            // Reached on timeout, or after a port exception that the empty catch above swallowed.
            return null;
        }  // end virtual public string ReadMessage

        /// <summary>
        /// Sends the 7-byte 'T' request and reads the drive state from reply offset 4 and the error
        /// code from offset 6. Frame layout: [0] '}', [1-2] address, [3] 'T', [4-5] checksum, [6]
        /// '\r'. State codes 0, 1, 2, 3 and 9 map to STOPPED, RUNNING, STANDBY, AUTOTUNE and
        /// TRIPPED; any other code leaves UNDEFINED.
        /// </summary>
        public override commResult GetDriveStatus(targetDevice target, int address, out driveStatus status, out int errorCode, bool? sendSyncMsg)
        {
            byte[] msg = new byte[7];
            // Maybe need a different reply buffer
            byte[] reply = new byte[50];

            msg[0] = (byte)CMD_STARTFLAG;

            // The address fills positions 1 and 2, which is why the command letter goes at
            // position 3.
            WriteValueToMessage(msg, 1, address);

            // A successful reply carries 't' at index 3, the command letter plus 32.
            msg[3] = (byte)'T';

            // Get_Checksum receives start 1 and the upper bound 6 while positions 4 to 6 are still
            // zero; its two result bytes then go straight after the command letter.
            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

            msg[4] = checkSum[0];
            msg[5] = checkSum[1];

            msg[6] = (byte)CMD_ENDFLAG;

            status = driveStatus.UNDEFINED;
            errorCode = 0;

            // Up to 3 attempts; the reply is decoded below whenever it is non-null, whatever ret
            // holds.
            commResult ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);

            if (null != reply)
            {
                // Each value read sits two positions after the previous one, so reply fields
                // occupy two characters each.
                int sts = ReadValueFromMessage(reply, 4);

                errorCode = ReadValueFromMessage(reply, 6);

                switch (sts)
                {
                    case 0: status = driveStatus.STOPPED; break;
                    case 2: status = driveStatus.STANDBY; break;
                    case 1: status = driveStatus.RUNNING; break;
                    case 3: status = driveStatus.AUTOTUNE; break;
                    case 9: status = driveStatus.TRIPPED; break;
                }
            }

            return ret;
        }//end virtual public driveStatus GetDriveStatus

        /// <summary>
        /// Builds, sends and decodes exactly like GetDriveStatus; the terminal-status and 24 V
        /// outputs keep the defaults assigned below.
        /// </summary>
        public override commResult GetDriveStatusWithTerminalStatus(targetDevice target, int address, out driveStatus status,
                    out int errorCode, out int terminalStatus, out bool isExt24V, bool? sendSyncMsg)
        {
            byte[] msg = new byte[7];
            // Maybe need a different reply buffer
            byte[] reply = new byte[50];

            msg[0] = (byte)CMD_STARTFLAG;

            WriteValueToMessage(msg, 1, address);

            msg[3] = (byte)'T';

            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

            msg[4] = checkSum[0];
            msg[5] = checkSum[1];

            msg[6] = (byte)CMD_ENDFLAG;

            status = driveStatus.UNDEFINED;
            errorCode = 0;
            terminalStatus = 0;
            isExt24V = false;

            commResult ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);

            if (null != reply)
            {
                int sts = ReadValueFromMessage(reply, 4);

                errorCode = ReadValueFromMessage(reply, 6);

                switch (sts)
                {
                    case 0: status = driveStatus.STOPPED; break;
                    case 2: status = driveStatus.STANDBY; break;
                    case 1: status = driveStatus.RUNNING; break;
                    case 3: status = driveStatus.AUTOTUNE; break;
                    case 9: status = driveStatus.TRIPPED; break;
                }
            }

            return ret;
        }//end virtual public driveStatus GetDriveStatusWithTerminalStatus


        /// <summary>
        /// Reads group 1, parameter 2 with the 9-byte 'Y' frame and decodes it as ReadSingleParam
        /// does for ordinary parameters, DisplaySymbol from offset 22. Fields are filled only on
        /// SUCCESS; otherwise the returned object keeps its defaults.
        /// </summary>
        public override commResult ReadMinSpeedParam(targetDevice target, int address, out ReadParameterValue readParameterValue, bool? sendSyncMsg, bool quickRead)
        {
            #region Old
            byte[] msg = new byte[9];
            byte[] reply = new byte[50];
            readParameterValue = new ReadParameterValue();

            msg[0] = (byte)CMD_STARTFLAG;

            WriteValueToMessage(msg, 1, address);

            // '1' and '2' are '0'+1 and '0'+2, the same one-character encoding ReadSingleParam
            // uses for group and parameter.
            msg[3] = (byte)'Y';
            msg[4] = (byte)'1';
            msg[5] = (byte)'2';

            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

            msg[6] = checkSum[0];
            msg[7] = checkSum[1];

            msg[8] = (byte)CMD_ENDFLAG;

            commResult ret;
            // quickRead selects WriteToDriveAndGetReplyForOnce instead of WriteToDriveAndGetReply;
            // both receive 3 as the last argument.
            if (quickRead)
                ret = WriteToDriveAndGetReplyForOnce(msg, out reply, sendSyncMsg, 3);
            else
                ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);

            if (ret == commResult.SUCCESS)
            {
                // Each field is a high value times 256 plus a low value: 0x05 at offset 6 and 0xDC
                // at offset 8 give 5*256+220 = 1500.
                readParameterValue.Value = (ReadValueFromMessage(reply, 6) * 256) + ReadValueFromMessage(reply, 8);
                readParameterValue.Max = (ReadValueFromMessage(reply, 10) * 256) + ReadValueFromMessage(reply, 12);
                readParameterValue.Min = (ReadValueFromMessage(reply, 14) * 256) + ReadValueFromMessage(reply, 16);
                readParameterValue.Boundary = (ReadValueFromMessage(reply, 18) * 256) + ReadValueFromMessage(reply, 20);
                readParameterValue.DisplaySymbol = ReadValueFromMessage(reply, 22);
            }

            return ret;
            #endregion
        }//end virtual public commResult ReadMinSpeedParam

        /// <summary>
        /// Sends a 9-byte 'Y' read for one parameter: [0] '}', [1-2] address, [3] 'Y', [4] group
        /// character, [5] parameter character, [6-7] checksum, [8] '\r'. Only on SUCCESS are Value,
        /// Max, Min and Boundary filled from high/low pairs and DisplaySymbol from a single value.
        /// </summary>
        public override commResult ReadSingleParam(targetDevice target, int address, int group, int param, int subParam, out ReadParameterValue readParameterValue, bool? sendSyncMsg)
        {
            byte[] msg = new byte[9];
            byte[] reply = new byte[50];
            readParameterValue = new ReadParameterValue();

            msg[0] = (byte)CMD_STARTFLAG;

            WriteValueToMessage(msg, 1, address);

            msg[3] = (byte)'Y';
            // Group and parameter travel as one character each, by adding to '0': group 1 gives
            // '1' and parameter 12 gives '<' (48+12 = 60), the pair SetDriveControlMode sends.
            msg[4] = (byte)(group + '0');
            // subParam is added into the same character as param, so param 12 with subParam 1
            // sends the same byte as param 13 with subParam 0.
            msg[5] = (byte)(param + '0' + subParam);

            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

            msg[6] = checkSum[0];
            msg[7] = checkSum[1];

            msg[8] = (byte)CMD_ENDFLAG;

            commResult ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);

            if (ret == commResult.SUCCESS)
            {
                readParameterValue.Value = (ReadValueFromMessage(reply, 6) * 256) + ReadValueFromMessage(reply, 8);
                readParameterValue.Max = (ReadValueFromMessage(reply, 10) * 256) + ReadValueFromMessage(reply, 12);
                readParameterValue.Min = (ReadValueFromMessage(reply, 14) * 256) + ReadValueFromMessage(reply, 16);
                readParameterValue.Boundary = (ReadValueFromMessage(reply, 18) * 256) + ReadValueFromMessage(reply, 20);

                // For group 0 parameters 28 and 29, DisplaySymbol comes from offset 18, the same
                // high value Boundary uses, instead of offset 22.
                if ((group == 0) && ((param == 28) || (param == 29)))
                    readParameterValue.DisplaySymbol = ReadValueFromMessage(reply, 18);
                else
                    readParameterValue.DisplaySymbol = ReadValueFromMessage(reply, 22);
            }
            return ret;
        }// end virtual public commResult ReadSingleParam

        /// <summary>
        /// Sends a 13-byte 'V' write: [3] 'V', [4] group character, [5] parameter character, [6-7]
        /// high value, [8-9] low value, [10-11] checksum, [12] '\r'. Only the exchange result is
        /// returned; the reply content is not examined.
        /// </summary>
        public override commResult WriteSingleParam(targetDevice target, int address, int group, int param, int subParam, int caliParam, ushort value, bool? sendSyncMsg)
        {
            byte[] msg = new byte[13];
            byte[] reply = new byte[50];
            msg[0] = (byte)CMD_STARTFLAG;

            WriteValueToMessage(msg, 1, address);
            msg[3] = (byte)'V';
            msg[4] = (byte)(group + '0');
            msg[5] = (byte)(param + '0');
            // The ushort is split into value/256 and value%256: 1500 is sent as 5 and 220.
            WriteValueToMessage(msg, 6, value / 256);
            WriteValueToMessage(msg, 8, value % 256);

            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

            msg[10] = checkSum[0];
            msg[11] = checkSum[1];

            msg[12] = (byte)CMD_ENDFLAG;

            commResult ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);

            return ret;
        }//end virtual public commResult WriteSingleParam

        public override commResult DriveInUpgradeMode(int address, bool? sendSyncMsg, ushort mode)
        {
            return commResult.NO_REPLY;
        }

        public override commResult UpdateDriveUnit(int address, bool? sendSyncMsg, ushort unit)
        {
            return commResult.NO_REPLY;
        }

        public override commResult WriteBulkParams(targetDevice target, int address, ushort[] data, InfoMessage driveInfo, bool? sendSyncMsg, IProgressFeedback progress)
        {
            return commResult.NO_REPLY;
        }//end virtual public commResult WriteBulkParams


        public override commResult ReadBulkParamsByGroupIndex(targetDevice target, int address, int totalNumberToRead, int group, out ReadParameterValue[] readParameterValue, bool? sendSyncMsg)
        {
            readParameterValue = null;
            return commResult.NO_REPLY;
        }//end virtual public commResult ReadBulkParamsByGroupIndex


        public override commResult ReadBulkParams(targetDevice target, int address, int totalNumberToRead, out ReadParameterValue[] readParameterValue, bool? sendSyncMsg, IProgressFeedback progress)
        {
            readParameterValue = null;
            return commResult.NO_REPLY;
        }// end virtual public commResult ReadBulkParams

        public override commResult ReadUserDefaultParams(int address, int totalNumberToRead, out ReadParameterValue[] userDefaultParamValue, bool? sendSyncMsg, IProgressFeedback progress)
        {
            userDefaultParamValue = null;
            return commResult.ERROR_REPLY;
        }// end virtual public commResult ReadUserDefaultParams

        public override commResult ReadUserPLCParams(int address, int[] unicodeList, out int count, out ReadParameterValue[] userPLCParams, bool? sendSyncMsg, IProgressFeedback progress)
        {
            count = 0;
            userPLCParams = null;
            return commResult.ERROR_REPLY;
        }// end virtual public commResult ReadUserPLCParams

        public override commResult ReadPLCLanguageRegister(int address, out int plcCode, bool? sendSyncMsg)
        {
            plcCode = 0;
            return commResult.ERROR_REPLY;
        }

        /// <summary>
        /// Uses the same 13-byte layout as WriteSingleParam but with command letter 'O' and a
        /// signed value; only the exchange result is returned.
        /// </summary>
        public override commResult WriteListSingleParam(targetDevice target, int address, int group, int param, int subParam, short value, bool? sendSyncMsg)
        {
            byte[] msg = new byte[13];
            byte[] reply = new byte[50];

            msg[0] = (byte)CMD_STARTFLAG;

            WriteValueToMessage(msg, 1, address);
            msg[3] = (byte)'O';
            msg[4] = (byte)(group + '0');
            msg[5] = (byte)(param + '0');

            // value is a signed short. The cast to ushort sends negative values in two's
            // complement, e.g. -1 becomes 0xFF, 0xFF.
            WriteValueToMessage(msg, 6, ((ushort)value) / 256);
            WriteValueToMessage(msg, 8, ((ushort)value) % 256);

            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

            msg[10] = checkSum[0];
            msg[11] = checkSum[1];

            msg[12] = (byte)CMD_ENDFLAG;

            commResult ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);

            return ret;
        }// end virtual public commResult WriteListSingleParam

        /// <summary>
        /// Sends command 'O' with group character 'F', parameter character '0' and both value
        /// fields 0, in the 13-byte layout of WriteListSingleParam.
        /// </summary>
        public override commResult WriteListCompletion(targetDevice target, int address, bool? sendSyncMsg)
        {
            byte[] msg = new byte[13];
            byte[] reply = new byte[50];

            msg[0] = (byte)CMD_STARTFLAG;

            WriteValueToMessage(msg, 1, address);
            msg[3] = (byte)'O';
            msg[4] = (byte)'F';
            msg[5] = (byte)'0';

            WriteValueToMessage(msg, 6, 0);
            WriteValueToMessage(msg, 8, 0);

            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

            msg[10] = checkSum[0];
            msg[11] = checkSum[1];

            msg[12] = (byte)CMD_ENDFLAG;

            commResult ret = commResult.NO_REPLY;

            ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);

            return ret;
        }// end virtual public commResult WriteListCompletion

        /// <summary>
        /// For DRIVE targets, runs up to three 'Y' reads in order: '2','X' for rating and size
        /// fields, then '0','L' and '0','M' for two version/checksum pairs. The later two run only
        /// if the first returned SUCCESS, and each fills its fields only on its own SUCCESS. The
        /// return value is that of the last read performed; any other target throws
        /// NotImplementedException.
        /// </summary>
        public override commResult ReadInfoMessage(targetDevice target, int address, out InfoMessage infoMessage, bool? sendSyncMsg)
        {
            infoMessage = new InfoMessage();

            if (target == targetDevice.DRIVE)
            {
                byte[] msg = new byte[9];
                byte[] reply = new byte[50];

                msg[0] = (byte)CMD_STARTFLAG;

                WriteValueToMessage(msg, 1, address);

                msg[3] = (byte)'Y';
                msg[4] = (byte)'2';
                msg[5] = (byte)'X';

                byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

                msg[6] = checkSum[0];
                msg[7] = checkSum[1];

                msg[8] = (byte)CMD_ENDFLAG;

                commResult ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);

                if ((null != reply) && (commResult.SUCCESS == ret))
                {
                    // The low nibble at offset 18 gives the decimal places of the raw rating
                    // (offsets 6 and 8, high*256+low), and the rating is rescaled to two places:
                    // raw 750 with 3 places becomes 75, raw 15 with 1 place becomes 150, and 2
                    // places leave it unchanged. Convert.ToInt16 rounds to nearest and throws
                    // OverflowException outside -32768..32767, e.g. raw 1000 with 0 places gives
                    // 100000, and nothing here catches that exception.
                    int temp = ReadValueFromMessage(reply, 18) & 0xF;

                    // calculate actual power rating, ratings below 2 decimal places are actually stored
                    // whole power, so need to be x100 to get user displayed value and checking of severity
                    // functions is correct.
                    if (temp > 2)
                        infoMessage.PowerRating = System.Convert.ToInt16(((float)(ReadValueFromMessage(reply, 6) * 256) +
                                                                (float)ReadValueFromMessage(reply, 8)) / (float)System.Math.Pow(10, temp - 2));
                    else
                        infoMessage.PowerRating = System.Convert.ToInt16(((float)(ReadValueFromMessage(reply, 6) * 256) +
                                                               (float)ReadValueFromMessage(reply, 8)) * (float)System.Math.Pow(10, 2 - temp));

                    // PowerUnit becomes 0 when the low nibble at offset 20 is 0 and 1 for any
                    // other value; a 1 makes CalculatePowerIndex search the second half of its
                    // table.
                    infoMessage.PowerUnit = (ReadValueFromMessage(reply, 20) & 0xF) == 0 ? 0 : 1;

                    // The high nibble of offset 18 is the size handed to CalculatePowerIndex.
                    int dz = (ReadValueFromMessage(reply, 18) & 0xF0) >> 4;
                    int fid = ReadValueFromMessage(reply, 22) & 0xF;
                    int pid = CalculatePowerIndex(infoMessage.PowerRating, dz, infoMessage.PowerUnit);

                    // Packs size into bits 12-15, the offset-22 nibble into bits 8-11 and the
                    // power index into the low bits: size 2, nibble 1, index 3 gives 0x2103. An
                    // index of -1 borrows from the upper fields, so 0x2100 - 1 gives 0x20FF.
                    infoMessage.DriveSizeAndInfo = (dz << 12) + (fid << 8) + pid;
                    infoMessage.DriveIDAndInfo = 0;

                    // Get the Drive IO SVN version
                    msg = new byte[9];
                    // msg and checkSum are reused for the second read; 'L' is '0'+28, so in
                    // ReadSingleParam's encoding this is group 0 parameter 28, whose DisplaySymbol
                    // ReadSingleParam also takes from offset 18.
                    msg[0] = (byte)CMD_STARTFLAG;

                    WriteValueToMessage(msg, 1, address);

                    msg[3] = (byte)'Y';
                    msg[4] = (byte)'0';
                    msg[5] = (byte)'L';

                    checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

                    msg[6] = checkSum[0];
                    msg[7] = checkSum[1];

                    msg[8] = (byte)CMD_ENDFLAG;

                    ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);

                    if ((null != reply) && (commResult.SUCCESS == ret))
                    {
                        // The version comes from offsets 18/20 and the checksum from offsets 6/8,
                        // each combined as high*256+low.
                        infoMessage.IOSoftVer = (ReadValueFromMessage(reply, 18) * 256) +
                            ReadValueFromMessage(reply, 20);

                        infoMessage.IOSoftChecksum = (ReadValueFromMessage(reply, 6) * 256) +
                            ReadValueFromMessage(reply, 8);
                    }

                    // Get the Drive power SVN version
                    msg = new byte[9];
                    // Same read with 'M' ('0'+29); it runs even if the previous read failed, and
                    // its result replaces ret.
                    msg[0] = (byte)CMD_STARTFLAG;

                    WriteValueToMessage(msg, 1, address);

                    msg[3] = (byte)'Y';
                    msg[4] = (byte)'0';
                    msg[5] = (byte)'M';

                    checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

                    msg[6] = checkSum[0];
                    msg[7] = checkSum[1];

                    msg[8] = (byte)CMD_ENDFLAG;

                    ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);

                    if ((null != reply) && (commResult.SUCCESS == ret))
                    {
                        infoMessage.PowerSoftVer = (ReadValueFromMessage(reply, 18) * 256) +
                            ReadValueFromMessage(reply, 20);

                        infoMessage.PowerSoftChecksum = (ReadValueFromMessage(reply, 6) * 256) +
                            ReadValueFromMessage(reply, 8);
                    }
                }

                return ret;
            }
            else
                throw new System.NotImplementedException();
        }//end virtual public commResult ReadInfoMessage

        /// <summary>
        /// Unlike the letter-command requests, this 14-byte frame writes four numeric fields with
        /// WriteValueToMessage at positions 3, 5, 7 and 9. The checksum goes at 11-12 and the end
        /// flag at 13, and 10 attempts are allowed instead of 3.
        /// </summary>
        public override commResult ReadDriveSubCode(targetDevice target, int address, out int value, bool? sendSyncMsg)
        {
            value = 0;
            byte[] msg = new byte[14];
            byte[] reply = new byte[50];

            msg[0] = (byte)CMD_STARTFLAG;

            WriteValueToMessage(msg, 1, address);

            WriteValueToMessage(msg, 3, 7);
            // write the start address
            WriteValueToMessage(msg, 5, 0);
            WriteValueToMessage(msg, 7, 0);
            // write the request length
            WriteValueToMessage(msg, 9, 10);

            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));
            msg[11] = checkSum[0];
            msg[12] = checkSum[1];

            msg[13] = (byte)CMD_ENDFLAG;
            
            commResult ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 10);
            if (ret == commResult.SUCCESS)
            {
                // Uses odd offsets 11 and 13, unlike the even offsets read from letter-command
                // replies; value stays 0 unless the exchange returned SUCCESS.
                value = ReadValueFromMessage(reply, 11) * 256 + ReadValueFromMessage(reply, 13);
            }
            return ret;
        }//end virtual public commResult ReadDriveSubCode

        /// <summary>
        /// Writes group 1 parameter 12 ('1' and '&lt;', 48+12) with the 'V' frame of
        /// WriteSingleParam; value is split into value/256 and value%256, and only the exchange
        /// result is returned.
        /// </summary>
        public override commResult SetDriveControlMode(targetDevice target, int address, ushort value, bool? sendSyncMsg)
        {
            byte[] msg = new byte[13];
            byte[] reply = new byte[50];

            msg[0] = (byte)CMD_STARTFLAG;

            WriteValueToMessage(msg, 1, address);
            msg[3] = (byte)'V';
            msg[4] = (byte)'1';
            msg[5] = (byte)'<';
            WriteValueToMessage(msg, 6, value / 256);
            WriteValueToMessage(msg, 8, value % 256);

            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

            msg[10] = checkSum[0];
            msg[11] = checkSum[1];

            msg[12] = (byte)CMD_ENDFLAG;

            commResult ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);

            return ret;
        }//end virtual public commResult SetDriveControlMode

        /// <summary>
        /// Fills an 11-entry array from two requests: 'T' for state and error code, then 'Q' for
        /// the remaining entries, sent only after the 'T' exchange returned SUCCESS. Entries 5, 7,
        /// 8 and 9 are never assigned and stay 0, and the return value is the result of the last
        /// request sent.
        /// </summary>
        public override commResult ReadDriveStatusAndControlRegisters(targetDevice target, int address, 
                    out int[] driveStatus, bool? sendSyncMsg)
        {
            driveStatus = new int[11];

            #region Header
            byte[] msg = new byte[7];
            byte[] reply = new byte[50];

            msg[0] = (byte)CMD_STARTFLAG;

            WriteValueToMessage(msg, 1, address);

            msg[3] = (byte)'T';

            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

            msg[4] = checkSum[0];
            msg[5] = checkSum[1];

            msg[6] = (byte)CMD_ENDFLAG;

            commResult ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);
            #endregion

            if ((null != reply) && (ret == commResult.SUCCESS))
            {
                int sts = ReadValueFromMessage(reply, 4);

                // State codes are renumbered for this array: 0→0, 1→1, 2→3, 3→5, 9→2; any other
                // code leaves entry 0 at 0, the same as stopped.
                switch (sts)
                {
                    case 0: driveStatus[0] = 0; break; //STOPPED
                    case 1: driveStatus[0] = 1; break; // RUNNING
                    case 2: driveStatus[0] = 3; break; // STANDBY
                    case 3: driveStatus[0] = 5; break; // AUTOTUNE
                    case 9: driveStatus[0] = 2; break; // TRIPPED
                }

                driveStatus[1] = ReadValueFromMessage(reply, 6);

                #region Second Header
                msg = new byte[7];
                msg[0] = (byte)CMD_STARTFLAG;

                WriteValueToMessage(msg, 1, address);

                msg[3] = (byte)'Q';

                checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

                msg[4] = checkSum[0];
                msg[5] = checkSum[1];

                msg[6] = (byte)CMD_ENDFLAG;

                ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);
                #endregion

                // The 'Q' reply is decoded whenever it is non-null, without checking ret.
                if (null != reply)
                {
                    // Entry 2 is the low nibble of offset 18 and entry 3 its top bit, stored as 0
                    // or 128 rather than 0 or 1.
                    driveStatus[2] = ReadValueFromMessage(reply, 18) & 0x0F;
                    driveStatus[3] = ReadValueFromMessage(reply, 18) & 0x80;
                    driveStatus[4] = ReadValueFromMessage(reply, 20);
                    // Entry 6 combines offsets 12 and 14 as high*256+low.
                    driveStatus[6] = (ReadValueFromMessage(reply, 12) * 256) + ReadValueFromMessage(reply, 14);

                    // Entry 10 becomes 1 only when entry 0 is not 2, the renumbered tripped code,
                    // and entry 4 is 1 or 2; otherwise it stays 0.
                    if ((driveStatus[0] != 2) && ((driveStatus[4] == 1) || (driveStatus[4] == 2)))
                        driveStatus[10] = 1;
                }
            }

            return ret;
        }

        /// <summary>
        /// Sends the 7-byte 'Q' request and returns the single value at reply offset 18, the offset
        /// ReadDriveStatusAndControlRegisters splits into a nibble and a top bit; terminalStatus
        /// stays 0 when no reply comes back.
        /// </summary>
        public override commResult ReadTerminalStatus(targetDevice target, int address, out int terminalStatus, bool? sendSyncMsg)
        {
            terminalStatus = 0;
            byte[] msg = new byte[7];
            byte[] reply = new byte[50];

            msg = new byte[7];
            msg[0] = (byte)CMD_STARTFLAG;

            WriteValueToMessage(msg, 1, address);

            msg[3] = (byte)'Q';

            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

            msg[4] = checkSum[0];
            msg[5] = checkSum[1];

            msg[6] = (byte)CMD_ENDFLAG;

            commResult ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);

            if (null != reply)
            {
                terminalStatus = ReadValueFromMessage(reply, 18);
            }

            return ret;
        }//end virtual public commResult ReadTerminalStatus

        /// <summary>
        /// Reads group 0 parameter 4 ('0'+4) with the 'Y' frame; on SUCCESS driveSpeed is (offset
        /// 6)*256 + (offset 8), where ReadSingleParam takes Value from, and otherwise it stays 0.
        /// </summary>
        public override commResult ReadDrivePresetSpeed(targetDevice target, int address, out int driveSpeed, bool? sendSyncMsg)
        {
            driveSpeed = 0;
            byte[] msg = new byte[9];
            byte[] reply = new byte[50];

            msg[0] = (byte)CMD_STARTFLAG;

            WriteValueToMessage(msg, 1, address);
            msg[3] = (byte)'Y';
            msg[4] = (byte)'0';
            msg[5] = (byte)'4';

            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

            msg[6] = checkSum[0];
            msg[7] = checkSum[1];
            msg[8] = (byte)CMD_ENDFLAG;


            commResult ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);

            if (ret == commResult.SUCCESS)
            {
                driveSpeed = ReadValueFromMessage(reply, 6) * 256 + ReadValueFromMessage(reply, 8);
            }

            return ret;
        }//end virtual public commResult ReadDrivePresetSpeed

        /// <summary>
        /// Fills a 14-entry array from an 'A' request and, when that reply is non-null, a 'Q'
        /// request. From 'A', entries 0, 1 and 2 come from offset pairs 4/6, 8/10 and 16/18 as
        /// high*256+low, and entries 9, 10 and 13 from offsets 14, 12 and 20. From 'Q', entry 4
        /// comes from offset 16. Entries 3, 5-8, 11 and 12 stay 0, and the last request's result is
        /// returned.
        /// </summary>
        public override commResult DriveDisplayRequest(targetDevice target, int address, out int[] DisplayValue, bool? sendSyncMsg)
        {
            DisplayValue = new int[14];

            #region Header
            byte[] msg = new byte[7];
            byte[] reply = new byte[50];

            msg[0] = (byte)CMD_STARTFLAG;

            WriteValueToMessage(msg, 1, address);

            msg[3] = (byte)'A';

            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

            msg[4] = checkSum[0];
            msg[5] = checkSum[1];

            msg[6] = (byte)CMD_ENDFLAG;

            commResult ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);
            #endregion

            // The 'A' reply is decoded whenever it exists, without checking ret.
            if (null != reply)
            {
                DisplayValue[0] = (ReadValueFromMessage(reply, 4) * 256) + ReadValueFromMessage(reply, 6); //state

                int alarm = (ReadValueFromMessage(reply, 8) * 256) + ReadValueFromMessage(reply, 10);   //alarm
                int flags = ReadValueFromMessage(reply, 12);
                int trip = ReadValueFromMessage(reply, 14);

                DisplayValue[1] = alarm;
                DisplayValue[9] = trip;
                DisplayValue[10] = flags;


                DisplayValue[2] = (ReadValueFromMessage(reply, 16) * 256) + ReadValueFromMessage(reply, 18);
                DisplayValue[13] = ReadValueFromMessage(reply, 20);

                #region Second Header
                msg = new byte[7];
                msg[0] = (byte)CMD_STARTFLAG;

                WriteValueToMessage(msg, 1, address);

                msg[3] = (byte)'Q';

                checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

                msg[4] = checkSum[0];
                msg[5] = checkSum[1];

                msg[6] = (byte)CMD_ENDFLAG;

                ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);
                #endregion

                if (null != reply)
                {
                    DisplayValue[4] = ReadValueFromMessage(reply, 16);  //speed
                }
            }

            return ret;
        }//end virtual public commResult DriveDisplayRequest

        /// <summary>
        /// Sends speedRef with command 'P' in an 11-byte frame: [3] 'P', [4-5] high byte, [6-7] low
        /// byte, [8-9] checksum, [10] '\r'. 1000 is sent as 3 and 232, and -1 as 255 and 255. The
        /// driveStatus array comes back as 14 zeros.
        /// </summary>
        public override commResult DownloadSpeedRef1(targetDevice target, int address, int speedRef,
                    out int[] driveStatus, bool? sendSyncMsg)
        {
            driveStatus = new int[14];
            byte[] msg = new byte[11];
            // Maybe need a different reply buffer
            byte[] reply = new byte[50];

            msg[0] = (byte)CMD_STARTFLAG;

            WriteValueToMessage(msg, 1, address);
            msg[3] = (byte)'P';
            // The byte cast keeps only the low 8 bits of each part, so bits of speedRef above bit
            // 15 are dropped.
            WriteValueToMessage(msg, 4, (byte)(speedRef >> 8));
            WriteValueToMessage(msg, 6, (byte)(speedRef & 0xff));

            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

            msg[8] = checkSum[0];
            msg[9] = checkSum[1];
            msg[10] = (byte)CMD_ENDFLAG;

            commResult ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);

            return ret;
        }//end virtual public commResult DownloadSpeedRef1

        /// <summary>
        /// Builds and sends exactly the same 'P' frame as DownloadSpeedRef1; DisplayValue comes
        /// back as 14 zeros.
        /// </summary>
        public override commResult DownloadSpeedRef2(targetDevice target, int address, int speedRef, 
                    out int[] DisplayValue, bool? sendSyncMsg)
        {
            DisplayValue = new int[14];
            byte[] msg = new byte[11];
            // Maybe need a different reply buffer
            byte[] reply = new byte[50];

            msg[0] = (byte)CMD_STARTFLAG;

            WriteValueToMessage(msg, 1, address);
            msg[3] = (byte)'P';
            WriteValueToMessage(msg, 4, (byte)(speedRef >> 8));
            WriteValueToMessage(msg, 6, (byte)(speedRef & 0xff));

            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

            msg[8] = checkSum[0];
            msg[9] = checkSum[1];
            msg[10] = (byte)CMD_ENDFLAG;

            commResult ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);

            return ret;
        }//end virtual public commResult DownloadSpeedRef2

        /// <summary>
        /// Opens the port if needed, discards pending input, then watches for up to 120 ms for a
        /// sync frame. A valid frame is 'z', twelve more characters, then '\r', with '2' at index 1
        /// and characters 11 and 12 equal to Get_Checksum of the bytes from index 1 with argument
        /// 10. Returns true on the first such frame; false on timeout, on any port exception, or if
        /// opening fails.
        /// </summary>
        public override bool ListenForSyncMessage()
        {
            bool found = false;
            string buffer = "";
            bool foundStart = false;
            bool foundEnd = false;

            try
            {
                if (!serialPort.IsOpen)
                {
                    serialPort.Open();
                }

                if (serialPort.IsOpen)
                {
                    // Discarding means only frames that start arriving after this call can be
                    // detected; earlier or partial data, including any reply already buffered, is
                    // lost.
                    serialPort.DiscardInBuffer();
                }
            }
            catch
            {
                return false;
            }

            byte[] msg = new byte[1];

            // test for the existance of sync message
            int tick = Environment.TickCount;
            // Window of 120 ms from now; unlike ReadMessage, this method takes no lock on the
            // port.
            int tickend = tick + 100 + 20; ;

            try
            {

                while (Environment.TickCount < tickend)
                {
                    if (serialPort.BytesToRead > 0 && 1 == (serialPort.Read(msg, 0, 1)))
                    {
                        // if the start flag is found, save the startup characters and start capture the message.
                        if ('z' == msg[0])
                        {
                            // Another 'z' restarts capture and drops any partial text.
                            foundStart = true;
                            buffer = "";
                        }

                        if (foundStart)
                        {
                            buffer += (char)msg[0];

                            if ('\r' == msg[0])
                                foundEnd = true;

                            // if both context is found 
                            if (foundEnd)
                            {
                                // Runs of any length other than 14 are dropped, for example a 'z'
                                // seen inside a reply followed by that reply's '\r'.
                                if (buffer.Length == P_SYNMESS_LENGTH)
                                {
                                    // just checking the check sum
                                    byte[] checkSum = Get_Checksum(System.Text.Encoding.ASCII.GetBytes(buffer), 1, 10);

                                    // Encoding.ASCII turns any character above 127 into '?' before
                                    // checksumming; the two checksum bytes are compared as
                                    // characters against positions 11 and 12.
                                    if (('2' == buffer[1]) && (checkSum[0] == buffer[11]) && (checkSum[1] == buffer[12]))
                                    {
                                        found = true;
                                        break;
                                    }
                                    else
                                    {
                                        // Wrong device mark or checksum: discard and keep watching
                                        // until the deadline.
                                        buffer = "";
                                        foundStart = false;
                                        foundEnd = false;
                                    }
                                }
                                else
                                {
                                    buffer = "";
                                    foundStart = false;
                                    foundEnd = false;
                                }
                            } // end if (foundStart)
                        }// end if
                    }
                }
            }//end while
            catch
            {
                return false;
            }//end try

            return found;
        }// end virtual public bool ListenForSyncMessage

        /// <summary>
        /// Writes the whole P_SYNMESS_CONTENT frame without opening or locking the port; within
        /// this class it is called only from WriteToDriveAndGetReply, after the port is open and
        /// while it is locked.
        /// </summary>
        protected override void SendSyncMsg()
        {
            serialPort.Write(P_SYNMESS_CONTENT, 0, P_SYNMESS_CONTENT.Length);
        }// end virtual protected void SendSyncMsg 

        public override commResult ReadOptiStickInfo(out int version)
        {
            throw new System.NotImplementedException();
        }

        // Drive programming not implemented
        public override commResult WritePlcToDrive(targetDevice target, int address, byte[] plcCode, bool? sendSyncMsg, IProgressFeedback progress)
        {
            throw new System.NotImplementedException();
        }// end virtual public commResult WritePlcToDrive


        // Drive programming not implemented
        public override commResult ErasePlcInDrive(targetDevice target, int address, bool? sendSyncMsg)
        {
            throw new System.NotImplementedException();
        }// end public commResult ErasePlcInDrive


        // Drive programming not implemented 
        public override commResult ReadPlcFromDrive(targetDevice target, int address, out byte[] plcCode, bool? sendSyncMsg, IProgressFeedback progress)
        {
            throw new System.NotImplementedException();
        }// end virtual public commResult ReadPlcFromDrive

        public override commResult ReadParamsInfo(targetDevice target, int address, out string paramName, out InfoMessage infoMessage, bool? sendSyncMsg)
        {
            throw new System.NotImplementedException();
        }


        public override commResult HasPlc(targetDevice target, int address, out bool plc, out bool plcLocked)
        {
            plc = false;
            plcLocked = false;

            return commResult.NO_REPLY;
        }// end virtual public commResult HasPlc

        /// <summary>
        /// Delegates to CommandMessageForPdrive with command letter 'R'; StopDrive, ResetDrive,
        /// FactoryDefaultDrive and UserDefaultDrive pass 'S', 'X', 'N' and 'N'.
        /// </summary>
        public override commResult StartDrive(int address, bool? sendSyncMsg, out int errorCode)
        {
            errorCode = 0;
            return CommandMessageForPdrive(address, (byte)'R', sendSyncMsg, out errorCode);
        }//end virtual public commResult StartDrive


        public override commResult StopDrive(int address, bool? sendSyncMsg, out int errorCode)
        {
            errorCode = 0;
            return CommandMessageForPdrive(address, (byte)'S', sendSyncMsg, out errorCode);
        }//end virtual public commResult StopDrive


        /// <summary>
        /// Passes null for the sync flag whatever sendSyncMsg the caller gave.
        /// </summary>
        public override commResult ResetDrive(int address, bool? sendSyncMsg, out int errorCode)
        {
            errorCode = 0;
            return CommandMessageForPdrive(address, (byte)'X', null, out errorCode);
        }//end virtual public commResult ResetDrive


        /// <summary>
        /// Sends 'N' with a null sync flag and discards the returned error code.
        /// </summary>
        public override commResult FactoryDefaultDrive(int address)
        {
            int temp = 0;
            return CommandMessageForPdrive(address, (byte)'N', null, out temp);
        }

        public override commResult SaveUserDefaultInDrive(int address, bool? sendSyncMsg)
        {
            throw new System.NotImplementedException();
        }

        public override commResult ClearUserDefaultInDrive(int address, bool? sendSyncMsg)
        {
            throw new System.NotImplementedException();
        }

        public override commResult ResetVarialbesInDrive(int address, int cmd, bool? sendSyncMsg)
        {
            throw new System.NotImplementedException();
        }

        public override commResult ReadInterParams(int address, int index, out int paramValue, bool? sendSyncMsg)
        {
            throw new System.NotImplementedException();
        }//end virtual public commResult ReadInterParams


        /// <summary>
        /// Sends the same 'N' command, with a null sync flag, as FactoryDefaultDrive.
        /// </summary>
        public override commResult UserDefaultDrive(int address)
        {
            int temp = 0;
            return CommandMessageForPdrive(address, (byte)'N', null, out temp);
        }// end virtual public commResult UserDefaultDrive

        /// <summary>
        /// Sends the 11-byte 'P' frame of DownloadSpeedRef1, but splits the value through a ushort
        /// cast: -1500 becomes 64036, sent as 250 and 36; values above 65535 keep only their low 16
        /// bits.
        /// </summary>
        public override commResult SetDriveSpeed(int address, int scaledRpmSpeed, bool? sendSyncMsg)
        {
            byte[] msg = new byte[11];
            byte[] reply = new byte[50];
            msg[0] = (byte)CMD_STARTFLAG;

            WriteValueToMessage(msg, 1, address);
            msg[3] = (byte)'P';
            WriteValueToMessage(msg, 4, ((ushort)scaledRpmSpeed) / 256);
            WriteValueToMessage(msg, 6, ((ushort)scaledRpmSpeed) % 256);

            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

            msg[8] = checkSum[0];
            msg[9] = checkSum[1];
            msg[10] = (byte)CMD_ENDFLAG;

            commResult ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);

            return ret;
        }// end virtual public commResult SetDriveSpeed

        /// <summary>
        /// Builds a 10-entry sample from an 'A' request and a following 'Q' request; every entry
        /// stays 0 unless the 'A' exchange returns SUCCESS, and the return value is that of the
        /// last request sent.
        /// </summary>
        public override commResult ScopeDataTransfer(int address, int scopeSubCommand, int scopeCommand, int tiggerMode,
                    int tiggerSlope, short triggerLevel, int tripCode, int digitalInput, int sampleTime, int preTrigger,
                    int[] channelIndex, out int[] channelData, bool? sendSyncMsg)
        {
            channelData = new int[10];

            #region Header
            byte[] msg = new byte[7];
            byte[] reply = new byte[50];

            msg[0] = (byte)CMD_STARTFLAG;

            WriteValueToMessage(msg, 1, address);

            msg[3] = (byte)'A';

            byte[] checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

            msg[4] = checkSum[0];
            msg[5] = checkSum[1];

            msg[6] = (byte)CMD_ENDFLAG;

            commResult ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);
            #endregion

            if (commResult.SUCCESS == ret)
            {
                // The 'A' reply is read at different offsets than in DriveDisplayRequest: state
                // from 14, speed from 8/10, direction from 12 and current from 4/6.
                int state = ReadValueFromMessage(reply, 14); //state

                // The short cast turns values of 32768 and above negative: 0xFF and 0x38 give
                // 65336, stored as -200.
                short speed = (short)((ReadValueFromMessage(reply, 8) * 256) + ReadValueFromMessage(reply, 10));   //speed

                int dir = ReadValueFromMessage(reply, 12);
                channelData[0] = 0;
                channelData[1] = state;
                // A direction value of 2 becomes 201, 1 becomes 101, and any other value 50.
                channelData[2] = dir == 2 ? 201 :
                                (dir == 1 ? 101 : 50);

                channelData[3] = (short)((ReadValueFromMessage(reply, 4) * 256) + ReadValueFromMessage(reply, 6));	// current
                channelData[4] = speed;
                // Speed is stored in both entry 4 and entry 5.
                channelData[5] = speed;

                // Entries 7 and 8 come from offsets 16/18 and 20, where DriveDisplayRequest takes
                // its entries 2 and 13.
                channelData[7] = (ReadValueFromMessage(reply, 16) * 256) + ReadValueFromMessage(reply, 18);
                channelData[8] = ReadValueFromMessage(reply, 20);

                #region Second Header
                msg = new byte[7];
                msg[0] = (byte)CMD_STARTFLAG;

                WriteValueToMessage(msg, 1, address);

                msg[3] = (byte)'Q';

                checkSum = Get_Checksum(msg, 1, msg.GetUpperBound(0));

                msg[4] = checkSum[0];
                msg[5] = checkSum[1];

                msg[6] = (byte)CMD_ENDFLAG;

                ret = WriteToDriveAndGetReply(msg, out reply, sendSyncMsg, 3);
                #endregion

                if (null != reply)
                {
                    // Entry 6 is taken from offset 16 of the 'Q' reply; the short cast on the next
                    // line changes it only if it is 32768 or above.
                    channelData[6] = ReadValueFromMessage(reply, 16);         // volts
                    channelData[6] = (short)channelData[6];
                }

                // Entry 9 is the low 16 bits of the millisecond tick count, so it wraps every
                // 65536 ms.
                channelData[9] = Environment.TickCount & 0xFFFF;
            }


            return ret;
        }

        public override commResult ReadTriggeredChannelData(int address, int channel, int index, out int[] reply, bool? sendSyncMsg)
        {
            throw new System.NotImplementedException();
        }

        public override commResult ReadTriggeredSetting(int address, out int[] outData, bool? sendSyncMsg)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Sends CurCmd and waits for a reply, trying up to maxNumAttempts times; zero or fewer
        /// attempts give NO_REPLY at once. Returns SUCCESS when reply index 3 equals command index
        /// 3 plus 32 (ASCII lowercase: 'T' 84 → 't' 116), ERROR_REPLY when it is 'e', and
        /// COMMS_LOSS if the port will not open. Returns NO_REPLY after an exception or when no
        /// attempt gives either letter. reply is non-null only alongside SUCCESS or ERROR_REPLY.
        /// </summary>
        public override commResult WriteToDriveAndGetReply(byte[] CurCmd, out byte[] reply, bool? sendSyncMsg, int maxNumAttempts, int compareRange)
        {
            #region start by opening port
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

            // Checked again after the open attempt; a port that is still closed is reported as
            // COMMS_LOSS before anything is sent.
            if (!serialPort.IsOpen)
            {
                reply = null;
                return commResult.COMMS_LOSS;
            }
            #endregion

            char tempReplyStartFlag = REPLY_STARTFLAG;

            if (CurCmd[0] == CMD_STARTFLAG)
                tempReplyStartFlag = REPLY_STARTFLAG;

            try
            {
                // Holding the port lock for the whole exchange keeps other threads that lock
                // serialPort from interleaving bytes with this command and its reply.
                lock (serialPort)
                {
                    try
                    {
                        // Priority is raised for the timed sleeps and polling below, and finally
                        // sets it back to Normal rather than to its earlier value.
                        Thread.CurrentThread.Priority = ThreadPriority.Highest;

                        // With no sync flag given, listen once: if a sync frame is heard, every
                        // attempt uses the listening path below; if not, every attempt sends its
                        // own sync frames.
                        if (!sendSyncMsg.HasValue)
                            sendSyncMsg = !ListenForSyncMessage();

                        int x = 0;

                        while (x++ < maxNumAttempts)
                        {
                            // Self-synced path: sync, 8 ms pause, clear input, send the command,
                            // 20 ms pause, clear input again, then a second sync before reading.
                            // ReadMessage therefore sees only bytes arriving after that second
                            // sync is written.
                            if (sendSyncMsg.HasValue && sendSyncMsg.Value)
                            {
                                SendSyncMsg();
                                Thread.Sleep(8);
                                serialPort.DiscardInBuffer();
                                serialPort.Write(CurCmd, 0, CurCmd.Length);
                                Thread.Sleep(20);

                                string replyMessage = null;
                                serialPort.DiscardInBuffer();

                                SendSyncMsg();
                                replyMessage = ReadMessage(tempReplyStartFlag);

                                if (replyMessage == null)
                                {
                                    reply = null;
                                }
                                else
                                {
                                    // Each character is narrowed back to a byte; ReadMessage built
                                    // the string one byte per character, so no value changes.
                                    reply = new byte[replyMessage.Length];

                                    for (int j = 0; j < replyMessage.Length; j++)
                                        reply[j] = (byte)replyMessage[j];

                                    // A reply shorter than four characters throws here and ends
                                    // the call as NO_REPLY via the catch below; a reply with any
                                    // other letter falls through to the next attempt.
                                    if (replyMessage[3] == (CurCmd[3] + 32))
                                        return commResult.SUCCESS;
                                    else if (replyMessage[3] == 'e')
                                        return commResult.ERROR_REPLY;
                                }
                            }// end if sendSyncMsg
                            else
                            {
                                // Listening path: wait for a sync frame, clear input and send,
                                // then wait for the next sync frame. ListenForSyncMessage clears
                                // input when it starts and consumes every byte up to that frame's
                                // '\r', so ReadMessage only sees what arrives afterwards.
                                if (ListenForSyncMessage())
                                {
                                    serialPort.DiscardInBuffer();
                                    serialPort.Write(CurCmd, 0, CurCmd.Length);

                                    // Wait for a Sync msg
                                    bool syncFound = ListenForSyncMessage();

                                    if (syncFound)
                                    {
                                        string replyMessage = null;

                                        replyMessage = ReadMessage(tempReplyStartFlag);

                                        if (replyMessage == null)
                                        {
                                            reply = null;
                                        }
                                        else
                                        {
                                            reply = new byte[replyMessage.Length];

                                            for (int j = 0; j < replyMessage.Length; j++)
                                                reply[j] = (byte)replyMessage[j];


                                            if (replyMessage[3] == (CurCmd[3] + 32))
                                                return commResult.SUCCESS;
                                            else if (replyMessage[3] == 'e')
                                                return commResult.ERROR_REPLY;
                                        }
                                    }
                                }
                            }// end else
                        }
                    }//end try
                    catch
                    {
                        // Any exception during an attempt ends the whole call with NO_REPLY, and
                        // the remaining attempts are not tried.
                        reply = null;
                        return commResult.NO_REPLY;
                    }
                    finally
                    {
                        Thread.CurrentThread.Priority = ThreadPriority.Normal;
                    }
                }
            }
            catch
            {
            }

            // All attempts were used without SUCCESS or ERROR_REPLY, or an exception escaped the
            // locked block.
            reply = null;
            return commResult.NO_REPLY;
        }// end virtual public commResult WriteToDriveAndGetReply

        /// <summary>
        /// Returns the column (0-7) of the first entry in row size-1 that equals power, or -1 if
        /// none match. For size 2, unit 0, power 150, row {75,150,…} gives 1. For size 2, unit 1,
        /// power 200, columns 8-15 {100,200,…} also give 1.
        /// </summary>
        int CalculatePowerIndex(int power, int size, int unit)
        {
            int[,] powerIndex = new int[,]  {
                                            {37 ,  75      , 150,   0, 0, 0, 0,  0,  50,  100,  150, 0,    0,    0,   0,    0},
                                            {75,  150     , 220, 400, 0, 0, 0,  0, 100,  200,  300, 550,  0,    0,   0,    0},
                                            {300, 400   , 550, 750, 1100, 1500,0, 0, 400,  550,  750, 1000, 1500, 2000, 0,   0},
                                            {750, 1100 , 1500, 1850, 2200, 3000, 3700, 0, 1000, 1600, 2000, 2500, 3000, 4000, 5000, 0},
                                            {2200, 3000 , 3700, 4500, 5500, 7500, 9000, 0, 3000, 4000, 5000, 6000, 7500, 10000, 12000, 0},
                                            {11000, 13200, 16000, 0, 0, 0, 0,0, 14500, 17500, 21000, 0, 0, 0, 0, 0}
                                            };
            // Any unit other than 1 searches columns 0-7.
            int unitOffset = 0;
            if (unit == 1) // In 200% overload current
                unitOffset = 8;

            // Zeros fill the unused slots, so a power of 0 matches the first zero: size 1, unit 0
            // returns 3.
            for (int x = 0; x < 8; x++)
            {
                // size must be 1 to 6; any other value indexes outside the 6-row table and throws
                // IndexOutOfRangeException.
                if (powerIndex[size - 1, x + unitOffset] == power)
                {
                    return x;
                }
            }

            return -1;
        }//end int CalculatePowerIndex

    }
}
