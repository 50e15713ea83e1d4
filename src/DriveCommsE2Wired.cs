/*
 * Implements a serial command-and-reply protocol for drives, components and bulk-parameter devices
 * on a shared serial port. Each public request builds a fixed-size ASCII frame: a start flag,
 * two-character address and command fields, data fields, two checksum bytes and a carriage return.
 * It then hands the frame to WriteToDriveAndGetReply and decodes two-character fields from the
 * reply by offset. WriteToDriveAndGetReply holds a lock on serialPort for the whole exchange. It
 * times the traffic around "sync messages" in one of two ways: it sends its own sync messages, or
 * it waits for ListenForSyncMessage to hear one, and it retries up to maxNumAttempts times. Many
 * members not supported here return a fixed failure code without touching the port.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace DriveSupport
{
    /// <summary>
    /// Protocol variant whose frames use '(' and ')' as start flags. It also builds frames with
    /// CMD_STARTFLAG_OPTISTICK and reads their replies under REPLY_STARTFLAG_OPTISTICK.
    /// </summary>
    public class DriveCommsE2Wired : DriveComms
    {
        /// <summary>
        /// Carriage return. Ends every outgoing frame, and ReadMessage treats it as the end of an
        /// incoming reply.
        /// </summary>
        protected override char CMD_ENDFLAG
        {
            get { return (char)0x0d; }
        }

        /// <summary>
        /// First byte of ordinary command frames. WriteToDriveAndGetReply compares CurCmd[0] with
        /// it to decide which reply flag to wait for.
        /// </summary>
        protected override char CMD_STARTFLAG
        {
            get { return '('; }
        }

        /// <summary>
        /// ReadMessage restarts its buffer whenever this byte arrives, so a reply is everything
        /// from the last ')' up to the carriage return.
        /// </summary>
        protected override char REPLY_STARTFLAG
        {
            get { return ')'; }
        }

        /// <summary>
        /// Length of a complete sync message. Several write commands also use it as their frame
        /// size, and two requests use it as their command code.
        /// </summary>
        protected const int E2_SYNMESS_LENGTH      = 18;//E2 sync message has 18 charactors.
        /// <summary>
        /// Fixed frame sent by SendSyncMsg. It is static, so all instances write the same bytes.
        /// </summary>
        protected static byte[] E2_SYNMESS_CONTENT = new byte[E2_SYNMESS_LENGTH] { 
            (byte)'#', 
            (byte)'2',
            (byte)'F',
            (byte)'0',
            (byte)'0',
            (byte)'0',
            (byte)'0',
            (byte)'0',
            (byte)'0',
            (byte)'0',
            (byte)'0',
            (byte)'0',
            (byte)'0',
            (byte)'0',
            (byte)'0',
            (byte)'4',
            (byte)'7',
            (byte)'\r'};
        /// <summary>
        /// ListenForSyncMessage starts collecting a candidate sync message when this byte arrives.
        /// </summary>
        protected const char E2_SYNMESS_HEAD = '#';
        /// <summary>
        /// A collected sync message is accepted only if its second character equals this mark.
        /// </summary>
        protected const char E2_SYNMESS_DEVICEMARK = '2';
        /// <summary>
        /// Ends a candidate sync message in ListenForSyncMessage.
        /// </summary>
        protected const char E2_SYNMESS_END = '\r';
        /// <summary>
        /// Each value takes four characters (high and low two-character fields), so one bulk frame
        /// carries 32 value characters starting at offset 7.
        /// </summary>
        const int NUM_VALUES_PER_BULK_MSG = 8;//A bulk message can contain 8 parameter values.

        /// <summary>
        /// Passes the port to the base class. The serialPort used throughout this class comes from
        /// there.
        /// </summary>
        public DriveCommsE2Wired(SerialPortWrapper port) : base(port){ }
        
        //ReadMessage is used to read sync message during the last 60ms.
        public override string ReadMessage(char replyStartFlag)
        {
            // Holds the reply text from the start flag through the carriage return. That is the
            // form WriteToDriveAndGetReply compares against the command.
            string serialBufferString = "";
            bool messageStarted = false;
            bool messageEnded = false;
            // Bytes fed to Compare_Checksum: the start flag and the payload, but not the
            // terminating carriage return.
            List<byte> calculatedChecksumList = new List<byte>();
            int startTime = System.Environment.TickCount;
            // The window is fixed at 60 ms from entry. Bytes that arrive later are left in the
            // port for the next reader.
            int endTime = startTime + 60;//60 is a set timeout value for reading sync message
            try
            {
                // Monitor locks are re-entrant, so this succeeds when WriteToDriveAndGetReply
                // already holds the same lock on this thread.
                lock (serialPort)
                {
                    // The second condition also ends the loop if TickCount wraps past int.MaxValue
                    // to a value below startTime.
                    while ((System.Environment.TickCount < endTime) && (System.Environment.TickCount >= startTime))
                    {
                        byte[] incomingByteBuffer = new byte[1];
                        // Reads one byte at a time, and only when something is buffered, so the
                        // loop polls instead of blocking on Read.
                        if (serialPort.BytesToRead > 0 && 1 <= serialPort.Read(incomingByteBuffer, 0, 1))
                        {
                            // A start flag at any point discards whatever was collected so far. A
                            // reply cut short by a new one is never returned.
                            if (replyStartFlag == incomingByteBuffer[0])
                            {
                                messageStarted = true;
                                serialBufferString = "";
                                calculatedChecksumList.Clear();
                            }

                            if (messageStarted)
                            {
                                serialBufferString += (char)incomingByteBuffer[0];

                                if (CMD_ENDFLAG == incomingByteBuffer[0])
                                {
                                    messageEnded = true;
                                }
                                else
                                {
                                    calculatedChecksumList.Add(incomingByteBuffer[0]);
                                }

                                // On a checksum mismatch all state is reset and scanning continues
                                // inside the same window. Only the first valid frame is returned.
                                if (messageEnded)
                                {
                                    if (Compare_Checksum(calculatedChecksumList))
                                    {
                                        return serialBufferString;
                                    }
                                    else
                                    {
                                        serialBufferString = "";
                                        messageStarted = false;
                                        messageEnded = false;
                                        calculatedChecksumList.Clear();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        //////////////////////////////////////////////////////////////////////////////
        //Read drive status.                                                        //
        //////////////////////////////////////////////////////////////////////////////
        public override commResult GetDriveStatus(targetDevice target, int address, out driveStatus status, out int errorCode, bool? sendSyncMsg)
        {
            // Frame layout: [0] start flag, [1-2] address, [3-4] command code 5, [5-6] checksum,
            // [7] carriage return.
            byte[] cmd = new byte[8];
            byte[] reply = new byte[50];

            cmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmd, 1, address);
            WriteValueToMessage(cmd, 3, 5);

            // The checksum is computed before slots 5 and 6 are filled, then written into them.
            byte[] sum = Get_Checksum(cmd, 1, cmd.GetUpperBound(0));
            cmd[5] = sum[0];
            cmd[6] = sum[1];
            cmd[7] = (byte)CMD_ENDFLAG;

            status = driveStatus.UNDEFINED;
            errorCode = 0;
            // Four attempts at most. reply stays non-null for both SUCCESS and ERROR_REPLY, so the
            // block below runs in either case.
            commResult commStatus = WriteToDriveAndGetReply(cmd, out reply, sendSyncMsg, 4);
            if (reply != null)
            {
                // Status word at reply offset 5 and error code at offset 7, each a two-character
                // field.
                int data = ReadValueFromMessage(reply, 5);
                errorCode = ReadValueFromMessage(reply, 7);

                // The tests run in order, so a word with both bits set, such as 0x11, gives
                // STANDBY and not RUNNING. Any non-zero word with neither bit set gives TRIPPED.
                if (data == 0) //STOP
                {
                    status = driveStatus.STOPPED;
                }
                else if ((data & 0x0010) == 0x0010)//STANDBY
                {
                    status = driveStatus.STANDBY;
                }
                else if ((data & 0x0001) == 0x0001)//RUN
                {
                    status = driveStatus.RUNNING;
                }
                else
                {
                    status = driveStatus.TRIPPED;
                }
            }

            return commStatus;
        }

        ////////////////////////////////////////////////////////////////
        //Read drive status and terminal status simultaneously.       //
        ////////////////////////////////////////////////////////////////
        public override commResult GetDriveStatusWithTerminalStatus(targetDevice target, int address, out driveStatus status, out int errorCode, out int terminalStatus, out bool isExt24V, bool? sendSyncMsg)
        {
            // Same layout as GetDriveStatus but with command code 17, whose reply also carries
            // terminal status at offset 9.
            byte[] cmd = new byte[8];
            byte[] reply = new byte[50];

            cmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmd, 1, address);
            WriteValueToMessage(cmd, 3, 17);

            byte[] sum = Get_Checksum(cmd, 1, cmd.GetUpperBound(0));
            cmd[5] = sum[0];
            cmd[6] = sum[1];
            cmd[7] = (byte)CMD_ENDFLAG;

            status = driveStatus.UNDEFINED;
            errorCode = 0;
            terminalStatus = 0;
            // Nothing in this method reads a 24 V indication, so isExt24V is always returned
            // false.
            isExt24V = false;

            commResult commStatus = WriteToDriveAndGetReply(cmd, out reply, sendSyncMsg, 4);
            if (reply != null)
            {
                int data = ReadValueFromMessage(reply, 5);
                errorCode = ReadValueFromMessage(reply, 7);
                terminalStatus = ReadValueFromMessage(reply, 9);

                if (data == 0) //STOP
                {
                    status = driveStatus.STOPPED;
                }
                else if ((data & 0x0010) == 0x0010)//STANDBY
                {
                    status = driveStatus.STANDBY;
                }
                else if ((data & 0x0001) == 0x0001)//RUN
                {
                    status = driveStatus.RUNNING;
                }
                else
                {
                    status = driveStatus.TRIPPED;
                }
            }

            return commStatus;
        }


        //////////////////////////
        //Part2 has no P09.08   //
        //////////////////////////
        //Currently remains no use.
        public override commResult ReadMinSpeedParam(targetDevice target, int address, out ReadParameterValue readParameterValue, bool? sendSyncMsg, bool quickRead)
        {
            // Frame: [0] flag, [1-2] address, [3-4] code 7, then three data fields at 5, 7 and 9
            // (here 2, 0, 0), checksum at 11-12, carriage return at 13.
            byte[] cmdBuffer = new byte[14];
            byte[] reply = new byte[50];
          
            readParameterValue = new ReadParameterValue();

            cmdBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmdBuffer, 1, address);
            WriteValueToMessage(cmdBuffer, 3, 7);
            WriteValueToMessage(cmdBuffer, 5, 2);
            WriteValueToMessage(cmdBuffer, 7, 0);
            WriteValueToMessage(cmdBuffer, 9, 0);

            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[11] = sum[0];
            cmdBuffer[12] = sum[1];
            cmdBuffer[13] = (byte)CMD_ENDFLAG;

            commResult commStatus;
            // quickRead routes the frame through WriteToDriveAndGetReplyForOnce instead of the
            // retrying WriteToDriveAndGetReply.
            if (quickRead)//In order to accelecrate comm speed
            {
                commStatus = WriteToDriveAndGetReplyForOnce(cmdBuffer, out reply, sendSyncMsg, 10);
            }
            else
            {
                commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 10);
            }

            if (commStatus == commResult.SUCCESS)
            {
                // Each 16-bit number is a high field shifted left by 8 plus a low field. For
                // example, fields 0x01 and 0x2C give 0x012C = 300. Boundary and DisplaySymbol are
                // single fields.
                readParameterValue.Value =  (ReadValueFromMessage(reply, 11) << 8) + ReadValueFromMessage(reply, 13);
                readParameterValue.Max =    (ReadValueFromMessage(reply, 15) << 8) + ReadValueFromMessage(reply, 17);
                readParameterValue.Min =    (ReadValueFromMessage(reply, 19) << 8) + ReadValueFromMessage(reply, 21);
                readParameterValue.Boundary = ReadValueFromMessage(reply, 23);
                readParameterValue.DisplaySymbol = ReadValueFromMessage(reply, 25);
            }

            return commStatus;
        }
     
        public override commResult ReadSingleParam(targetDevice target, int address, int group, int param, int subParam, out ReadParameterValue readParameterValue, bool? sendSyncMsg)
        {
            // Uses the same 14-byte read frame as ReadMinSpeedParam, with command code 7.
            byte[] cmdBuffer = new byte[14];
            byte[] reply = new byte[50];
            
            readParameterValue = new ReadParameterValue();

            cmdBuffer[0] = (byte)CMD_STARTFLAG;
            // The group number itself is never sent; it only picks the layout. A non-zero group
            // sends (param, subParam, 0), and group 0 sends (0, param, subParam).
            if (group != 0)
            {
                WriteValueToMessage(cmdBuffer, 1, address);
                WriteValueToMessage(cmdBuffer, 3, 7);
                WriteValueToMessage(cmdBuffer, 5, param);
                WriteValueToMessage(cmdBuffer, 7, subParam);
                WriteValueToMessage(cmdBuffer, 9, 0);
            }
            else
            {
                WriteValueToMessage(cmdBuffer, 1, address);
                WriteValueToMessage(cmdBuffer, 3, 7);
                WriteValueToMessage(cmdBuffer, 5, 0);
                WriteValueToMessage(cmdBuffer, 7, param);
                WriteValueToMessage(cmdBuffer, 9, subParam);
            }

            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[11] = sum[0];
            cmdBuffer[12] = sum[1];
            cmdBuffer[13] = (byte)CMD_ENDFLAG;

            commResult commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 10);
            // Fields are decoded only on SUCCESS. On any other result readParameterValue keeps its
            // default-constructed values.
            if (commStatus == commResult.SUCCESS)
            {
                readParameterValue.Value = (ReadValueFromMessage(reply, 11) << 8) + ReadValueFromMessage(reply, 13);
                readParameterValue.Max = (ReadValueFromMessage(reply, 15) << 8) + ReadValueFromMessage(reply, 17);
                readParameterValue.Min = (ReadValueFromMessage(reply, 19) << 8) + ReadValueFromMessage(reply, 21);
                readParameterValue.Boundary = ReadValueFromMessage(reply, 23);
                readParameterValue.DisplaySymbol = ReadValueFromMessage(reply, 25);
            }

            return commStatus;
        }

        //There is no seperate handle for different target device. FTO driver == OptiStick ~= plc. Graphical Plc will call OptiStick protocol set.
        //For Fax
        public override commResult WriteSingleParam(targetDevice target, int address, int group, int param, int subParam, int caliParam, ushort value, bool? sendSyncMsg)
        {
            // An 18-byte write frame: code 8, fields param, subParam and caliParam at 5, 7 and 9,
            // value high and low at 11 and 13, checksum at 15-16, carriage return at 17. The size
            // reuses E2_SYNMESS_LENGTH only because the lengths match.
            byte[] cmdBuffer = new byte[E2_SYNMESS_LENGTH];
            byte[] reply = new byte[50];

            cmdBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmdBuffer, 1, address);
            WriteValueToMessage(cmdBuffer, 3, 8);

            WriteValueToMessage(cmdBuffer, 5, param);
            WriteValueToMessage(cmdBuffer, 7, subParam);
            WriteValueToMessage(cmdBuffer, 9, caliParam);
            // The ushort value is split into two byte fields. For example, 1000 is sent as 3
            // (1000/256) and 232 (1000%256).
            WriteValueToMessage(cmdBuffer, 11, value / 256);//value is scaled already in Fax.
            WriteValueToMessage(cmdBuffer, 13, value % 256);

            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[15] = sum[0];
            cmdBuffer[16] = sum[1];
            cmdBuffer[17] = (byte)CMD_ENDFLAG;

            // Only the result code is returned; the reply bytes are not inspected.
            commResult commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 10);

            return commStatus;
        }

        public override commResult DriveInUpgradeMode(int address, bool? sendSyncMsg, ushort mode)
        {
            byte[] cmdBuffer = new byte[E2_SYNMESS_LENGTH];
            byte[] reply = new byte[50];

            int upgrademode = 0;
            // Modes 1, 2 and 3 map to the top-bit patterns below. Any other mode sends 0.
            if (mode == 1)
            {
                upgrademode = 0xC000;
            }
            else if (mode == 2)
            {
                upgrademode = 0x8000;
            }
            else if (mode == 3)
            {
                upgrademode = 0x4000;
            }

            cmdBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmdBuffer, 1, address);
            WriteValueToMessage(cmdBuffer, 3, 8);

            // Uses the write frame of WriteSingleParam with fixed fields 0x00, 0x00, 0xFF. For
            // mode 1, fields 11 and 13 become 0xC0 and 0x00.
            WriteValueToMessage(cmdBuffer, 5, 0x00);
            WriteValueToMessage(cmdBuffer, 7, 0x00);
            WriteValueToMessage(cmdBuffer, 9, 0xFF);
            WriteValueToMessage(cmdBuffer, 11, upgrademode / 256);//value is scaled already in Fax.
            WriteValueToMessage(cmdBuffer, 13, upgrademode % 256);

            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[15] = sum[0];
            cmdBuffer[16] = sum[1];
            cmdBuffer[17] = (byte)CMD_ENDFLAG;

            commResult commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 10);

            return commStatus;
        }

        public override commResult UpdateDriveUnit(int address, bool? sendSyncMsg, ushort unit)
        {
            byte[] cmdBuffer = new byte[E2_SYNMESS_LENGTH];
            byte[] reply = new byte[50];

            cmdBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmdBuffer, 1, address);
            WriteValueToMessage(cmdBuffer, 3, 8);

            // Write frame with fixed fields 0, 0, 9. The unit goes in the low field and the high
            // field is always 0.
            WriteValueToMessage(cmdBuffer, 5, 0x00);
            WriteValueToMessage(cmdBuffer, 7, 0x00);
            WriteValueToMessage(cmdBuffer, 9, 0x09);
            WriteValueToMessage(cmdBuffer, 11, 0x00);//value is scaled already in Fax.
            WriteValueToMessage(cmdBuffer, 13, unit);

            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[15] = sum[0];
            cmdBuffer[16] = sum[1];
            cmdBuffer[17] = (byte)CMD_ENDFLAG;

            commResult commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 10);

            return commStatus;

        }

        public override commResult WriteBulkParams(targetDevice target, int address, ushort[] data, InfoMessage driveInfo, bool? sendSyncMsg, IProgressFeedback progress)
        {            
            // DRIVE targets are rejected by throwing NotImplementedException. Other targets use
            // the CMD_STARTFLAG_OPTISTICK frame below.
            if (target == targetDevice.DRIVE)//E2 drive or wired e3 drive only support optistick. E2 component doesn't support it.
            {
                throw new NotImplementedException();
            }

            // 42-byte frame: [0] flag, [1-2] address 0xFF, [3-4] code 0xF2, [5-6] frame index, 32
            // value characters from 7 to 38, checksum at 39-40, carriage return at 41.
            byte[] writeCmd = new byte[42];
            byte[] reply = new byte[50];
            commResult commStatus = commResult.NO_REPLY;
            byte[] sum;
            int numberOfValuesInBuffer = data.Length;

            // A null sendSyncMsg becomes false, so each frame uses the listen-then-send path
            // instead of probing first. progress is dereferenced unconditionally, so callers must
            // supply one.
            if (sendSyncMsg == null) sendSyncMsg = false;
            progress.Minimum = 0;
            // Integer division: 20 values give a maximum of 2, and progress.Current reaches 2 on
            // the third frame.
            progress.Maximum = (int)(numberOfValuesInBuffer / NUM_VALUES_PER_BULK_MSG);

            writeCmd[0] = (byte)CMD_STARTFLAG_OPTISTICK;
            WriteValueToMessage(writeCmd, 1, 0xFF);     //Optistick address
            WriteValueToMessage(writeCmd, 3, 0xF2);     //Transmit Bulk Parameters

            // One frame per group of eight values, with the frame index j in the header. For
            // example, 20 values give frames 0, 1 and 2, and the last one carries four values and
            // four zero pads.
            for (int j = 0; (j * NUM_VALUES_PER_BULK_MSG) < numberOfValuesInBuffer; j++)
            {
                progress.Message = Notification.GetFormattedString("DriveCommsWriteParamPrgrsMsg", (j * NUM_VALUES_PER_BULK_MSG), numberOfValuesInBuffer);
                progress.Current = j;
                WriteValueToMessage(writeCmd, 5, j);//Message index
                
                for (int i = 0; i < NUM_VALUES_PER_BULK_MSG; i++)
                {
                    // Slots past the end of data are sent as zero so every frame keeps its fixed
                    // length.
                    if (i + j * NUM_VALUES_PER_BULK_MSG < numberOfValuesInBuffer)
                    {
                        WriteValueToMessage(writeCmd, 7 + (i * 4), ((data[i + j * NUM_VALUES_PER_BULK_MSG]) / 256));//value high byte
                        WriteValueToMessage(writeCmd, 9 + (i * 4), ((data[i + j * NUM_VALUES_PER_BULK_MSG]) % 256));//value low byte
                    }
                    else
                    {
                        WriteValueToMessage(writeCmd, 7 + (i * 4), 0);//value high byte
                        WriteValueToMessage(writeCmd, 9 + (i * 4), 0);//value low byte
                    }
                }

                // The header and start flag are written once before the loop. Only the index,
                // values and checksum change per frame.
                sum = Get_Checksum(writeCmd, 1, writeCmd.GetUpperBound(0) - 3);//Payload from 1 to the end with ordered number removed.
                writeCmd[writeCmd.GetUpperBound(0) - 2] = sum[0];
                writeCmd[writeCmd.GetUpperBound(0) - 1] = sum[1];
                writeCmd[writeCmd.GetUpperBound(0)] = (byte)CMD_ENDFLAG;
                // Pumps the UI message queue so a cancel click can set progress.Cancel before the
                // next frame is sent.
                System.Windows.Forms.Application.DoEvents();//enable cancel button working
                if (progress.Cancel)
                {
                    // Cancelling returns NO_REPLY, the same code as a silent device. Frames
                    // already sent are not undone.
                    return commResult.NO_REPLY;
                }
                
                commStatus = WriteToDriveAndGetReply(writeCmd, out reply, sendSyncMsg, 6);
                // The first failed frame ends the transfer. Any other status lets the loop go on
                // to the next frame.
                if (commResult.ERROR_REPLY == commStatus) return commStatus;
                if (commResult.NO_REPLY == commStatus) return commStatus;
                if (commResult.COMMS_LOSS == commStatus) return commStatus;
                
            }
              
            return commResult.SUCCESS;
        }


        /// <summary>
        /// Not supported by this variant: no request is sent, and every call reports ERROR_REPLY
        /// with a null array.
        /// </summary>
        public override commResult ReadUserDefaultParams(int address, int totalNumberToRead, out ReadParameterValue[] userDefaultParamValue, bool? sendSyncMsg, IProgressFeedback progress)
        {
            userDefaultParamValue = null;
            return commResult.ERROR_REPLY;
        }

        
        /// <summary>
        /// Not supported: count is 0, the list is null and the result is ERROR_REPLY.
        /// </summary>
        public override commResult ReadUserPLCParams(int address, int [] unicodeList, out int count, out ReadParameterValue[] userPLCParams, bool? sendSyncMsg, IProgressFeedback progress)
        {
            count = 0;
            userPLCParams = null;
            return commResult.ERROR_REPLY;
        }
               
        /// <summary>
        /// Not supported: plcCode is 0 and the result is ERROR_REPLY.
        /// </summary>
        public override commResult ReadPLCLanguageRegister(int address, out int plcCode, bool? sendSyncMsg)
        {
            plcCode = 0;
            return commResult.ERROR_REPLY;
        }

        public override commResult ReadBulkParams
            (targetDevice target, int address, int totalNumberToRead, out ReadParameterValue[] readParameterValue, bool? sendSyncMsg, IProgressFeedback progress)
        {
            // Same target restriction as WriteBulkParams.
            if (target == targetDevice.DRIVE)//E2 drive or wired e3 drive only support optistick. E2 component doesn't support it.
            {
                throw new NotImplementedException();
            }

            // 10-byte request: [0] flag, [1-2] address 0xFF, [3-4] code 0xF1, [5-6] frame index,
            // checksum at 7-8, carriage return at 9.
            byte[] readCmd = new byte[10];
            byte[] reply = new byte[50];
            commResult commStatus = commResult.NO_REPLY;
            readParameterValue = new ReadParameterValue[totalNumberToRead];

            readParameterValue = new ReadParameterValue[totalNumberToRead];
            readCmd[0] = (byte)CMD_STARTFLAG_OPTISTICK;
            WriteValueToMessage(readCmd, 1, 0xFF);  //Optistick address
            WriteValueToMessage(readCmd, 3, 0xF1);  //Receive Bulk Parameters

            // progress is optional here, unlike WriteBulkParams. ReadInfoMessage passes null.
            if (progress != null)
            {
                progress.Minimum = 0;
                progress.Maximum = (int)(totalNumberToRead / NUM_VALUES_PER_BULK_MSG);
                progress.Current = 0;
            }

            // A totalNumberToRead of 0 sends nothing and returns SUCCESS with an empty array.
            for (int j = 0; (j * NUM_VALUES_PER_BULK_MSG) < totalNumberToRead; j++)
            {
                WriteValueToMessage(readCmd, 5, j);//Message index
                // Recomputed for every frame because the index at offset 5 changes each time.
                byte[] sum = Get_Checksum(readCmd, 1, 6);//Payload from 1 to the end with ordered number removed.
                readCmd[7] = sum[0];
                readCmd[8] = sum[1];
                readCmd[9] = (byte)CMD_ENDFLAG;
                System.Windows.Forms.Application.DoEvents();//enable cancel button working
                if (progress != null)
                {
                    if (progress.Cancel)
                    {
                        return commResult.NO_REPLY;
                    }
                }

                commStatus = WriteToDriveAndGetReply(readCmd, out reply, sendSyncMsg, 6);
                if (commResult.ERROR_REPLY == commStatus) return commStatus;
                if (commResult.NO_REPLY == commStatus) return commStatus;
                if (commResult.COMMS_LOSS == commStatus) return commStatus;
                
                // Every reply carries eight values at the same offsets as the bulk write. For
                // example, with 10 requested, frame 1 fills entries 8 and 9 and drops the other
                // six.
                for (int i = 0; i < NUM_VALUES_PER_BULK_MSG; i++)
                {
                    ReadParameterValue readValue = new ReadParameterValue();
                    readValue.Value = ReadValueFromMessage(reply, 7 + (i * 4)) * 0x100;//value high byte
                    readValue.Value += ReadValueFromMessage(reply, 9 + (i * 4));//value low byte

                    if (((j * NUM_VALUES_PER_BULK_MSG) + i) < totalNumberToRead)
                    {
                        readParameterValue[(j * NUM_VALUES_PER_BULK_MSG) + i] = readValue;
                    }
                }

                if (progress != null)
                {
                    progress.Current = j;
                }
            }

            return commResult.SUCCESS;
        }

        //**************************************************************************
        //  Write P699.xx into drive required by selecting socket & communication.
        //**************************************************************************
        public override commResult WriteListSingleParam(targetDevice target, int address, int group, int param, int subParam, short value, bool? sendSyncMsg)
        {
            // Write frame with command code 9 instead of 8. The third data field is always 0.
            byte[] cmdBuffer = new byte[E2_SYNMESS_LENGTH];
            byte[] reply = new byte[50];

            cmdBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmdBuffer, 1, address);
            WriteValueToMessage(cmdBuffer, 3, 9);

            WriteValueToMessage(cmdBuffer, 5, param);
            WriteValueToMessage(cmdBuffer, 7, subParam);
            WriteValueToMessage(cmdBuffer, 9, 0);
            // value is a short and is cast to ushort first, so a negative value goes out in two's
            // complement. For example, -1 gives 255 and 255.
            WriteValueToMessage(cmdBuffer, 11, (ushort)value / 256);
            WriteValueToMessage(cmdBuffer, 13, (ushort)value % 256);

            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[15] = sum[0];
            cmdBuffer[16] = sum[1];
            cmdBuffer[17] = (byte)CMD_ENDFLAG;

            commResult commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 10);

            return commStatus;
        }

        //*********************************************************************
        //  Transmit parameters to E3 drive with usi
        //  no usi data, just normal P00.00.
        //*********************************************************************
        public override commResult WriteListCompletion(targetDevice target, int address, bool? sendSyncMsg)
        {
            // Code 9 frame with fixed fields 0x00, 0xFF, 0xFF and a zero value. Apart from the
            // address, nothing here depends on the caller.
            byte[] cmdBuffer = new byte[E2_SYNMESS_LENGTH];
            byte[] reply = new byte[50];

            cmdBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmdBuffer, 1, address);
            WriteValueToMessage(cmdBuffer, 3, 9);

            WriteValueToMessage(cmdBuffer, 5, 0x00);
            WriteValueToMessage(cmdBuffer, 7, 0xFF);
            WriteValueToMessage(cmdBuffer, 9, 0xFF);
            WriteValueToMessage(cmdBuffer, 11, 0);
            WriteValueToMessage(cmdBuffer, 13, 0);

            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[15] = sum[0];
            cmdBuffer[16] = sum[1];
            cmdBuffer[17] = (byte)CMD_ENDFLAG;

            commResult commStatus = commResult.NO_REPLY;            
            commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 10);

            return commStatus;
        }


        public override commResult ReadInfoMessage(targetDevice target, int address, out InfoMessage infoMessage, bool? sendSyncMsg)
        {
            //Configuration a balnk infoMessage object because it need return a InfoMessage object even if it
            //fails in talks with the machine.
            infoMessage = new InfoMessage();
            commResult commStatus;
            // DRIVE targets get a direct 8-byte request with code 16. The other two branches read
            // the same information through ReadBulkParams under targetDevice.OPTISTICK.
            if (target == targetDevice.DRIVE)
            {
                byte[] cmdBuffer = new byte[8];
                byte[] reply = new byte[50];

                cmdBuffer[0] = (byte)CMD_STARTFLAG;
                WriteValueToMessage(cmdBuffer, 1, address);
                WriteValueToMessage(cmdBuffer, 3, 16);

                byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
                cmdBuffer[5] = sum[0];
                cmdBuffer[6] = sum[1];
                cmdBuffer[7] = (byte)CMD_ENDFLAG;

                commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 4);
                // Both a non-null reply and SUCCESS are required, so an error reply leaves
                // infoMessage blank.
                if (reply != null && commStatus == commResult.SUCCESS)
                {
                    // Seven 16-bit values are taken from consecutive field pairs starting at
                    // offset 5.
                    infoMessage.DriveSizeAndInfo = (ReadValueFromMessage(reply, 5) << 8) + ReadValueFromMessage(reply, 7);
                    infoMessage.DriveIDAndInfo = 0;//Drive can't provide this information for user and rcs.
                    infoMessage.PowerRating = (ReadValueFromMessage(reply, 9) << 8) + ReadValueFromMessage(reply, 11);
                    infoMessage.IOSoftVer = (ReadValueFromMessage(reply, 13) << 8) + ReadValueFromMessage(reply, 15);
                    infoMessage.IOSoftChecksum = (ReadValueFromMessage(reply, 17) << 8) + ReadValueFromMessage(reply, 19);
                    infoMessage.PowerSoftVer = (ReadValueFromMessage(reply, 21) << 8) + ReadValueFromMessage(reply, 23);
                    infoMessage.PowerSoftChecksum = (ReadValueFromMessage(reply, 25) << 8) + ReadValueFromMessage(reply, 27);
                    // PowerUnit is 1 when bit 4 (0x10) of DriveSizeAndInfo is set, otherwise 0.
                    infoMessage.PowerUnit = ((infoMessage.DriveSizeAndInfo & 0x10) == 0x00) ? 0 : 1;
                }
            }
            else if (target == targetDevice.COMPONENT)
            {
                ReadParameterValue[] integerValue;//Used in OptiStick or PLC
                // Reads exactly eight values, enough for indexes 0 to 6. Passing false for
                // sendSyncMsg uses the listen-then-send path.
                commStatus = ReadBulkParams(targetDevice.OPTISTICK, address, 8, out integerValue, false, null);//E3 component needs call OptiStick's protocol. 
                if (commStatus == commResult.SUCCESS)
                {
                    infoMessage.DriveIDAndInfo = integerValue[0].Value;
                    infoMessage.DriveSizeAndInfo = integerValue[1].Value;
                    infoMessage.PowerRating = integerValue[2].Value;
                    infoMessage.IOSoftVer = integerValue[3].Value;
                    infoMessage.IOSoftChecksum = integerValue[4].Value;
                    infoMessage.PowerSoftVer = integerValue[5].Value;
                    infoMessage.PowerSoftChecksum = integerValue[6].Value;
                    infoMessage.PowerUnit = ((infoMessage.DriveSizeAndInfo & 0x10) == 0x00) ? 0 : 1;
                    // The threshold is a string resource parsed with Convert.ToInt16. A missing or
                    // non-numeric resource throws here.
                    int minimumVersion = System.Convert.ToInt16(Notification.GetFormattedString("e3MinimumVersion"));//Minimum OptiStick version which supports E3 component.
                    if (infoMessage.IOSoftVer >= minimumVersion)//TFS9897 Fat optistick FW version later than 1.12 supports E3 component.
                    {
                        // Shifts the ID up one byte and puts 0xF2 in the low byte. For example,
                        // 0x12 becomes 0x12F2.
                        infoMessage.DriveIDAndInfo = (infoMessage.DriveIDAndInfo << 8) + 0xF2;//E3 component needs drive id 8bit is 0xF2.
                    }
                }
            }
            else //OptiStick // For wired E3 OptiStick is the same with E2.
            {
                ReadParameterValue[] parameterValues;
                // Reads ten values here because index 7 supplies PowerUnit and index 9 decides the
                // 0xF2 tagging.
                commStatus = ReadBulkParams(targetDevice.OPTISTICK, address, 10, out parameterValues, false, null);
                if (commStatus == commResult.SUCCESS)
                {
                    infoMessage.DriveIDAndInfo = parameterValues[0].Value;
                    infoMessage.DriveSizeAndInfo = parameterValues[1].Value;
                    infoMessage.PowerRating = parameterValues[2].Value;
                    infoMessage.IOSoftVer = parameterValues[3].Value;
                    infoMessage.IOSoftChecksum = parameterValues[4].Value;
                    infoMessage.PowerSoftVer = parameterValues[5].Value;
                    infoMessage.PowerSoftChecksum = parameterValues[6].Value;
                    infoMessage.PowerUnit = parameterValues[7].Value & 0xFF;//only need 1 byte
                    if (parameterValues[9].Value == 2)//TFS11623 in case of E3.
                    {
                        infoMessage.DriveIDAndInfo = (infoMessage.DriveIDAndInfo << 8) + 0xF2;//E3 component needs drive id 8bit is 0xF2.
                    }
                }
            }
            
            return commStatus;
        }

        /// <summary>
        /// Read frame with code 7 and fields 0, 0, 10. The result is the 16-bit value at reply
        /// offsets 11 and 13.
        /// </summary>
        public override commResult ReadDriveSubCode(targetDevice target, int address, out int value, bool? sendSyncMsg)
        {
            value = 0;
            commResult commStatus;
            byte[] cmdBuffer = new byte[14];
            byte[] reply = new byte[50];

            cmdBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmdBuffer, 1, address);
            WriteValueToMessage(cmdBuffer, 3, 7);
            WriteValueToMessage(cmdBuffer, 5, 0);
            WriteValueToMessage(cmdBuffer, 7, 0);
            WriteValueToMessage(cmdBuffer, 9, 10);

            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[11] = sum[0];
            cmdBuffer[12] = sum[1];
            cmdBuffer[13] = (byte)CMD_ENDFLAG;

            commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 10);
            if (commStatus == commResult.SUCCESS)
            {
                value = (ReadValueFromMessage(reply, 11) << 8) + ReadValueFromMessage(reply, 13);

                //E3 drive may return 0xFFFF although it should not.
                if (value == 0xFFFF)
                    value = 0;
            }

            return commStatus;
        }

        public override commResult SetDriveControlMode(targetDevice target, int address, ushort value, bool? sendSyncMsg)
        {
            // Write frame with code 8 and fields 12, 0, 0 followed by the value's high and low
            // bytes.
            byte[] cmdBuffer = new byte[E2_SYNMESS_LENGTH];
            byte[] reply = new byte[50];

            cmdBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmdBuffer, 1, address);
            WriteValueToMessage(cmdBuffer, 3, 8);

            WriteValueToMessage(cmdBuffer, 5, 12);
            WriteValueToMessage(cmdBuffer, 7, 0);
            WriteValueToMessage(cmdBuffer, 9, 0);
            WriteValueToMessage(cmdBuffer, 11, value / 256);//value is scaled already in Fax.
            WriteValueToMessage(cmdBuffer, 13, value % 256);

            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[15] = sum[0];
            cmdBuffer[16] = sum[1];
            cmdBuffer[17] = (byte)CMD_ENDFLAG;

            commResult commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 10);

            return commStatus;
        }

        //Remains no use.
        public override commResult ReadDriveStatusAndControlRegisters(targetDevice target, int address, out int[] driveStatus, bool? sendSyncMsg)
        {
            commResult commStatus;
            // Same code 17 request as GetDriveStatusWithTerminalStatus, but it fills an 11-entry
            // int array instead of named outputs.
            byte[] cmdBuffer = new byte[8];
            byte[] reply = new byte[50];
            cmdBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmdBuffer, 1, address);
            WriteValueToMessage(cmdBuffer, 3, 17);

            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[5] = sum[0];
            cmdBuffer[6] = sum[1];
            cmdBuffer[7] = (byte)CMD_ENDFLAG;
            driveStatus = new int[11];

            commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 4);
            // Only replies longer than 32 characters are decoded, because fields are read up to
            // offset 33.
            if (reply != null && reply.Length > 32)
            {
                int data = ReadValueFromMessage(reply, 5);

                // Only exact words map to a code: 0, 1, 2 and 0x11 give 0 to 3. Any other word
                // leaves entry 0 at 0.
                if (data == 0x0000) //STOP
                {
                    driveStatus[0] = 0;
                }
                else if (data == 0x0001)//RUN
                {
                    driveStatus[0] = 1;
                }
                else if (data == 0x0002)//REVERSE
                {
                    driveStatus[0] = 2;
                }
                else if (data == 0x0011)//STANDBY
                {
                    driveStatus[0] = 3;
                }

                driveStatus[1] = ReadValueFromMessage(reply, 7);

                // Splits one field in two. For example, 0x85 gives entry 2 = 5 (low nibble) and
                // entry 3 = 1 (0x85 >> 7).
                int data2 = ReadValueFromMessage(reply, 9);
                driveStatus[2] = data2 & 0x000F;
                driveStatus[3] = data2 >> 7;
                // Offset 11 goes to entry 5 and offset 13 to entry 4. The order is swapped
                // relative to the reply.
                driveStatus[5] = ReadValueFromMessage(reply, 11);
                driveStatus[4] = ReadValueFromMessage(reply, 13);

                driveStatus[6] = (ReadValueFromMessage(reply, 19) << 8)+ ReadValueFromMessage(reply, 21);//fx
                driveStatus[7] = (ReadValueFromMessage(reply, 27) << 8)+ReadValueFromMessage(reply, 29);
                driveStatus[8] = (ReadValueFromMessage(reply, 31) << 8) + ReadValueFromMessage(reply, 33);

                // Entry 10 becomes 1 only when the code is not 2, bit 4 of entry 5 is clear, and
                // bit 0 of the field at offset 15 is set. Entry 9 is never written.
                if (driveStatus[0] != 2)
                {
                    if ((driveStatus[5] & 0x0010) == 0)//check bit4 of ioStatus
                    {
                        if ((ReadValueFromMessage(reply, 15) & 0x0001) != 0)//check bit0 of ioControl
                        {
                            driveStatus[10] = 1;//set tempForward = 1
                        }
                    }
                }
            }

            return commStatus;
        }
        
        //Remains no use.
        public override commResult ReadTerminalStatus(targetDevice target, int address, out int terminalStatus, bool? sendSyncMsg)
        {
            byte[] cmdBuffer = new byte[8];
            byte[] reply = new byte[50];

            cmdBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmdBuffer, 1, address);
            WriteValueToMessage(cmdBuffer, 3, 17);

            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[5] = sum[0];
            cmdBuffer[6] = sum[1];
            cmdBuffer[7] = (byte)CMD_ENDFLAG;
            terminalStatus = 0;

            commResult commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 4);
            // Only the low four bits of the field at offset 9 are kept. For example, 0x3A gives
            // 0x0A.
            if (reply != null && reply.Length > 32)
            {
                int term = ReadValueFromMessage(reply, 9);
                terminalStatus = term & 0x0F;
            }

            return commStatus;
        }
        
        public override commResult DriveDisplayRequest(targetDevice target, int address, out int[] DisplayValue, bool? sendSyncMsg)
        {
            DisplayValue = new int[14];
            byte[] cmdBuffer = new byte[8];
            byte[] reply = new byte[50];

            cmdBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmdBuffer, 1, address);
            // The command code here is 18, written through the E2_SYNMESS_LENGTH constant.
            WriteValueToMessage(cmdBuffer, 3, E2_SYNMESS_LENGTH);

            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[5] = sum[0];
            cmdBuffer[6] = sum[1];
            cmdBuffer[7] = (byte)CMD_ENDFLAG;

            commResult commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 4);
            if (reply != null)
            {
                // Reply fields are scattered over a 14-entry array. Entries 2, 6, 7, 8 and 13 stay
                // 0, and entry 10 is set to 0 explicitly.
                DisplayValue[0] = (ReadValueFromMessage(reply, 5) << 8) + ReadValueFromMessage(reply, 7);
                int val1 = (ReadValueFromMessage(reply, 9) << 8) + ReadValueFromMessage(reply, 11);
                DisplayValue[11] = (ReadValueFromMessage(reply, 15) << 8) + ReadValueFromMessage(reply, 17);
                int FinvValue = ReadValueFromMessage(reply, 13);//finvcale

                DisplayValue[1] = val1;
                DisplayValue[9] = FinvValue;//fine scale
                DisplayValue[10] = 0;
                DisplayValue[4] = ReadValueFromMessage(reply, 19);
                DisplayValue[5] = (ReadValueFromMessage(reply, 21) << 8) + ReadValueFromMessage(reply, 23);

                DisplayValue[12] = (ReadValueFromMessage(reply, 25) << 8) + ReadValueFromMessage(reply, 27);
                DisplayValue[3] = (ReadValueFromMessage(reply, 29) << 8) + ReadValueFromMessage(reply, 31);
            }

            return commStatus;
        }

        
        public override commResult DownloadSpeedRef1(targetDevice target, int address, int speedRef, out int[] driveStatus, bool? sendSyncMsg)
        {
            commResult commStatus;
            byte[] cmdBuffer = new byte[12];
            byte[] reply = new byte[50];

            cmdBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmdBuffer, 1, address);
            WriteValueToMessage(cmdBuffer, 3, 20);
            // The speed reference goes out as its high and low bytes. For example, 1500 is sent as
            // 5 and 220. Bits above 16 are dropped by the byte casts.
            WriteValueToMessage(cmdBuffer, 5, (byte)(speedRef >> 8));
            WriteValueToMessage(cmdBuffer, 7, (byte)(speedRef & 0xFF));

            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[9] = sum[0];
            cmdBuffer[10] = sum[1];
            cmdBuffer[11] = (byte)CMD_ENDFLAG;
            driveStatus = new int[10];

            commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 4);
            // Decodes the reply exactly as ReadDriveStatusAndControlRegisters does, without the
            // entry-10 flag.
            if (reply != null && reply.Length > 32)
            {
                int data = ReadValueFromMessage(reply, 5);

                if (data == 0x0000) //STOP
                {
                    driveStatus[0] = 0;
                }
                else if (data == 0x0001)//RUN
                {
                    driveStatus[0] = 1;
                }
                else if (data == 0x0002)//REVERSE
                {
                    driveStatus[0] = 2;
                }
                else if (data == 0x0011)//STANDBY
                {
                    driveStatus[0] = 3;
                }

                driveStatus[1] = ReadValueFromMessage(reply, 7);

                int data2 = ReadValueFromMessage(reply, 9);
                driveStatus[2] = data2 & 0x000F;
                driveStatus[3] = data2 >> 7;
                driveStatus[5] = ReadValueFromMessage(reply, 11);
                driveStatus[4] = ReadValueFromMessage(reply, 13);

                driveStatus[6] = (ReadValueFromMessage(reply, 19) << 8) + ReadValueFromMessage(reply, 21); ;//fx
                driveStatus[7] = (ReadValueFromMessage(reply, 27) << 8) + ReadValueFromMessage(reply, 29);
                driveStatus[8] = (ReadValueFromMessage(reply, 31) << 8) + ReadValueFromMessage(reply, 33);
            }

            return commStatus;
        }


        //Download a drive setpoint to get drive display info as well.
        public override commResult DownloadSpeedRef2(targetDevice target, int address, int speedRef, out int[] DisplayValue, bool? sendSyncMsg)
        {
            DisplayValue = new int[14];
            commResult commStatus;
            byte[] cmdBuffer = new byte[12];
            byte[] reply = new byte[50];

            cmdBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmdBuffer, 1, address);
            // Code 21 sends the setpoint like DownloadSpeedRef1 but returns the display layout of
            // DriveDisplayRequest.
            WriteValueToMessage(cmdBuffer, 3, 21);
            WriteValueToMessage(cmdBuffer, 5, (byte)(speedRef >> 8));
            WriteValueToMessage(cmdBuffer, 7, (byte)(speedRef & 0xFF));

            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[9] = sum[0];
            cmdBuffer[10] = sum[1];
            cmdBuffer[11] = (byte)CMD_ENDFLAG;

            commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 4);
            if (reply != null)
            {
                DisplayValue[0] = (ReadValueFromMessage(reply, 5) << 8) + ReadValueFromMessage(reply, 7);
                int val1 = (ReadValueFromMessage(reply, 9) << 8) + ReadValueFromMessage(reply, 11);
                DisplayValue[11] = (ReadValueFromMessage(reply, 15) << 8) + ReadValueFromMessage(reply, 17);
                int FinvValue = ReadValueFromMessage(reply, 13);//finvcale

                // A fine scale of 0 takes the fixed 10/6 ratio instead of dividing, which also
                // avoids division by zero. For example, 600 gives 1000, and with a fine scale of
                // 4, 1200 gives 300.
                if (FinvValue == 0)
                {
                    DisplayValue[1] = (val1*10/6);//Frequency Command, a coefficient of user Vel or Speed Ratio calculated by OptiStick. It is a simulation of final frequency in drive.
                }
                else
                {
                    DisplayValue[1] = val1 / FinvValue;//Used to calculate and display user vel in table.
                }
                DisplayValue[9] = FinvValue;//fine scale
                DisplayValue[10] = 0;
                DisplayValue[4] = ReadValueFromMessage(reply, 19);
                DisplayValue[5] = (ReadValueFromMessage(reply, 21) << 8) + ReadValueFromMessage(reply, 23);

                DisplayValue[12] = (ReadValueFromMessage(reply, 25) << 8) + ReadValueFromMessage(reply, 27);
                DisplayValue[3] = (ReadValueFromMessage(reply, 29) << 8) + ReadValueFromMessage(reply, 31);
            }
            
            return commStatus;
        }


        public override bool ListenForSyncMessage()
        {
            bool foundSyncMsg = false;
            string serialBufferString = "";
            bool messageStarted = false;
            bool messageEnded = false;
            byte[] readbuffer;

            // Opening and clearing the port first means only bytes arriving after this call are
            // examined. Any failure here returns false.
            try
            {
                if (!serialPort.IsOpen)
                    serialPort.Open();

                if (serialPort.IsOpen)
                    serialPort.DiscardInBuffer();
            }
            catch
            {
                return false;
            }

            byte[] incomingByteBuffer = new byte[1];
            int startTime = System.Environment.TickCount;
            // Twice the ReadMessage window. The loop ends at the first valid sync message or when
            // 120 ms have passed.
            int endTime = startTime + 120;//Try to read response during 120ms.
            //TFS20137 Don't add Application.DoEvents in this way, it will clear serial buffer and can't
            //read sync message continuously.
            try
            {
                while (System.Environment.TickCount < endTime)
                {
                    if ((serialPort.BytesToRead > 0) && (1 == serialPort.Read(incomingByteBuffer, 0, 1)))
                    {
                        // Each '#' restarts collection, so only the text after the last '#' is
                        // checked.
                        if (E2_SYNMESS_HEAD == incomingByteBuffer[0])
                        {
                            messageStarted = true;
                            serialBufferString = "";
                        }

                        if (messageStarted)
                        {
                            serialBufferString += (char)incomingByteBuffer[0];
                            if (E2_SYNMESS_END == incomingByteBuffer[0])
                            {
                                messageEnded = true;
                            }

                            if (messageEnded)
                            {
                                // The length test runs first, so a fragment ending early in '\r'
                                // is dropped before the indexes 1, 15 and 16 below are used.
                                if (serialBufferString.Length == E2_SYNMESS_LENGTH)//Bypass incomplete message.
                                {
                                    //Added TFS10897 sometime incomplete message between FaX and TDrive, it will be read
                                    //back a line of "GET ECHO" and generation error handler.
                                    readbuffer = Get_Checksum(Encoding.ASCII.GetBytes(serialBufferString), 1, E2_SYNMESS_LENGTH - 4);//checksum
                                    // The checksum of characters 1 to 14 must equal characters 15
                                    // and 16, and character 1 must be the device mark.
                                    if ((serialBufferString[1] == E2_SYNMESS_DEVICEMARK) && (serialBufferString[15] == readbuffer[0]) && (serialBufferString[16] == readbuffer[1]))//device mark
                                    {                                    
                                        foundSyncMsg = true;
                                        break;
                                    }
                                    else
                                    {
                                        serialBufferString = "";
                                        messageStarted = false;
                                        messageEnded = false;
                                    }                                    
                                }
                                else
                                {
                                    serialBufferString = "";
                                    messageStarted = false;
                                    messageEnded = false;
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            return foundSyncMsg;
        }

        protected override void SendSyncMsg()
        {
            // Writes the static frame as is. No checksum is computed here.
            serialPort.Write(E2_SYNMESS_CONTENT, 0, E2_SYNMESS_CONTENT.Length);
        }

        public override commResult ReadOptiStickInfo(out int version)
        {
            byte[] cmdBuffer = new byte[10];
            byte[] reply = new byte[50];
            
            commResult commStatus = commResult.NO_REPLY;
            version = 0;

            // 10-byte request with address 0xFF, code 0xF0 and an unused zero field.
            cmdBuffer[0] = (byte)CMD_STARTFLAG_OPTISTICK;
            WriteValueToMessage(cmdBuffer, 1, 0xFF);            //Optistick address
            WriteValueToMessage(cmdBuffer, 3, 0xF0);    //Optistick Version
            WriteValueToMessage(cmdBuffer, 5, 0);   //NOT USED

            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[7] = sum[0];
            cmdBuffer[8] = sum[1];
            cmdBuffer[9] = (byte)CMD_ENDFLAG;
            System.Windows.Forms.Application.DoEvents();//enable cancel button working
            // Passes true, so this always uses the path that sends its own sync messages and never
            // waits to hear one.
            commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, true, 4);
            if (commResult.ERROR_REPLY == commStatus) return commStatus;
            if (commResult.NO_REPLY == commStatus) return commStatus;
            if (commResult.COMMS_LOSS == commStatus) return commStatus;

            // Combines two fields into a version number. For example, 1 and 12 give 268.
            version = ReadValueFromMessage(reply, 7) * 256 + ReadValueFromMessage(reply, 9);

            return commResult.SUCCESS;
        }

        #region Part.4 Hive Communication Message --> 1. Control Message  &  4. Variable Message

        /// <param name="sendSyncMsg">Not meaningful for Wired E3 component</param>
        public override commResult StartDrive(int address, bool? sendSyncMsg, out int errorCode)
        {
            errorCode = 0;
            // CommandMessage assigns errorCode as an out argument, replacing the 0 set just above.
            // Start uses command 1, stop 2 and reset 3.
            return CommandMessage(address, 1, sendSyncMsg, out errorCode);
        }

        public override commResult StopDrive(int address, bool? sendSyncMsg, out int errorCode)
        {
            errorCode = 0;
            return CommandMessage(address, 2, sendSyncMsg, out errorCode);
        }

        //Reset command message is different in E2 and E3, E3 need call it in another extension function.
        //Applied for E3 both Wired and Socket Drive, and Wired and Socket Component.        
        public override commResult ResetDrive(int address, bool? sendSyncMsg, out int errorCode)
        {
            errorCode = 0;
            return CommandMessage(address, 3, sendSyncMsg, out errorCode);
        }

        //Only for Fax to use, it only supports Factory Default but not User Default.
        public override commResult FactoryDefaultDrive(int address)
        {
            int errorCode = 0;
            return CommandMessage(address, 4, null, out errorCode);
        }

        public override commResult UserDefaultDrive(int address)
        {
            int errorCode = 0;
            // Sends the same command number 4 as FactoryDefaultDrive.
            return CommandMessage(address, 4, null, out errorCode);
        }
        #endregion

        #region Part.4 Hive Communication Message --> 3. Drive Control Function
        /// <summary>
        /// E3 overide this method to deal when multi speed reference is not "PR"
        /// </summary>
        /// <param name="scaledRpmSpeed"></param>
        /// <param name="sendSyncMsg"></param>
        /// <returns></returns>
        public override commResult SetDriveSpeed(int address, int scaledRpmSpeed, bool? sendSyncMsg)
        {
            // 12-byte frame: code 10, speed high at 5, low at 7, checksum at 9-10, carriage return
            // at 11.
            byte[] cmdBuffer = new byte[E2_SYNMESS_LENGTH - 6];
            byte[] reply = new byte[50];

            cmdBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmdBuffer, 1, address);
            WriteValueToMessage(cmdBuffer, 3, 10);

            // The cast to ushort comes before the division, so a negative speed goes out in two's
            // complement. For example, -100 becomes 65436, sent as 255 and 156.
            WriteValueToMessage(cmdBuffer, 5, (ushort)scaledRpmSpeed / 256);
            WriteValueToMessage(cmdBuffer, 7, (ushort)scaledRpmSpeed % 256);

            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[9] = sum[0];
            cmdBuffer[10] = sum[1];
            cmdBuffer[11] = (byte)CMD_ENDFLAG;

            commResult commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 4);

            return commStatus;
        }

        #endregion

        #region Part.4 Hive Communication Message --> 2. Scope Function
        /// <summary>
        /// Send scope sub command(upload or download setting or check triggered) to drive and receive response from drive.
        /// Applied for Component 1.1 wired and 2.0 socket. 
        /// </summary>
        /// <returns></returns>
        public override commResult ScopeDataTransfer(int address, int scopeSubCommand, int scopeCommand, int triggerMode, int triggerSlope,
            short triggerLevel, int tripCode, int digitalInput, int sampleTime, int preTrigger, int[] channelIndex, out int[] channelData,
            bool? sendSyncMsg) 
        {
            commResult commStatus = commResult.NO_REPLY;
            channelData = new int[10];

            // 8-byte request with command code 18. None of the scope arguments are placed in it.
            byte[] cmdBuffer = new byte[E2_SYNMESS_LENGTH - 10];
            byte[] reply = new byte[50];

            // With no value given, a sync message heard within 120 ms selects the listen-then-send
            // path; otherwise this request sends its own.
            if (!sendSyncMsg.HasValue)
            {
                sendSyncMsg = !(ListenForSyncMessage());//Send SyncMsg continuously or just possible message.
            }

            cmdBuffer[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(cmdBuffer, 1, address);
            WriteValueToMessage(cmdBuffer, 3, E2_SYNMESS_LENGTH);
            byte[] sum = Get_Checksum(cmdBuffer, 1, cmdBuffer.GetUpperBound(0));
            cmdBuffer[5] = sum[0];
            cmdBuffer[6] = sum[1];
            cmdBuffer[7] = (byte)CMD_ENDFLAG;

            commStatus = WriteToDriveAndGetReply(cmdBuffer, out reply, sendSyncMsg, 4);

            if (commStatus == commResult.SUCCESS)
            {
                //"<#2FF000000000000477^CR>" not scope data
                //"<#2066C0706D0279006089003600230037E2D4^CR>" scope data
                for (int i = 1; i < reply.Length - 3; i++)
                {
                    if (reply[i] < '0' || reply[i] > 'F' || (reply[i] > '9' && reply[i] < 'A'))
                    {
                        return commResult.ERROR_REPLY;
                    }
                }

                int digitalValue = ReadValueFromMessage(reply, 13);
                // Cast to short so a field pair above 0x7FFF reads as negative. For example,
                // 0xFF9C gives -100. Channels 4 and 5 both receive it.
                short analog = (short)((ReadValueFromMessage(reply, 9) << 8) + ReadValueFromMessage(reply, 11));

                channelData[0] = 0;//Channel x
                channelData[1] = digitalValue;
                channelData[2] = 0;

                channelData[3] = ((short)(ReadValueFromMessage(reply, 5)<<8) + ReadValueFromMessage(reply, 7));//Fx
                channelData[4] = analog;
                channelData[5] = analog;

                // A single field cast to short stays in 0 to 255, so it is never negative.
                channelData[6] = (short)ReadValueFromMessage(reply, 19);//TrqRef

                int vel1 = (ReadValueFromMessage(reply, 21) << 8) + ReadValueFromMessage(reply, 23);
                int fineScale = (ReadValueFromMessage(reply, 25) << 8) + ReadValueFromMessage(reply, 27);
                // A fine scale of 0 passes the speed through unchanged. Otherwise it is a 16-bit
                // fraction: 1000 with 0x8000 gives 500.
                if (fineScale == 0)
                {
                    channelData[7] = (short)vel1;
                }
                else
                {
                    channelData[7] = (short)((vel1 * fineScale) >> 16);//Motor user speed                
                }

                channelData[8] = (short)((ReadValueFromMessage(reply, 29) << 8) + ReadValueFromMessage(reply, 31));//Torque1
                // Only the low 16 bits of the millisecond tick count, so this value wraps every
                // 65536 ms.
                channelData[9] = Environment.TickCount&0xffff;//TrigTime

            }
                        
            return commStatus;
        }
        #endregion
        
        public override commResult WriteToDriveAndGetReply(byte[] CurCmd, out byte[] reply, bool? sendSyncMsg, int maxNumAttempts, int compareRange)
        {
            //Check communication status whether serial port is opened or not!!
            try
            {
                // Opens a closed port on demand. A failed or still-closed port returns COMMS_LOSS
                // with a null reply and sends nothing.
                if (!serialPort.IsOpen)
                    serialPort.Open();                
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

            // A command frame that starts with CMD_STARTFLAG_OPTISTICK waits for
            // REPLY_STARTFLAG_OPTISTICK. Every other frame waits for REPLY_STARTFLAG.
            char replyStartFlag = REPLY_STARTFLAG;
            if (CurCmd[0] == CMD_STARTFLAG)
            {
                replyStartFlag = REPLY_STARTFLAG;
            }
            else if (CurCmd[0] == CMD_STARTFLAG_OPTISTICK)
            {
                replyStartFlag = REPLY_STARTFLAG_OPTISTICK;
            }

            //Start communcation dialogue with drive.
            try
            {
                // Holding the lock across every attempt keeps other threads' frames and sync
                // messages off the line until this exchange ends.
                lock (serialPort)
                {
                    try
                    {
                        // Runs at the highest priority because the sleeps and read windows below
                        // are only a few milliseconds long. The finally block sets it back to
                        // Normal.
                        Thread.CurrentThread.Priority = ThreadPriority.Highest;
                        if (sendSyncMsg == null)
                        {
                            // Decided once before the loop: if no sync message is heard, every
                            // attempt sends its own.
                            sendSyncMsg = !(ListenForSyncMessage());//Send SyncMsg continuously or just possible message.
                        }
                        bool isCorrectMessage = true;
                        int i = 0;
                        // Each attempt either returns SUCCESS or ERROR_REPLY, or falls through to
                        // retry. After maxNumAttempts the method returns NO_REPLY.
                        for (int j = 0; j < maxNumAttempts; j++)
                        {
                            isCorrectMessage = true;
                            if (sendSyncMsg == true)//Sole mode.
                            {
                                // Order matters: sync, 8 ms pause, clear input, command, 20 ms
                                // pause, clear input again, sync, then read. This drops echoed or
                                // stale bytes, so ReadMessage only sees what follows the second
                                // sync.
                                SendSyncMsg();
                                Thread.Sleep(8);
                                serialPort.DiscardInBuffer();
                                serialPort.Write(CurCmd, 0, CurCmd.Length);
                                Thread.Sleep(20);
                                string serialBufferString = null;
                                serialPort.DiscardInBuffer();
                                SendSyncMsg();
                                serialBufferString = ReadMessage(replyStartFlag);                                
                                if (serialBufferString == null)
                                {
                                    reply = null;
                                }
                                else
                                {
                                    reply = new byte[serialBufferString.Length];
                                    for (int res = 0; res < serialBufferString.Length; res++)
                                    {
                                        reply[res] = (byte)serialBufferString[res];
                                    }

                                    //Compare the reply and command
                                    i = 0;
                                    // Compares reply characters 1 to compareRange with the same
                                    // positions in the command. For example, a compareRange of 4
                                    // checks the address and command code.
                                    for (; i < compareRange; i++)
                                    {
                                        if (serialBufferString[i + 1] != CurCmd[i + 1])
                                        {
                                            isCorrectMessage = false;
                                        }
                                    }
                                    //COMMAND MATCHED REPLY
                                    if (isCorrectMessage)
                                    {
                                        //Return success status
                                        return commResult.SUCCESS;
                                    }
                                    //ERROR REPLY
                                    else if (serialBufferString[1] == CurCmd[1] && serialBufferString[2] == CurCmd[2] && serialBufferString[3] == 'F' && serialBufferString[4] == 'F')
                                    {
                                        return commResult.ERROR_REPLY;
                                    }
                                }
                            }
                            else  //Hybrid mode.
                            {
                                // Waits for a sync message, sends the command, then waits for a
                                // second sync before reading. An attempt that hears no sync is
                                // used up without sending anything.
                                if (ListenForSyncMessage() == true)
                                {
                                    //Clear serial buffer before and after push command to ensure it's free and clean.
                                    serialPort.DiscardInBuffer();
                                    serialPort.Write(CurCmd, 0, CurCmd.Length);
                                    bool readySyncMessageFlag = ListenForSyncMessage();//Bw:before,End:after
                                    if (readySyncMessageFlag == true)
                                    {
                                        string serialBufferString = null;
                                        serialBufferString = ReadMessage(replyStartFlag);
                                        if (serialBufferString == null)
                                        {
                                            reply = null;
                                        }
                                        else
                                        {
                                            reply = new byte[serialBufferString.Length];
                                            for (int res = 0; res < serialBufferString.Length; res++)
                                            {
                                                reply[res] = (byte)serialBufferString[res];
                                            }

                                            //Compare the reply and command
                                            i = 0;
                                            for (; i < compareRange; i++)
                                            {
                                                if (serialBufferString[i + 1] != CurCmd[i + 1])
                                                {
                                                    isCorrectMessage = false;
                                                }
                                            }

                                            //COMMAND MATCHED REPLY
                                            if (isCorrectMessage)
                                            {
                                                //Return success status
                                                return commResult.SUCCESS;
                                            }
                                            //ERROR REPLY
                                            else if (serialBufferString[1] == CurCmd[1] && serialBufferString[2] == CurCmd[2] && serialBufferString[3] == 'F' && serialBufferString[4] == 'F')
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
                        reply = null;
                        return commResult.NO_REPLY;
                    }
                    finally
                    {
                        Thread.CurrentThread.Priority = ThreadPriority.Normal;
                    }
                }
            }
            catch {}


            //No valid reply
            reply = null;
            return commResult.NO_REPLY;
        }

        // This generation keeps no user default set.
        public override commResult SaveUserDefaultInDrive(int address, bool? sendSyncMsg)
        {
            return commResult.ERROR_REPLY;
        }

        public override commResult ClearUserDefaultInDrive(int address, bool? sendSyncMsg)
        {
            return commResult.ERROR_REPLY;
        }

        // This generation has no PLC.
        public override commResult HasPlc(targetDevice target, int address, out bool plc, out bool plcLocked)
        {
            plc = false;
            plcLocked = false;
            return commResult.NO_REPLY;
        }

        /// <summary>
        /// PLC reads return NO_REPLY with a null buffer, while writes and erases below return
        /// ERROR_REPLY.
        /// </summary>
        public override commResult ReadPlcFromDrive(targetDevice target, int address, out byte[] plcCode, bool? sendSyncMsg, IProgressFeedback progress)
        {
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

        /// <summary>
        /// The remaining reads all return NO_REPLY with null or zero outputs and send nothing.
        /// </summary>
        public override commResult ReadBulkParamsByGroupIndex(targetDevice target, int address, int totalNumberToRead, int group, out ReadParameterValue[] readParameterValue, bool? sendSyncMsg)
        {
            readParameterValue = null;
            return commResult.NO_REPLY;
        }

        public override commResult ReadParamsInfo(targetDevice target, int address, out string paramName, out InfoMessage infoMessage, bool? sendSyncMsg)
        {
            paramName = null;
            infoMessage = null;
            return commResult.NO_REPLY;
        }

        public override commResult ReadTriggeredChannelData(int address, int channel, int index, out int[] reply, bool? sendSyncMsg)
        {
            reply = null;
            return commResult.NO_REPLY;
        }

        public override commResult ReadTriggeredSetting(int address, out int[] reply, bool? sendSyncMsg)
        {
            reply = null;
            return commResult.NO_REPLY;
        }

        public override commResult ReadDrivePresetSpeed(targetDevice target, int address, out int driveSpeed, bool? sendSyncMsg)
        {
            driveSpeed = 0;
            return commResult.NO_REPLY;
        }

        public override commResult ReadInterParams(int address, int index, out int paramValue, bool? sendSyncMsg)
        {
            paramValue = 0;
            return commResult.NO_REPLY;
        }

        /// <summary>
        /// Not supported here: always ERROR_REPLY.
        /// </summary>
        public override commResult ResetVarialbesInDrive(int address, int cmd, bool? sendSyncMsg)
        {
            return commResult.ERROR_REPLY;
        }
    }
}
