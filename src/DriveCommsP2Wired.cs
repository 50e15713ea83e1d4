/*
 * Talks to drives and to a second target type over a serial link: method calls become fixed-length
 * command frames, and the replies become statuses, parameter values, PLC code and scope samples.
 * Most command methods fill a byte array in the same order: the start flag at 0, the address (or
 * 0xFF) at 1, a command code at 3, payload fields two positions apart from 5, two checksum bytes
 * from Get_Checksum, and the 0x0D end flag. They then pass the array to a WriteToDriveAndGetReply
 * overload and read reply fields at fixed positions. The overload shown here locks serialPort and
 * either sends this class's own '#' sync frame around the command or waits for sync frames heard
 * on the link; it reads one checksummed reply through ReadMessage and sorts the outcome into
 * SUCCESS, ERROR_REPLY, NO_REPLY or COMMS_LOSS. Multi-frame transfers repeat that exchange per
 * frame and step back to resend a frame on certain error codes or index mismatches, and the serial
 * port is the only state they share.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
namespace DriveSupport
{
    /// <summary>
    /// Overrides the framing flags and the protocol operations of DriveComms for this link;
    /// serialPort, the checksum helpers and the field read and write helpers it calls are
    /// inherited, since none is declared here.
    /// </summary>
    class DriveCommsP2Wired:DriveComms 
    {
        /// <summary>
        /// Length of a sync frame, from '#' through the end byte. ListenForSyncMessage accepts a
        /// frame only when its collected text has exactly this many characters. The 18-byte
        /// command-8 and command-9 write frames also borrow it as their array size.
        /// </summary>
        protected const int P2_SYNMESS_LENGTH = 18;
        /// <summary>
        /// First character of a sync frame; each time ListenForSyncMessage sees it, the partial
        /// frame is dropped and collection restarts from this byte.
        /// </summary>
        protected const char P2_SYNMESS_HEAD = '#';
        /// <summary>
        /// Expected at index 1 of a received sync frame; an 18-character frame with any other
        /// character there is discarded.
        /// </summary>
        protected const char P2_SYNMESS_DEVICEMARK = '2';
        /// <summary>
        /// Last byte of a sync frame; when it arrives, ListenForSyncMessage checks the length and
        /// the device mark of what it has collected.
        /// </summary>
        protected const char P2_SYNMESS_END = (char)0x0D;
        /// <summary>
        /// Sync frame that SendSyncMsg writes. It has 18 entries, matching P2_SYNMESS_LENGTH. It
        /// opens with the head and device mark and ends with the end byte, so it passes the same
        /// checks ListenForSyncMessage applies to frames it receives.
        /// </summary>
        protected static byte[] P2_SYNMESS_CONTENT = { (byte)P2_SYNMESS_HEAD, (byte)P2_SYNMESS_DEVICEMARK, (byte)'F', (byte)'0', (byte)'0', (byte)'0', (byte)'0', 
                                        (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'4', (byte)'7', (byte)P2_SYNMESS_END};

        /// <summary>
        /// Carries the same 0x0D value that CMD_ENDFLAG returns.
        /// </summary>
        protected const char P2_CMD_ENDFLAG = (char)0x0D;
        /// <summary>
        /// Eight 16-bit values fit in one bulk frame, each taking two fields (four positions); that
        /// is the count the bulk read and write loops below work with.
        /// </summary>
        private const int NUM_VALUES_PER_BULK_MSG = 8;

        /// <summary>
        /// Ends every command frame built here, and ends a reply in ReadMessage. There the byte is
        /// kept in the returned string but left out of the checksum data.
        /// </summary>
        protected override char CMD_ENDFLAG
        {
            get
            {
                return (char)0x0D;
            }
        }

        /// <summary>
        /// Opens drive command frames ('('). WriteToDriveAndGetReply compares a frame's first byte
        /// with it to choose the reply flag that ReadMessage waits for.
        /// </summary>
        protected override char CMD_STARTFLAG
        {
            get
            {
                return (char)0x28;
            }
        }

        /// <summary>
        /// Opens drive replies (')'). ReadMessage restarts its buffer each time this byte arrives,
        /// so only the last start flag before the end byte counts.
        /// </summary>
        protected override char REPLY_STARTFLAG
        {
            get
            {
                return (char)0x29;
            }
        }
        
        /// <summary>
        /// All I/O goes through the port handed to the base class; this class adds no instance
        /// fields of its own.
        /// </summary>
        public DriveCommsP2Wired(SerialPortWrapper port):base(port)
        {
        }

        /// <summary>
        /// Collects one reply frame byte by byte for about 60 ms. It returns the frame from start
        /// flag to end flag as a string, or null when no frame with a good checksum arrives in time
        /// or the port throws. Bytes before the first start flag are ignored. A frame whose
        /// checksum fails is thrown away while listening goes on, so a later good frame in the same
        /// window can still be returned. WriteToDriveAndGetReply calls this while holding the lock
        /// on serialPort; the nested lock succeeds because a thread may re-enter a lock it already
        /// holds.
        /// </summary>
        public override string ReadMessage(char replyStartFlag)
        {
            string readString = "";
            bool readStart = false;
            bool readEnd = false;
            List<byte> checkData = new List<byte>();
            // Environment.TickCount counts milliseconds, so the window closes 60 ms after entry.
            int starttimeM = System.Environment.TickCount;
            int endtimeM = starttimeM + 60;//60ms
            try
            {
                lock (serialPort)
                {
                    // The second test ends the loop if TickCount wraps to a smaller value during
                    // the wait. Without it, the wrapped count would stay below the deadline and
                    // the loop would keep spinning.
                    while (Environment.TickCount < endtimeM
                          && Environment.TickCount >= starttimeM)
                    {
                        byte[] readByte = new byte[1];
                        // A byte is read only when one is already buffered, so the loop polls
                        // instead of blocking in Read. Reading one byte at a time lets each byte
                        // be tested against the flags as it arrives.
                        if (serialPort.BytesToRead > 0 && serialPort.Read(readByte, 0, 1) >= 1)
                        {
                            // A start flag clears whatever was collected, even in mid-frame, so a
                            // frame cut short is replaced by the next one.
                            if (replyStartFlag == readByte[0])
                            {
                                readStart = true;
                                readString = "";
                                checkData.Clear();
                            }
                            if (readStart)
                            {
                                readString += (char)readByte[0];
                                // The end flag completes the frame and is appended to the returned
                                // string but not to checkData. The start flag and every byte up to
                                // the checksum characters do go into checkData, so that list is
                                // exactly what Compare_Checksum sees.
                                if (CMD_ENDFLAG == readByte[0])
                                {
                                    readEnd = true;
                                }
                                else
                                {
                                    checkData.Add(readByte[0]);
                                }
                                if (readEnd)
                                {
                                    // On a match the whole frame, flags included, is returned, so
                                    // the reply positions callers use count from the start flag at
                                    // 0.
                                    if (Compare_Checksum(checkData))
                                    {
                                        return readString;
                                    }
                                    else
                                    {
                                        // A failed checksum drops the frame, and the loop waits
                                        // for the next start flag within the same 60 ms window.
                                        readString = "";
                                        readStart = false;
                                        readEnd = false;
                                        checkData.Clear();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            // Reached on timeout or when the port throws; the empty catch above turns any port
            // exception into this null.
            return null;
        }

        /// <summary>
        /// Sends the 8-byte status request (command 5), then decodes the reply's field at 5 into a
        /// driveStatus and the field at 7 into an error code. Decoding runs whenever the reply
        /// array is not null, whatever the result code. With a null reply, status stays UNDEFINED,
        /// errorCode stays 0 and the communication result is returned as it came.
        /// </summary>
        public override DriveComms.commResult GetDriveStatus(DriveComms.targetDevice target, int address, out DriveComms.driveStatus status, out int errorCode, bool? sendSyncMsg)
        {
            byte[] P2CmdGetTripPlusStatus = new byte[8];
            // This allocation is replaced by the out argument of the send call below; only the
            // array that call hands back is read.
            byte[] P2CmdReply = new byte[50];

            // Frame layout: start flag at 0, address at 1, command code at 3, checksum bytes at 5
            // and 6, end flag at 7; there is no payload.
            P2CmdGetTripPlusStatus[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(P2CmdGetTripPlusStatus, 1, address);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 3, 5);
            // The checksum is computed once address and command are in place and before its own
            // two bytes are written, so those positions are still zero when it runs.
            byte[] checkValue = Get_Checksum(P2CmdGetTripPlusStatus, 1, P2CmdGetTripPlusStatus.GetUpperBound(0));
            P2CmdGetTripPlusStatus[5] = checkValue[0];
            P2CmdGetTripPlusStatus[6] = checkValue[1];
            P2CmdGetTripPlusStatus[7] = (byte)CMD_ENDFLAG;

            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;
            status = DriveComms.driveStatus.UNDEFINED;
            errorCode = 0;
            commState = WriteToDriveAndGetReply(P2CmdGetTripPlusStatus, out P2CmdReply, sendSyncMsg, 4);
            if (P2CmdReply != null)
            {
                int DriveStatusValue;
                DriveStatusValue = ReadValueFromMessage(P2CmdReply, 5);
                errorCode = ReadValueFromMessage(P2CmdReply, 7);
                // Bits are tested in a fixed order and the first set bit wins. 0 gives STOPPED,
                // then bit 0 RUNNING, bit 1 TRIPPED, bit 3 FOLDBACK, bit 4 STANDBY, bit 5
                // AUTOTUNE, bit 6 OVERLOAD and bit 7 DRIVE_INHIBIT. For example 0x11 (bits 0 and
                // 4) gives RUNNING, and 0x18 gives FOLDBACK.
                if (DriveStatusValue == 0)
                {
                    status = DriveComms.driveStatus.STOPPED;
                }
                else if ((DriveStatusValue & 1) != 0)
                {
                    status = DriveComms.driveStatus.RUNNING;
                }
                else if ((DriveStatusValue & 2) != 0)
                {
                    status = DriveComms.driveStatus.TRIPPED;
                }
                else if ((DriveStatusValue & 8) != 0)
                {
                    status = DriveComms.driveStatus.FOLDBACK;
                }
                else if ((DriveStatusValue & 16) != 0)
                {
                    status = DriveComms.driveStatus.STANDBY;
                }
                else if ((DriveStatusValue & 32) != 0)
                {
                    status = DriveComms.driveStatus.AUTOTUNE;
                }
                else if ((DriveStatusValue & 64) != 0)
                {
                    status = DriveComms.driveStatus.OVERLOAD;
                }
                else if ((DriveStatusValue & 128) != 0)
                {
                    status = DriveComms.driveStatus.DRIVE_INHIBIT;
                }
                else
                {
                    // Reached when the value is non-zero but none of the tested bits is set, as
                    // with 0x04 where only bit 2 is set. The user is shown a message and the drive
                    // is reported as TRIPPED.
                    Notification.ShowMessage("UnknownDriveState");
                    status = DriveComms.driveStatus.TRIPPED;
                }
            }

            return commState;
        }
        /// <summary>
        /// Decodes status the same way as GetDriveStatus, but sends command 33, whose reply also
        /// carries a terminal field and an external-24V flag. ReadDriveStatusAndControlRegisters
        /// and ReadTerminalStatus send this same command and read the same reply positions in their
        /// own ways.
        /// </summary>
        public override DriveComms.commResult GetDriveStatusWithTerminalStatus(DriveComms.targetDevice target, int address, out DriveComms.driveStatus status, out int errorCode, out int terminalStatus, out bool isExt24V, bool? sendSyncMsg)
        {
            byte[] P2CmdGetTripPlusStatus = new byte[8];
            byte[] P2CmdReply = new byte[50];

            P2CmdGetTripPlusStatus[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(P2CmdGetTripPlusStatus, 1, address);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 3, 33);
            byte[] checkValue = Get_Checksum(P2CmdGetTripPlusStatus, 1, P2CmdGetTripPlusStatus.GetUpperBound(0));
            P2CmdGetTripPlusStatus[5] = checkValue[0];
            P2CmdGetTripPlusStatus[6] = checkValue[1];
            P2CmdGetTripPlusStatus[7] = (byte)CMD_ENDFLAG;

            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;
            status = DriveComms.driveStatus.UNDEFINED;
            errorCode = 0;
            terminalStatus = 0;
            isExt24V = false;
            commState = WriteToDriveAndGetReply(P2CmdGetTripPlusStatus, out P2CmdReply, sendSyncMsg, 4);
            if (P2CmdReply != null)
            {
                int DriveStatusValue;
                DriveStatusValue = ReadValueFromMessage(P2CmdReply, 5);
                errorCode = ReadValueFromMessage(P2CmdReply, 7);
                // Returned whole; ReadTerminalStatus keeps only the low five bits of this same
                // field.
                terminalStatus = ReadValueFromMessage(P2CmdReply, 9);
                // Bit 7 of the field at 13 is the low half of the word that
                // ReadDriveStatusAndControlRegisters reads from 11 and 13; there the same bit
                // forces state 8.
                isExt24V = (ReadValueFromMessage(P2CmdReply,13) & 0x80) == 0x80;//for external 24V status display at Trip page
                if (DriveStatusValue == 0)
                {
                    status = DriveComms.driveStatus.STOPPED;
                }
                else if ((DriveStatusValue & 1) != 0)
                {
                    status = DriveComms.driveStatus.RUNNING;
                }
                else if ((DriveStatusValue & 2) != 0)
                {
                    status = DriveComms.driveStatus.TRIPPED;
                }
                else if ((DriveStatusValue & 8) != 0)
                {
                    status = DriveComms.driveStatus.FOLDBACK;
                }
                else if ((DriveStatusValue & 16) != 0)
                {
                    status = DriveComms.driveStatus.STANDBY;
                }
                else if ((DriveStatusValue & 32) != 0)
                {
                    status = DriveComms.driveStatus.AUTOTUNE;
                }
                else if ((DriveStatusValue & 64) != 0)
                {
                    status = DriveComms.driveStatus.OVERLOAD;
                }
                else if ((DriveStatusValue & 128) != 0)
                {
                    status = DriveComms.driveStatus.DRIVE_INHIBIT;
                }
                else
                {
                    Notification.ShowMessage("UnknownDriveState");
                    status = DriveComms.driveStatus.TRIPPED;
                }
            }

            return commState;
        }

        /// <summary>
        /// Reads one fixed parameter (group 1, parameter 2, sub-parameter 0) with command 7 and
        /// unpacks value, limits, boundary and display symbol from the reply. When quickRead is
        /// set, the frame goes through WriteToDriveAndGetReplyForOnce instead of
        /// WriteToDriveAndGetReply.
        /// </summary>
        public override DriveComms.commResult ReadMinSpeedParam(DriveComms.targetDevice target, int address, out ReadParameterValue readParameterValue, bool? sendSyncMsg, bool quickRead)
        {
            // Send read parameter message
            byte[] readCmd = new byte[14];
            byte[] tmpResult = new byte[50];
            readParameterValue = new ReadParameterValue();

            // 14-byte frame: start flag at 0, address at 1, command 7 at 3, group at 5, parameter
            // at 7, sub-parameter at 9, checksum at 11 and 12, end flag at 13.
            readCmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(readCmd, 1, address);
            WriteValueToMessage(readCmd, 3, 7);
            WriteValueToMessage(readCmd, 5, 1);  //Parameter group 0x01
            WriteValueToMessage(readCmd, 7, 2);  //Parameter No. 0x02
            WriteValueToMessage(readCmd, 9, 0);  //Sub-Parameter No. 0x00
            byte[] value = Get_Checksum(readCmd, 1, readCmd.GetUpperBound(0));
            readCmd[11] = value[0];
            readCmd[12] = value[1];
            readCmd[13] = (byte)CMD_ENDFLAG;

            DriveComms.commResult commState;
            // Both send paths get the same frame, sync choice and final argument; only the method
            // called differs.
            if (quickRead)
            {
                commState 
                = WriteToDriveAndGetReplyForOnce(readCmd, out tmpResult, sendSyncMsg, 10);
            }
            else
            {
                commState 
                = WriteToDriveAndGetReply(readCmd, out tmpResult, sendSyncMsg, 10);
            }
            if (tmpResult != null)
            {
                // A reply of 26 characters or fewer is treated as too short for the fields read
                // below, up to the one at 25. It is reported as NO_REPLY and readParameterValue
                // keeps its defaults.
                if (tmpResult.Length > 26)
                {
                    // Value, Max and Min are 16-bit words whose field at the lower position is the
                    // high byte: fields 0x01 and 0xF4 at 11 and 13 give 500.
                    readParameterValue.Value = (ReadValueFromMessage(tmpResult, 11) << 8) +
                                            ReadValueFromMessage(tmpResult, 13);
                    readParameterValue.Max = (ReadValueFromMessage(tmpResult, 15) << 8) +
                                            ReadValueFromMessage(tmpResult, 17);
                    readParameterValue.Min = (ReadValueFromMessage(tmpResult, 19) << 8) +
                                            ReadValueFromMessage(tmpResult, 21);
                    readParameterValue.Boundary = ReadValueFromMessage(tmpResult,23);
                    readParameterValue.DisplaySymbol = ReadValueFromMessage(tmpResult, 25);
                }
                else
                {
                    commState = DriveComms.commResult.NO_REPLY;
                }
            }

            return commState;
        }
        /// <summary>
        /// Generic form of ReadMinSpeedParam for any group, parameter and sub-parameter. It uses
        /// the same 14-byte frame, reply positions and length rule, and always sends through
        /// WriteToDriveAndGetReply.
        /// </summary>
        public override DriveComms.commResult ReadSingleParam(DriveComms.targetDevice target,int address, int group, int param, int subParam, out ReadParameterValue readParameterValue, bool? sendSyncMsg)
        {
            // Send read parameter message
            byte[] readCmd = new byte[14];
            byte[] tmpResult = new byte[50];
            readParameterValue = new ReadParameterValue();

            readCmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(readCmd, 1, address);
            WriteValueToMessage(readCmd, 3, 7);
            WriteValueToMessage(readCmd, 5, group);
            WriteValueToMessage(readCmd, 7, param);
            WriteValueToMessage(readCmd, 9, subParam);
            byte[] value = Get_Checksum(readCmd, 1, readCmd.GetUpperBound(0));
            readCmd[11] = value[0];
            readCmd[12] = value[1];
            readCmd[13] = (byte)CMD_ENDFLAG;

            DriveComms.commResult commState = WriteToDriveAndGetReply(readCmd, out tmpResult, sendSyncMsg,8);
            if (tmpResult != null)
            {
                if (tmpResult.Length > 26)
                {
                    readParameterValue.Value = (ReadValueFromMessage(tmpResult, 11) << 8) +
                                            ReadValueFromMessage(tmpResult, 13);
                    readParameterValue.Max = (ReadValueFromMessage(tmpResult, 15) << 8) +
                                            ReadValueFromMessage(tmpResult, 17);
                    readParameterValue.Min = (ReadValueFromMessage(tmpResult, 19) << 8) +
                                            ReadValueFromMessage(tmpResult, 21);
                    readParameterValue.Boundary = ReadValueFromMessage(tmpResult,23);
                    readParameterValue.DisplaySymbol = ReadValueFromMessage(tmpResult, 25);
                }
                else
                {
                    commState = DriveComms.commResult.NO_REPLY;
                }
            }

            return commState;
        }
        
        /// <summary>
        /// Writes a 16-bit value to one parameter with command 8 in an 18-byte frame. Layout: group
        /// at 5, parameter at 7, sub-parameter at 9, value high and low parts at 11 and 13,
        /// checksum at 15 and 16, end flag at 17. Only the communication result is returned; the
        /// reply content is not examined.
        /// </summary>
        public override DriveComms.commResult WriteSingleParam(DriveComms.targetDevice target, int address, int group, int param, int subParam, int caliParam, ushort value, bool? sendSyncMsg)
        {
            byte[] readCmd = new byte[P2_SYNMESS_LENGTH];
            byte[] tmpResult = new byte[50];

            readCmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(readCmd, 1, address);
            WriteValueToMessage(readCmd, 3, 8);
            WriteValueToMessage(readCmd, 5, group);
            WriteValueToMessage(readCmd, 7, param);
            WriteValueToMessage(readCmd, 9, subParam);
            // Example: 1500 (0x05DC) goes out as 5 at 11 and 220 at 13.
            WriteValueToMessage(readCmd, 11, value / 256);
            WriteValueToMessage(readCmd, 13, value % 256);
            byte[] checkValue = Get_Checksum(readCmd, 1, readCmd.GetUpperBound(0));
            readCmd[15] = checkValue[0];
            readCmd[16] = checkValue[1];
            readCmd[17] = (byte)CMD_ENDFLAG;

            DriveComms.commResult commState = WriteToDriveAndGetReply(readCmd, out tmpResult, sendSyncMsg,10);

            return commState;
        }
        /// <summary>
        /// Uses the command-8 write layout of WriteSingleParam aimed at group 6, index 1,
        /// sub-parameter 0, with mode split into high and low parts the same way.
        /// </summary>
        public override DriveComms.commResult DriveInUpgradeMode(int address, bool? sendSyncMsg, ushort mode)
        {
            
            byte[] readCmd = new byte[P2_SYNMESS_LENGTH];
            byte[] tmpResult = new byte[50];

            readCmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(readCmd, 1, address);
            WriteValueToMessage(readCmd, 3, 8);
            WriteValueToMessage(readCmd, 5, 6);
            WriteValueToMessage(readCmd, 7, 1);    //Index: 1
            WriteValueToMessage(readCmd, 9, 0);    //Sub-Parameter: 0
            WriteValueToMessage(readCmd, 11, mode/ 256);
            WriteValueToMessage(readCmd, 13, mode % 256);
            byte[] checkValue = Get_Checksum(readCmd, 1, readCmd.GetUpperBound(0));
            readCmd[15] = checkValue[0];
            readCmd[16] = checkValue[1];
            readCmd[17] = (byte)CMD_ENDFLAG;

            DriveComms.commResult commState = WriteToDriveAndGetReply(readCmd, out tmpResult, sendSyncMsg, 10);

            return commState;
        }
        /// <summary>
        /// Command-8 write to group 0, index 0, sub-parameter 20. Unlike the other writes, the high
        /// part is fixed at 0 and unit goes whole into the low field at 13.
        /// </summary>
        public override DriveComms.commResult UpdateDriveUnit(int address, bool? sendSyncMsg, ushort unit)
        {
            
            byte[] readCmd = new byte[P2_SYNMESS_LENGTH];
            byte[] tmpResult = new byte[50];

            readCmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(readCmd, 1, address);
            WriteValueToMessage(readCmd, 3, 8);
            WriteValueToMessage(readCmd, 5, 0);    //0: Group 0 
            WriteValueToMessage(readCmd, 7, 0);    //0 index
            WriteValueToMessage(readCmd, 9, 20);    //Sub-Parameter: 20
            WriteValueToMessage(readCmd, 11, 0);
            WriteValueToMessage(readCmd, 13, unit);
            byte[] checkValue = Get_Checksum(readCmd, 1, readCmd.GetUpperBound(0));
            readCmd[15] = checkValue[0];
            readCmd[16] = checkValue[1];
            readCmd[17] = (byte)CMD_ENDFLAG;

            DriveComms.commResult commState = WriteToDriveAndGetReply(readCmd, out tmpResult, sendSyncMsg, 10);

            return commState;
        }

        /// <summary>
        /// Sends a list of 16-bit parameter values to the drive or the other target, eight values
        /// per frame, reporting through progress, which must not be null. For a DRIVE target, a
        /// header frame carrying 255, drive size and drive ID goes first, and an ERROR_REPLY or
        /// NO_REPLY to it ends the call. Data frames then go out with their index at 5; error code
        /// 8 makes the same frame go again. SUCCESS is returned when the loop runs to its end.
        /// </summary>
        public override DriveComms.commResult WriteBulkParams(DriveComms.targetDevice target, int address, ushort[] data, InfoMessage driveInfo, bool? sendSyncMsg, IProgressFeedback progress)
        {
            // Send Drive Size and ID to the drive

            byte[] writeCmd = new byte[42];
            byte[] tmpResult = new byte[50];
            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;
            int dataLen = data.Length;
            progress.Minimum = 0;
            // One progress step per frame: 20 values give Maximum 2 while frames 0, 1 and 2 are
            // sent.
            progress.Maximum = dataLen / 8;
            if (target == DriveComms.targetDevice.DRIVE)
            {
                writeCmd[0] = (byte)CMD_STARTFLAG;
                WriteValueToMessage(writeCmd, 1, address);
                WriteValueToMessage(writeCmd, 3, 40);
                // When the caller leaves the choice open, hearing a sync frame on the link makes
                // this side rely on those frames (false); silence makes it send its own (true).
                if (sendSyncMsg == null)
                {
                    sendSyncMsg = !ListenForSyncMessage();
                }
            }
            else
            {
                // The other target gets its own start flag, address 0xFF and command 0xF4. It
                // skips the header frame and passes false as the sync choice.
                writeCmd[0] = (byte)CMD_STARTFLAG_OPTISTICK;
                WriteValueToMessage(writeCmd, 1, 0XFF);
                WriteValueToMessage(writeCmd, 3, 0XF4);
                sendSyncMsg = false;
            }
            
            if (target == DriveComms.targetDevice.DRIVE)
            {
                // Header frame: 255 at 5 sets it apart from data frames. Drive size and drive ID
                // follow as high and low pairs at 7 to 13, and the twelve fields from 15 to 37 are
                // zeroed.
                WriteValueToMessage(writeCmd, 5, 255);
                WriteValueToMessage(writeCmd, 7, driveInfo.DriveSizeAndInfo / 256);
                WriteValueToMessage(writeCmd, 9, driveInfo.DriveSizeAndInfo % 256);
                WriteValueToMessage(writeCmd, 11, driveInfo.DriveIDAndInfo / 256);
                WriteValueToMessage(writeCmd, 13, driveInfo.DriveIDAndInfo % 256);
                for (int i = 15; i < 39; i += 2)
                {
                    WriteValueToMessage(writeCmd, i, 0);
                }
                byte[] value = Get_Checksum(writeCmd, 1, writeCmd.GetUpperBound(0));
                writeCmd[39] = value[0];
                writeCmd[40] = value[1];
                writeCmd[41] = (byte)CMD_ENDFLAG;

                // Only ERROR_REPLY and NO_REPLY stop here; any other result carries on to the data
                // frames.
                commState = WriteToDriveAndGetReply(writeCmd, out tmpResult, sendSyncMsg, 6);
                if (DriveComms.commResult.ERROR_REPLY == commState)
                {
                    return commState;
                }
                else if (DriveComms.commResult.NO_REPLY == commState)
                {
                    return commState;
                }
            }
            // Counts code-8 replies in a row; a SUCCESS resets it to 0.
            int backCounter = 0;
            // Frame cmdCount carries data[cmdCount*8] to data[cmdCount*8+7]. For 20 values, frames
            // 0, 1 and 2 go out, and frame 2 carries data[16..19] followed by four zero values. An
            // empty array sends no data frame.
            for (int cmdCount = 0; cmdCount * 8 < dataLen; cmdCount++)
            {
                if (target == DriveComms.targetDevice.DRIVE)
                {
                    progress.Message = Notification.GetFormattedString("P2WriteBulkParamsProgressMessage", address);
                }
                else
                {
                    progress.Message = Notification.GetFormattedString("P2WriteBulkParamsToOTProgressMessage", Notification.GetFormattedString("optiStickName"));
                }
                
                progress.Current = cmdCount;
                
                // The same array serves every frame. The index written here and the eight value
                // pairs below overwrite every header field from 5 through 37, so no header content
                // is left in a data frame.
                WriteValueToMessage(writeCmd, 5, cmdCount);
                for (int groupParamIndex = 0; groupParamIndex < 8; groupParamIndex++)
                {
                    if (groupParamIndex + cmdCount * 8 < dataLen)
                    {
                        // Each value takes two fields: the high part at 7+4k and the low part at
                        // 9+4k. Value 0x1234 in slot 1 puts 0x12 at 11 and 0x34 at 13.
                        WriteValueToMessage(writeCmd, 7 + groupParamIndex * 4, data[groupParamIndex + cmdCount * 8] / 256);
                        WriteValueToMessage(writeCmd, 9 + groupParamIndex * 4, data[groupParamIndex + cmdCount * 8] % 256);
                    }
                    else
                    {
                        WriteValueToMessage(writeCmd, 7 + groupParamIndex * 4, 0);
                        WriteValueToMessage(writeCmd, 9 + groupParamIndex * 4, 0);
                    }
                }

                byte[] value = Get_Checksum(writeCmd, 1, writeCmd.GetUpperBound(0) - 3);
                writeCmd[39] = value[0];
                writeCmd[40] = value[1];
                writeCmd[41] = (byte)CMD_ENDFLAG;

                // Lets the UI thread process pending window messages between frames, so the window
                // stays responsive during a long transfer.
                System.Windows.Forms.Application.DoEvents();

                commState = WriteToDriveAndGetReply(writeCmd, out tmpResult, sendSyncMsg, 6);
                if (DriveComms.commResult.ERROR_REPLY == commState)
                {
                    // The error code sits in the reply at 5; any code other than 8 ends the
                    // transfer with ERROR_REPLY.
                    char returnCode = ReadValueFromMessage(tmpResult, 5);
                    // On code 8 the same frame is sent again: cmdCount is stepped back. The
                    // counter limits how many such replies are put up with before giving up.
                    if (returnCode == 8)
                    {
                        cmdCount--;
                        backCounter++;
                        // Trace: the eleventh code-8 reply in a row raises backCounter to 11 and
                        // returns ERROR_REPLY. A SUCCESS in between restarts the count at 0.
                        if (backCounter > 10)
                        {
                            return commState;
                        }
                    }
                    else
                    {
                        return commState;
                    }
                }
                else if (DriveComms.commResult.NO_REPLY == commState)
                {
                    return commState;
                }
                else if (DriveComms.commResult.SUCCESS == commState)
                {
                    backCounter = 0;
                }
                else if (DriveComms.commResult.COMMS_LOSS == commState)
                {
                    return commState;
                }
            }

            // Reached when the loop finishes; a result not handled above lets the loop move on to
            // the next frame.
            return DriveComms.commResult.SUCCESS;
        }
        /// <summary>
        /// Reads three fixed frames, 253, 254 and 255, with the bulk read command: 39 for a drive,
        /// 0xF3 for the other target. The first two carry 16 name characters each, and the third
        /// carries the drive information words. An error, missing reply or lost link returns at
        /// once; paramName keeps the characters gathered so far, and infoMessage stays empty.
        /// </summary>
        public override DriveComms.commResult ReadParamsInfo(DriveComms.targetDevice target, int address, out string paramName, out InfoMessage infoMessage, bool? sendSyncMsg)
        {
            paramName = "";
            infoMessage = new InfoMessage();
            byte[] readCmd = new byte[10];
            byte[] tmpResult = new byte[50];
            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;
            // The sync choice is made once here, so all three frames use the same mode.
            if (sendSyncMsg == null)
            {
                sendSyncMsg = !ListenForSyncMessage();
            }
            if (target == DriveComms.targetDevice.DRIVE)
            {
                // Send read parameter message
                readCmd[0] = (byte)CMD_STARTFLAG;
                WriteValueToMessage(readCmd, 1, address);
                WriteValueToMessage(readCmd, 3, 39);
            }
            else
            {
                // Send read parameter message
                readCmd[0] = (byte)CMD_STARTFLAG_OPTISTICK;
                WriteValueToMessage(readCmd, 1, 0XFF);
                WriteValueToMessage(readCmd, 3, 0XF3);
            }
            for (int i = 253; i <= 255; i++)
            {
                WriteValueToMessage(readCmd, 5, i);
                // 10-byte frame: index at 5, checksum bytes at 7 and 8, end flag at 9; only the
                // index and the trailer change between the three frames.
                byte[] value = Get_Checksum(readCmd, 1, 6);
                readCmd[7] = value[0];
                readCmd[8] = value[1];
                readCmd[9] = (byte)CMD_ENDFLAG;

                commState = WriteToDriveAndGetReply(readCmd, out tmpResult, sendSyncMsg, 6);
                if (DriveComms.commResult.ERROR_REPLY == commState)
                {
                    return commState;
                }
                else if (DriveComms.commResult.NO_REPLY == commState || DriveComms.commResult.COMMS_LOSS == commState)
                {
                    return commState;
                }
                // Frames 253 and 254 give 16 characters each, from 7, 9 and so on up to 37. Zero
                // characters are skipped, so a name padded with zeros comes out without them, and
                // the name can reach 32 characters.
                if (i != 255)
                {
                    for (int charIndex = 0; charIndex < 16; charIndex++)
                    {
                        char tmpValue = ReadValueFromMessage(tmpResult, 7 + charIndex * 2);
                        
                        if (tmpValue != 0)
                        {
                            paramName = paramName + tmpValue;
                        }
                    }
                }
                else
                {
                    // Frame 255 holds eight 16-bit words, high part first, from 7/9 up to 35/37.
                    infoMessage.DriveSizeAndInfo = (ReadValueFromMessage(tmpResult, 7) << 8) +
                        ReadValueFromMessage(tmpResult, 9);
                    infoMessage.DriveIDAndInfo = (ReadValueFromMessage(tmpResult, 11) << 8) +
                        ReadValueFromMessage(tmpResult, 13);
                    infoMessage.IOSoftVer = (ReadValueFromMessage(tmpResult, 15) << 8) +
                        ReadValueFromMessage(tmpResult, 17);
                    infoMessage.IOSoftChecksum = (ReadValueFromMessage(tmpResult, 19) << 8) +
                        ReadValueFromMessage(tmpResult, 21);
                    infoMessage.PowerSoftVer = (ReadValueFromMessage(tmpResult, 23) << 8) +
                        ReadValueFromMessage(tmpResult, 25);
                    infoMessage.PowerSoftChecksum = (ReadValueFromMessage(tmpResult, 27) << 8) +
                        ReadValueFromMessage(tmpResult, 29);
                    infoMessage.PowerUnit = (ReadValueFromMessage(tmpResult, 31) << 8) +
                        ReadValueFromMessage(tmpResult, 33);
                    infoMessage.DrivePlcId = (ReadValueFromMessage(tmpResult, 35) << 8) +
                        ReadValueFromMessage(tmpResult, 37);
                }
            }

            return DriveComms.commResult.SUCCESS;
        }

        /// <summary>
        /// Reads one group's run of bulk frames. Each frame's eight values go to their absolute
        /// slots (frame index times 8, plus position) in an array of totalNumberToRead entries.
        /// Entries that no frame reaches stay null. No progress is reported, and any error, missing
        /// reply or lost link returns at once.
        /// </summary>
        public override DriveComms.commResult ReadBulkParamsByGroupIndex(DriveComms.targetDevice target, 
                                                                            int address, 
                                                                            int totalNumberToRead, 
                                                                            int group, 
                                                                            out ReadParameterValue[] readParameterValue, 
                                                                            bool? sendSyncMsg)
        {
            int groupLen = 0;
            int groupStart = 0;

            byte[] readCmd = new byte[10];
            byte[] dataFromDrive = new byte[50];
            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;
            // Maps group to a run of frame indices: groupStart is the first frame and groupLen the
            // count. Group 2 reads frames 3 to 8 and fills slots 24 to 71; group 9 reads frames 25
            // to 32, slots 200 to 263. Neighbouring runs overlap; group 1 ends at frame 3, where
            // group 2 starts. A group outside 1 to 9 leaves groupLen 0, so no frame is sent and
            // SUCCESS comes back with an all-null array.
            switch (group)
            {
                case 1:
                    groupLen = 4;
                    groupStart = 0;
                    break;
                case 2:
                    groupLen = 6;
                    groupStart = 3;
                    break;
                case 3:
                    groupLen = 4;
                    groupStart = 8;
                    break;
                case 4:
                    groupLen = 3;
                    groupStart = 11;
                    break;
                case 5:
                    groupLen = 4;
                    groupStart = 13;
                    break;
                case 6:
                    groupLen = 5;
                    groupStart = 16;
                    break;
                case 7:
                    groupLen = 4;
                    groupStart = 20;
                    break;
                case 8:
                    groupLen = 4;
                    groupStart = 23;
                    break;
                case 9:
                    groupLen = 8;
                    groupStart = 25;
                    break;
            }

            // Sized by the caller, so totalNumberToRead must reach past the group's highest slot
            // for its values to be kept; group 9 needs at least 264.
            readParameterValue = new ReadParameterValue[totalNumberToRead];
            
            if (sendSyncMsg == null)
            {
                sendSyncMsg = !ListenForSyncMessage();
            }

            // Send read parameter message
            if (target == DriveComms.targetDevice.DRIVE)
            {
                readCmd[0] = (byte)CMD_STARTFLAG;
                WriteValueToMessage(readCmd, 1, address);
                WriteValueToMessage(readCmd, 3, 39);
            }
            else
            {
                readCmd[0] = (byte)CMD_STARTFLAG_OPTISTICK;
                WriteValueToMessage(readCmd, 1, 0XFF);
                WriteValueToMessage(readCmd, 3, 0XF3);
            }
            
            for (int groupIndex = groupStart; groupIndex < (groupStart + groupLen); groupIndex++)
            {
                WriteValueToMessage(readCmd, 5, groupIndex);

                byte[] value = Get_Checksum(readCmd, 1, 6);
                readCmd[7] = value[0];
                readCmd[8] = value[1];
                readCmd[9] = (byte)CMD_ENDFLAG;

                System.Windows.Forms.Application.DoEvents();

                commState = WriteToDriveAndGetReply(readCmd, out dataFromDrive, sendSyncMsg, 6);
                if (DriveComms.commResult.ERROR_REPLY == commState)
                {
                    return commState;
                }
                else if (DriveComms.commResult.NO_REPLY == commState)
                {
                    return commState;
                }
                else if (DriveComms.commResult.COMMS_LOSS == commState)
                {
                    return commState;
                }
                for(int i=0; i<8; i++)
                {
                    // The slot comes from the index the reply reports at 5, not from the index
                    // requested, so a reply for another frame is stored where that frame belongs.
                    int tmpGroupIndex = ReadValueFromMessage(dataFromDrive, 5);
                    ReadParameterValue param = new ReadParameterValue();
                    param.Value = ReadValueFromMessage(dataFromDrive, 7+i*4) * 256;
                    param.Value += ReadValueFromMessage(dataFromDrive, 9+i*4);
                    // Values past totalNumberToRead are dropped; with 30 entries, frame 3 keeps
                    // slots 24 to 29 and discards the last two.
                    if(((tmpGroupIndex*8)+i)<totalNumberToRead)
                    {
                        readParameterValue[tmpGroupIndex*8+i] = param;
                    }
                }
               
            }

            return DriveComms.commResult.SUCCESS;
        }
        /// <summary>
        /// Reads totalNumberToRead values in frames of eight with the bulk read command (39 for a
        /// drive, 0xF3 for the other target), with the frame index at 5. Each reply is stored at
        /// the slots of the index it reports. When that index differs from the one requested, the
        /// same frame is requested again. A cancel through progress ends the call with NO_REPLY;
        /// progress may be null.
        /// </summary>
        public override DriveComms.commResult ReadBulkParams(DriveComms.targetDevice target, int address, int totalNumberToRead, out ReadParameterValue[] readParameterValue, bool? sendSyncMsg, IProgressFeedback progress)
        {
            byte[] readCmd = new byte[10];
            byte[] dataFromDrive = new byte[50];
            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;

            int reSendCount = 0;
            readParameterValue = new ReadParameterValue[totalNumberToRead];

            if (sendSyncMsg == null)
            {
                sendSyncMsg = !ListenForSyncMessage();
            }

            if (progress != null)
            {
                progress.Minimum = 0;
                // One step per frame; for 20 values Maximum is 2, and Current ends at 2.
                progress.Maximum = totalNumberToRead / 8;
                progress.Current = 0;
            }
            
            // Send read parameter message
            if (target == DriveComms.targetDevice.DRIVE)
            {
                readCmd[0] = (byte)CMD_STARTFLAG;
                WriteValueToMessage(readCmd, 1, address);
                WriteValueToMessage(readCmd, 3, 39);
            }
            else
            {
                readCmd[0] = (byte)CMD_STARTFLAG_OPTISTICK;
                WriteValueToMessage(readCmd, 1, 0XFF);
                WriteValueToMessage(readCmd, 3, 0XF3);
            }
            
            // Frames run while cmdCount*8 is below the total: 9 values need frames 0 and 1, and
            // frame 1 fills only slot 8.
            for (int cmdCount = 0; cmdCount * 8 < totalNumberToRead; cmdCount++)
            {
                if (progress != null && target == DriveComms.targetDevice.DRIVE)
                {
                    progress.Message = Notification.GetFormattedString("P2ReadBulkParamsProgressMessage", address);
                }
                // Checked before each send. After six index mismatches in a row, reSendCount is 6
                // and the call gives up with ERROR_REPLY.
                if(reSendCount > 5)
                {
                    return DriveComms.commResult.ERROR_REPLY;
                }
                // Only the index and the trailer are rewritten on each pass; start flag, address
                // and command stay as set up above.
                WriteValueToMessage(readCmd, 5, cmdCount);

                byte[] value = Get_Checksum(readCmd, 1, 6);
                readCmd[7] = value[0];
                readCmd[8] = value[1];
                readCmd[9] = (byte)CMD_ENDFLAG;

                System.Windows.Forms.Application.DoEvents();
                if (progress != null)
                {
                    // Cancel is checked before each send, after DoEvents has let the UI process a
                    // pending click.
                    if (progress.Cancel)
                    {
                        return DriveComms.commResult.NO_REPLY;
                    }
                }

                commState = WriteToDriveAndGetReply(readCmd, out dataFromDrive, sendSyncMsg, 6);
                if (DriveComms.commResult.ERROR_REPLY == commState)
                {
                    return commState;
                }
                else if (DriveComms.commResult.NO_REPLY == commState || DriveComms.commResult.COMMS_LOSS == commState)
                {
                    return commState;
                }
                // A reply for a different frame steps cmdCount back, so the loop's increment asks
                // for the same frame again; a matching reply clears the mismatch count.
                int tmpGroupIndex = ReadValueFromMessage(dataFromDrive, 5);
                if (tmpGroupIndex != cmdCount)
                {
                    cmdCount--;
                    reSendCount++;
                }
                else
                {
                    reSendCount = 0;
                }
                // Values are stored even from a mismatched reply, at the slots of the frame it
                // reports; for index 2 they land in slots 16 to 23.
                for (int groupParamIndex = 0; groupParamIndex < 8; groupParamIndex++)
                {
                    ReadParameterValue param = new ReadParameterValue();
                    param.Value = ReadValueFromMessage(dataFromDrive, 7 + groupParamIndex * 4) * 256;
                    param.Value += ReadValueFromMessage(dataFromDrive, 9 + groupParamIndex * 4);
                    if (((tmpGroupIndex * 8) + groupParamIndex) < totalNumberToRead)
                    {
                        readParameterValue[tmpGroupIndex * 8 + groupParamIndex] = param;
                    }
                }

                if (progress != null)
                {
                    // After a step back, Current shows the previous frame until the resend
                    // succeeds.
                    progress.Current = cmdCount;
                }
            }

            return DriveComms.commResult.SUCCESS;
        }

        /// <summary>
        /// Runs the same loop as ReadBulkParams, for the drive only, with frame indices offset by
        /// 100: frame 0 is requested as 100 and lands in slots 0 to 7. An error reply with code 20
        /// comes back as ERROR_REPLY, and any other error code as NO_REPLY.
        /// </summary>
        public override DriveComms.commResult ReadUserDefaultParams(int address, int totalNumberToRead, out ReadParameterValue[] userDefaultParamValue, bool? sendSyncMsg, IProgressFeedback progress)
        {
            byte[] readCmd = new byte[10];
            byte[] dataFromDrive = new byte[50];
            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;

            int reSendCount = 0;
            userDefaultParamValue = new ReadParameterValue[totalNumberToRead];

            if (sendSyncMsg == null)
            {
                sendSyncMsg = !ListenForSyncMessage();
            }

            if (progress != null)
            {
                progress.Minimum = 0;
                progress.Maximum = (totalNumberToRead) / 8;
                progress.Current = 0;
            }
            
            readCmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(readCmd, 1, address);
            WriteValueToMessage(readCmd, 3, 39);
            
            for (int cmdCount = 0; cmdCount *8 < totalNumberToRead; cmdCount++)
            {
                if (progress != null)
                {
                    progress.Message = Notification.GetFormattedString("P2ReadUserParamsProgressMessage", address);
                }
                if(reSendCount > 5)
                {
                    return DriveComms.commResult.ERROR_REPLY;
                }
                // The frame is sent as 100 + cmdCount. The reply's index is compared with the same
                // offset, and 100 is taken off again before storing.
                WriteValueToMessage(readCmd, 5, cmdCount+100);

                byte[] value = Get_Checksum(readCmd, 1, 6);
                readCmd[7] = value[0];
                readCmd[8] = value[1];
                readCmd[9] = (byte)CMD_ENDFLAG;

                System.Windows.Forms.Application.DoEvents();
                if (progress != null)
                {
                    if (progress.Cancel)
                    {
                        return DriveComms.commResult.NO_REPLY;
                    }
                }

                commState = WriteToDriveAndGetReply(readCmd, out dataFromDrive, sendSyncMsg, 6);
                if (DriveComms.commResult.ERROR_REPLY == commState)
                {
                    char returnCode = ReadValueFromMessage(dataFromDrive, 5);
                    // Code 20 is passed on as ERROR_REPLY; every other error code is reported as
                    // NO_REPLY.
                    if (returnCode == 20)
                    {
                        return commState;
                    }
                    else
                    {
                        return DriveComms.commResult.NO_REPLY;
                    }
                }
                else if (DriveComms.commResult.NO_REPLY == commState || DriveComms.commResult.COMMS_LOSS == commState)
                {
                    return commState;
                }
                int tmpGroupIndex = ReadValueFromMessage(dataFromDrive, 5);
                if (tmpGroupIndex != cmdCount + 100)
                {
                    cmdCount--;
                    reSendCount++;
                }
                else
                {
                    reSendCount = 0;
                }
                for (int groupParamIndex = 0; groupParamIndex < 8; groupParamIndex++)
                {
                    ReadParameterValue param = new ReadParameterValue();
                    param.Value = ReadValueFromMessage(dataFromDrive, 7 + groupParamIndex * 4)* 256;
                    param.Value += ReadValueFromMessage(dataFromDrive, 9 + groupParamIndex * 4);
                    // For reply index 101 the values go to slots 8 to 15.
                    if (((tmpGroupIndex - 100) * 8 + groupParamIndex) < totalNumberToRead)
                    {
                        userDefaultParamValue[(tmpGroupIndex - 100) * 8 + groupParamIndex] = param;
                    }
                }

                if (progress != null)
                {
                    progress.Current = cmdCount;
                }
            }

            return DriveComms.commResult.SUCCESS;
        }
        /// <summary>
        /// Reads PLC parameter descriptions with command 46. A header frame (0, 0) gives the
        /// parameter count, per-parameter sign bits, a language number and a character-mode bit.
        /// Each parameter i is then read with two frames, (i+1, 0) and (i+1, 1), which give its
        /// maximum, unit, decimals and description characters. Error replies with code 20 come back
        /// as ERROR_REPLY and other codes as NO_REPLY; a cancel returns NO_REPLY.
        /// </summary>
        public override DriveComms.commResult ReadUserPLCParams(int address, int[] unicodeList, out int count, out ReadParameterValue[] userPLCParams, bool? sendSyncMsg, IProgressFeedback progress)
        {
            byte[] readCmd = new byte[12];
            byte[] dataFromDrive = new byte[50];
            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;
            // This one-entry array, holding null, is what callers get on any early return,
            // including a count of 0.
            userPLCParams = new ReadParameterValue[1];
            count = 0;
            if (sendSyncMsg == null)
            {
                sendSyncMsg = !ListenForSyncMessage();
            }
            
            // 12-byte frame: address at 1, command 46 at 3, parameter number at 5, part at 7,
            // checksum at 9 and 10, end flag at 11. The same array is reused for every later
            // frame, with only 5, 7 and the trailer rewritten.
            readCmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(readCmd, 1, address);
            WriteValueToMessage(readCmd, 3, 46);
            WriteValueToMessage(readCmd, 5, 0);
            WriteValueToMessage(readCmd, 7, 0);

            byte[] value = Get_Checksum(readCmd, 1, 8);
            readCmd[9] = value[0];
            readCmd[10] = value[1];
            readCmd[11] = (byte)CMD_ENDFLAG;

            commState = WriteToDriveAndGetReply(readCmd, out dataFromDrive, sendSyncMsg, 8);
            
            if (DriveComms.commResult.ERROR_REPLY == commState)
            {
                char returnCode = ReadValueFromMessage(dataFromDrive, 5);
                if (returnCode == 20)
                {
                    return commState;
                }
                else
                {
                    return DriveComms.commResult.NO_REPLY;
                }
            }
            else if (DriveComms.commResult.NO_REPLY == commState || DriveComms.commResult.COMMS_LOSS == commState)
            {
                return commState;
            }
            // firstData joins the fields at 9 and 11 into a 16-bit word. Its top four bits are the
            // count, and bit i is the sign flag of parameter i. For 0x3005 the count is 3,
            // parameters 0 and 2 are signed and parameter 1 is not.
            int firstData = ReadValueFromMessage(dataFromDrive, 9 ) * 256 + 
                ReadValueFromMessage(dataFromDrive,   11);
            // The low four bits of the field at 25 are passed as the language number to
            // ConvertASCcodeToUnicode, where 8 and 10 pick later start positions in unicodeList.
            int fourthData = ReadValueFromMessage(dataFromDrive, 25) & 0X000F;

            // The field at 27 is the one ReadPLCLanguageRegister returns. Its bit 7 switches
            // description decoding from one field per character to two fields per 16-bit
            // character.
            int fifthData = ReadValueFromMessage(dataFromDrive, 27);
            // The shift leaves 0 to 15, so at most 15 parameters are read.
            count = firstData >> 12;//read param count
            if (count == 0)
            {
                return commState;
            }
            userPLCParams = new ReadParameterValue[count];
            // Only the sign flags are set here; the later frames fill in the rest of each entry.
            for (int i = 0; i < count; i++)
            {
                ReadParameterValue param = new ReadParameterValue();
                param.SignFlag = (((firstData >> i) & 0X0001) == 0 ? false : true);
                userPLCParams[i] = param;
            }
            if (progress != null)
            {
                progress.Minimum = 0;
                progress.Maximum = count;
                progress.Current = 0;
            }
            // Gathers description characters across both frames of one parameter and is cleared
            // before each parameter.
            string sym = "";
            if (progress != null)
            {
                progress.Message = Notification.GetFormattedString("P2ReadUserPLCParamsProgressMessage", address);
            }
            for (int groupIndex = 0; groupIndex < count; groupIndex++)
            {
                sym = "";
                // Part 0, then part 1, for parameter groupIndex+1: parameter numbers on the link
                // start at 1 while the array starts at 0.
                for (int cmdCount = 0; cmdCount < 2; cmdCount++)
                {
                    // Send read parameter message
                    WriteValueToMessage(readCmd, 5, (groupIndex+1));
                    WriteValueToMessage(readCmd, 7, cmdCount);

                    value = Get_Checksum(readCmd, 1, 8);
                    readCmd[9] = value[0];
                    readCmd[10] = value[1];
                    readCmd[11] = (byte)CMD_ENDFLAG;

                    System.Windows.Forms.Application.DoEvents();
                    if (progress != null)
                    {
                        if (progress.Cancel)
                        {
                            return DriveComms.commResult.NO_REPLY;
                        }
                    }

                    commState = WriteToDriveAndGetReply(readCmd, out dataFromDrive, sendSyncMsg,8);
                    if (DriveComms.commResult.ERROR_REPLY == commState)
                    {
                        char returnCode = ReadValueFromMessage(dataFromDrive, 5);
                        if (returnCode == 20)
                        {
                            return commState;
                        }
                        else
                        {
                            return DriveComms.commResult.NO_REPLY;
                        }
                    }
                    else if (DriveComms.commResult.NO_REPLY == commState || DriveComms.commResult.COMMS_LOSS == commState)
                    {
                        return commState;
                    }
                    // Part 0 holds the maximum at 9/11, unit and decimals at 13/15, then
                    // description characters from 17 on.
                    if (cmdCount==0)
                    {
                        int max = ReadValueFromMessage(dataFromDrive, 9) * 256 +
                        ReadValueFromMessage(dataFromDrive, 11);                       
                        // Signed parameters get a symmetric range, so 1000 gives Max 1000 and Min
                        // -1000. Unsigned ones run from 0 up to the raw 16-bit value, so 0xFFFF
                        // stays 65535.
                        if (userPLCParams[groupIndex].SignFlag)
                        {
                            userPLCParams[groupIndex].Max = (short)max;
                            userPLCParams[groupIndex].Min = (short)(0 - max);                           
                        }
                        else
                        {
                            userPLCParams[groupIndex].Max = (ushort)max;
                            userPLCParams[groupIndex].Min = 0;                      
                        }
                        
                        // The word splits into unit (high byte) and decimal places (low byte);
                        // 0x0302 gives unit 3 and 2 decimals.
                        int UnitDecimalPoints = ReadValueFromMessage(dataFromDrive, 13) * 256 +
                                ReadValueFromMessage(dataFromDrive, 15);
                        userPLCParams[groupIndex].Unit = UnitDecimalPoints >> 8;
                        userPLCParams[groupIndex].Decimal = UnitDecimalPoints & 0X00FF;
                        // The try covers only the character decoding; a failure there keeps the
                        // characters gathered so far and moves on to part 1.
                        try
                        {
                        // 8-bit mode: each field is one character, mapped through
                        // ConvertASCcodeToUnicode, so part 0 gives up to eight characters from
                        // fields 17 to 31.
                        if ((fifthData & 0X0080)!=0X0080)
                        {
                            // Values below 0x20 are not added, so control and padding characters
                            // stay out of the description.
                            if (ReadValueFromMessage(dataFromDrive, 17) >= 0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 17), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 19)>=0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 19), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 21)>=0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 21), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 23)>=0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 23), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 25)>=0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 25), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 27)>=0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 27), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 29)>=0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 29), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 31)>=0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 31), fourthData, unicodeList));
                            }
                        }
                        else
                        {
                            // 16-bit mode: two fields per character, the first being the low byte,
                            // so 0x41 at 17 and 0x00 at 19 give 'A'. Part 0 yields up to four
                            // characters.
                            if ((ReadValueFromMessage(dataFromDrive, 17)
                                    + ReadValueFromMessage(dataFromDrive, 19) * 256) >= 0X0020)
                            {
                                sym += Convert.ToChar(ReadValueFromMessage(dataFromDrive, 17)
                                    + ReadValueFromMessage(dataFromDrive, 19) * 256);
                            }
                            if ((ReadValueFromMessage(dataFromDrive, 21)
                                + ReadValueFromMessage(dataFromDrive, 23) * 256) >= 0X0020)
                            {
                                sym += Convert.ToChar(ReadValueFromMessage(dataFromDrive, 21)
                                    + ReadValueFromMessage(dataFromDrive, 23) * 256);
                            }
                            if ((ReadValueFromMessage(dataFromDrive, 25)
                                + ReadValueFromMessage(dataFromDrive, 27) * 256) >= 0X0020)
                            {
                                sym += Convert.ToChar(ReadValueFromMessage(dataFromDrive, 25)
                                    + ReadValueFromMessage(dataFromDrive, 27) * 256);
                            }
                            if ((ReadValueFromMessage(dataFromDrive, 29)
                                + ReadValueFromMessage(dataFromDrive, 31) * 256) >= 0X0020)
                            {
                                sym += Convert.ToChar(ReadValueFromMessage(dataFromDrive, 29)
                                    + ReadValueFromMessage(dataFromDrive, 31) * 256);
                            }
                        }
                        }
                        catch { }
                    }
                    else
                    {
                        // Part 1 carries only characters, from fields 9 to 31: up to twelve in
                        // 8-bit mode or six in 16-bit mode, appended after those from part 0.
                        try
                        {
                            if ((fifthData & 0X0080) != 0X0080)
                            {
                            if (ReadValueFromMessage(dataFromDrive, 9)>=0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 9), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 11) >= 0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 11), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 13) >= 0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 13), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 15) >= 0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 15), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 17) >= 0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 17), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 19) >= 0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 19), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 21) >= 0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 21), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 23) >= 0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 23), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 25) >= 0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 25), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 27) >= 0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 27), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 29) >= 0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 29), fourthData, unicodeList));
                            }
                            if (ReadValueFromMessage(dataFromDrive, 31) >= 0X0020)
                            {
                                sym += Convert.ToChar(ConvertASCcodeToUnicode(ReadValueFromMessage(dataFromDrive, 31), fourthData, unicodeList));
                            }
                            }
                            else
                            {
                                if ((ReadValueFromMessage(dataFromDrive, 9)
                                        + ReadValueFromMessage(dataFromDrive, 11) * 256) >= 0X0020)
                                {
                                    sym += Convert.ToChar(ReadValueFromMessage(dataFromDrive, 9)
                                        + ReadValueFromMessage(dataFromDrive, 11) * 256);
                                }
                                if ((ReadValueFromMessage(dataFromDrive, 13)
                                    + ReadValueFromMessage(dataFromDrive, 15) * 256) >= 0X0020)
                                {
                                    sym += Convert.ToChar(ReadValueFromMessage(dataFromDrive, 13)
                                        + ReadValueFromMessage(dataFromDrive, 15) * 256);
                                }
                                if ((ReadValueFromMessage(dataFromDrive, 17)
                                    + ReadValueFromMessage(dataFromDrive, 19) * 256) >= 0X0020)
                                {
                                    sym += Convert.ToChar(ReadValueFromMessage(dataFromDrive, 17)
                                        + ReadValueFromMessage(dataFromDrive, 19) * 256);
                                }
                                if ((ReadValueFromMessage(dataFromDrive, 21)
                                    + ReadValueFromMessage(dataFromDrive, 23) * 256) >= 0X0020)
                                {
                                    sym += Convert.ToChar(ReadValueFromMessage(dataFromDrive, 21)
                                        + ReadValueFromMessage(dataFromDrive, 23) * 256);
                                }
                                if ((ReadValueFromMessage(dataFromDrive, 25)
                                    + ReadValueFromMessage(dataFromDrive, 27) * 256) >= 0X0020)
                                {
                                    sym += Convert.ToChar(ReadValueFromMessage(dataFromDrive, 25)
                                        + ReadValueFromMessage(dataFromDrive, 27) * 256);
                                }
                                if ((ReadValueFromMessage(dataFromDrive, 29)
                                    + ReadValueFromMessage(dataFromDrive, 31) * 256) >= 0X0020)
                                {
                                    sym += Convert.ToChar(ReadValueFromMessage(dataFromDrive, 29)
                                        + ReadValueFromMessage(dataFromDrive, 31) * 256);
                                }
                            }
                            // The description is stored only here, after part 1, and only when at
                            // least one character was kept; a failure earlier in this try skips
                            // the store.
                            if (sym != "")
                            {
                                userPLCParams[groupIndex].Description = sym;
                            }
                        }
                        catch { } 
                    }
                }

                // Counts parameters finished, so it reaches count at the end.
                if (progress != null)
                {
                    progress.Current = groupIndex+1;
                }
            }

            return DriveComms.commResult.SUCCESS;
        }

        /// <summary>
        /// Sends the same header frame as ReadUserPLCParams (command 46 with 0 and 0) and returns
        /// only the field at 27, which that method reads as fifthData. Error replies are not told
        /// apart by code here.
        /// </summary>
        public override DriveComms.commResult ReadPLCLanguageRegister(int address, out int plcCode, bool? sendSyncMsg)
        {
            byte[] readCmd = new byte[12];
            byte[] dataFromDrive = new byte[50];
            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;
            plcCode = 0;
            if (sendSyncMsg == null)
            {
                sendSyncMsg = !ListenForSyncMessage();
            }
            // Send read parameter message
            readCmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(readCmd, 1, address);
            WriteValueToMessage(readCmd, 3, 46);
            WriteValueToMessage(readCmd, 5, 0);
            WriteValueToMessage(readCmd, 7, 0);

            byte[] value = Get_Checksum(readCmd, 1, 8);
            readCmd[9] = value[0];
            readCmd[10] = value[1];
            readCmd[11] = (byte)CMD_ENDFLAG;

            commState = WriteToDriveAndGetReply(readCmd, out dataFromDrive, sendSyncMsg, 8);
            
            if (DriveComms.commResult.ERROR_REPLY == commState)
            {
                return commState;
            }
            else if (DriveComms.commResult.NO_REPLY == commState || DriveComms.commResult.COMMS_LOSS == commState)
            {
                return commState;
            }
            plcCode = ReadValueFromMessage(dataFromDrive, 27) ;
            return DriveComms.commResult.SUCCESS;
        }

        /// <summary>
        /// Command 9 writes a signed value as two's-complement 16 bits, so -1 gives 255 and 255
        /// as the two bytes.
        /// </summary>
        public override DriveComms.commResult WriteListSingleParam(DriveComms.targetDevice target, int address, int group, int param, int subParam, short value, bool? sendSyncMsg)
        {
            // Same 18-byte layout as WriteSingleParam, but with command 9 instead of 8 and a
            // signed value.
            byte[] writeCmd = new byte[P2_SYNMESS_LENGTH];
            byte[] dataFromDrive = new byte[50];

            writeCmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(writeCmd, 1, address);
            WriteValueToMessage(writeCmd, 3, 9);
            WriteValueToMessage(writeCmd, 5, group);
            WriteValueToMessage(writeCmd, 7, param);
            WriteValueToMessage(writeCmd, 9, subParam);
            // Example: 300 goes out as 1 at 11 and 44 at 13.
            WriteValueToMessage(writeCmd, 11, (ushort)value / 256);
            WriteValueToMessage(writeCmd, 13, (ushort)value % 256);
            byte[] checkValue = Get_Checksum(writeCmd, 1, writeCmd.GetUpperBound(0));
            writeCmd[15] = checkValue[0];
            writeCmd[16] = checkValue[1];
            writeCmd[17] = (byte)CMD_ENDFLAG;
            // As with WriteSingleParam, only the result is returned and the reply is not read.
            DriveComms.commResult commState = WriteToDriveAndGetReply(writeCmd, out dataFromDrive, sendSyncMsg,10);
            
            return commState;
        }

        /// <summary>
        /// Asks the other target for its version with command 240 and index 0. The frame is always
        /// addressed to 0xFF and always passes true as the sync choice. version is the 16-bit word
        /// from 7 and 9 and stays 0 on failure.
        /// </summary>
        public override DriveComms.commResult ReadOptiStickInfo(out int version)
        {
            byte[] readCmd = new byte[10];
            byte[] dataFromDrive = new byte[50];
            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;
            version = 0;
            
            readCmd[0] = (byte)CMD_STARTFLAG_OPTISTICK;
            WriteValueToMessage(readCmd, 1, 0XFF);
            WriteValueToMessage(readCmd, 3, 240);
            WriteValueToMessage(readCmd, 5, 0);

            byte[] value = Get_Checksum(readCmd, 1, readCmd.GetUpperBound(0));
            readCmd[7] = value[0];
            readCmd[8] = value[1];
            readCmd[9] = (byte)CMD_ENDFLAG;

            System.Windows.Forms.Application.DoEvents();

            commState = WriteToDriveAndGetReply(readCmd, out dataFromDrive, true, 4);

            if (DriveComms.commResult.ERROR_REPLY == commState)
            {
                return commState;
            }
            else if (DriveComms.commResult.NO_REPLY == commState || DriveComms.commResult.COMMS_LOSS == commState)
            {
                return commState;
            }
            version = ReadValueFromMessage(dataFromDrive, 7) * 256 + ReadValueFromMessage(dataFromDrive, 9);

            return DriveComms.commResult.SUCCESS;
        }

        /// <summary>
        /// Fills infoMessage from the drive's command-32 reply, or, for the other target, from the
        /// first nine bulk values. Fields are set only on SUCCESS; otherwise infoMessage stays
        /// empty and the result is passed back.
        /// </summary>
        public override DriveComms.commResult ReadInfoMessage(DriveComms.targetDevice target,int address, out InfoMessage infoMessage, bool? sendSyncMsg)
        {
            infoMessage = new InfoMessage();
            DriveComms.commResult commState;
            if (target == DriveComms.targetDevice.DRIVE)
            {
                // 8-byte request with no payload: command 32 at 3, checksum at 5 and 6, end flag
                // at 7.
                byte[] readCmd = new byte[8];
                byte[] dataFromDrive = new byte[50];

                readCmd[0] = (byte)CMD_STARTFLAG;
                WriteValueToMessage(readCmd, 1, address);
                WriteValueToMessage(readCmd, 3, 32);

                byte[] value = Get_Checksum(readCmd, 1, readCmd.GetUpperBound(0));
                readCmd[5] = value[0];
                readCmd[6] = value[1];
                readCmd[7] = (byte)CMD_ENDFLAG;

                commState = WriteToDriveAndGetReply(readCmd, out dataFromDrive, sendSyncMsg, 4);

                if (dataFromDrive != null)
                {
                    if (DriveComms.commResult.SUCCESS == commState)
                    {
                        // Six 16-bit words, high part first, from 5/7 to 25/27, then a
                        // single-field power unit at 29 and a 16-bit power rating at 31/33.
                        infoMessage.DriveSizeAndInfo = (ReadValueFromMessage(dataFromDrive, 5) << 8) +
                            ReadValueFromMessage(dataFromDrive, 7);
                        infoMessage.DriveIDAndInfo = (ReadValueFromMessage(dataFromDrive, 9) << 8) +
                            ReadValueFromMessage(dataFromDrive, 11);
                        infoMessage.IOSoftVer = (ReadValueFromMessage(dataFromDrive, 13) << 8) +
                            ReadValueFromMessage(dataFromDrive, 15);
                        infoMessage.IOSoftChecksum = (ReadValueFromMessage(dataFromDrive, 17) << 8) +
                            ReadValueFromMessage(dataFromDrive, 19);
                        infoMessage.PowerSoftVer = (ReadValueFromMessage(dataFromDrive, 21) << 8) +
                            ReadValueFromMessage(dataFromDrive, 23);
                        infoMessage.PowerSoftChecksum = (ReadValueFromMessage(dataFromDrive, 25) << 8) +
                            ReadValueFromMessage(dataFromDrive, 27);
                        infoMessage.PowerUnit = ReadValueFromMessage(dataFromDrive, 29);
                        infoMessage.PowerRating = (ReadValueFromMessage(dataFromDrive, 31) << 8) +
                            ReadValueFromMessage(dataFromDrive, 33);
                    }
                }
            }
            else
            {
                ReadParameterValue[] infoMessageValues;
                // Reads bulk frames 0 and 1 for nine values, with sendSyncMsg false and no
                // progress; ReadBulkParams addresses the other target as 0xFF whatever address is
                // passed.
                commState = ReadBulkParams(DriveComms.targetDevice.OPTISTICK, address, 
                    9, 
                    out infoMessageValues, 
                    false, null);
                if (commResult.SUCCESS == commState)
                {
                    infoMessage.DriveSizeAndInfo = infoMessageValues[1].Value;
                    infoMessage.DriveIDAndInfo = infoMessageValues[2].Value;
                    infoMessage.IOSoftVer = infoMessageValues[3].Value;
                    infoMessage.IOSoftChecksum = infoMessageValues[4].Value;
                    infoMessage.PowerSoftVer = infoMessageValues[5].Value;
                    infoMessage.PowerSoftChecksum = infoMessageValues[6].Value;
                    // Example: word 7 = 0x0312 and word 8 = 0x3400 give PowerUnit 3 and
                    // PowerRating 0x1234.
                    infoMessage.PowerUnit = infoMessageValues[7].Value >> 8;
                    // Only the low byte of word 7 is shifted left, so its high byte stays out of
                    // the result.
                    infoMessage.PowerRating = ((infoMessageValues[7].Value & 0xFF) << 8) + (infoMessageValues[8].Value >> 8);
                }
            }

            return commState;

        }

        /// <summary>
        /// Reads group 0, parameter 0, sub-parameter 10 with the command-7 layout of
        /// ReadSingleParam and returns only the 16-bit value from 11/13; value stays 0 unless the
        /// result is SUCCESS.
        /// </summary>
        public override DriveComms.commResult ReadDriveSubCode(DriveComms.targetDevice target, int address, out int value, bool? sendSyncMsg)
        {
            value = 0;
            DriveComms.commResult commState;
            byte[] readCmd = new byte[14];
            byte[] dataFromDrive = new byte[50];

            // Send read parameter message
            readCmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(readCmd, 1, address);
            WriteValueToMessage(readCmd, 3, 7); 
            WriteValueToMessage(readCmd, 5, 0);  //Parameter group 0x00
            WriteValueToMessage(readCmd, 7, 0);  //Parameter No. 0x00
            WriteValueToMessage(readCmd, 9, 10);  //Sub-Parameter No. 0x0A
            byte[] checkValue = Get_Checksum(readCmd, 1, readCmd.GetUpperBound(0));
            readCmd[11] = checkValue[0];
            readCmd[12] = checkValue[1];
            readCmd[13] = (byte)CMD_ENDFLAG;

            commState = WriteToDriveAndGetReply(readCmd, out dataFromDrive, sendSyncMsg,10);
            
            if (commResult.SUCCESS == commState)
            {
                value = (ReadValueFromMessage(dataFromDrive, 11) << 8) +
                    ReadValueFromMessage(dataFromDrive, 13);
            }

            return commState;

        }
        /// <summary>
        /// Command-8 write of a 16-bit value to group 1, parameter 12, sub-parameter 0, in the
        /// layout of WriteSingleParam; only the result is returned.
        /// </summary>
        public override DriveComms.commResult SetDriveControlMode(DriveComms.targetDevice target, int address, ushort value, bool? sendSyncMsg)
        {
            byte[] writeCmd = new byte[P2_SYNMESS_LENGTH];
            byte[] dataFromDrive = new byte[50];

            writeCmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(writeCmd, 1, address);
            WriteValueToMessage(writeCmd, 3, 8);
            WriteValueToMessage(writeCmd, 5, 1);
            WriteValueToMessage(writeCmd, 7, 12);
            WriteValueToMessage(writeCmd, 9, 0);
            WriteValueToMessage(writeCmd, 11, value / 256);
            WriteValueToMessage(writeCmd, 13, value % 256);
            byte[] checkValue = Get_Checksum(writeCmd, 1, writeCmd.GetUpperBound(0));
            writeCmd[15] = checkValue[0];
            writeCmd[16] = checkValue[1];
            writeCmd[17] = (byte)CMD_ENDFLAG;

            DriveComms.commResult commState = WriteToDriveAndGetReply(writeCmd, out dataFromDrive, sendSyncMsg,10);
            
            return commState;
        }
        
        /// <summary>
        /// Sends command 33 and unpacks its reply into an 11-entry array: [0] a state code, [1] the
        /// field at 7, [2] and [3] two parts of the field at 9, [4] the field at 15, [5] to [8]
        /// 16-bit words, [9] the field at 35 and [10] a flag. Every entry stays 0 when no reply
        /// array comes back.
        /// </summary>
        public override DriveComms.commResult ReadDriveStatusAndControlRegisters(DriveComms.targetDevice target, int address, out int[] driveStatus, bool? sendSyncMsg)
        {
            byte[] writeCmd = new byte[8];
            byte[] dataFromDrive = new byte[50];

            writeCmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(writeCmd, 1, address);
            WriteValueToMessage(writeCmd, 3, 33);
            byte[] checkValue = Get_Checksum(writeCmd, 1, writeCmd.GetUpperBound(0));
            writeCmd[5] = checkValue[0];
            writeCmd[6] = checkValue[1];
            writeCmd[7] = (byte)CMD_ENDFLAG;
            driveStatus = new int[11];
            DriveComms.commResult commState = WriteToDriveAndGetReply(writeCmd, out dataFromDrive, sendSyncMsg, 4);
            
            if (dataFromDrive != null)
            { 
                // State codes follow the list below, with 7 for bit 7 and 8 set further down. The
                // test order differs from GetDriveStatus: standby, autotune, overload and foldback
                // come before running and tripped, so 0x11 gives 3 here but RUNNING there.
                int tmpData1 = ReadValueFromMessage(dataFromDrive, 5);
                //0: undefined
                //1: Running 
                //2: Tripped 
                //3: Standby 
                //4: Foldback 
                //5: AutoTune 
                //6: Overload 
                if ((tmpData1 & 0X0010) > 0)
                {
                    driveStatus[0] = 0X0003;
                }
                else if ((tmpData1 & 0X0020) > 0)
                {
                    driveStatus[0] = 0X0005;
                }
                else if ((tmpData1 & 0X0040) > 0)
                {
                    driveStatus[0] = 0X0006;
                }
                else if ((tmpData1 & 0X0008) > 0)
                {
                    driveStatus[0] = 0X0004;
                }
                else if ((tmpData1 & 0x0001) > 0)
                {
                    driveStatus[0] = 0X0001;
                }
                else if ((tmpData1 & 0x0002) > 0)
                {
                    driveStatus[0] = 0X0002;
                }
                //bit 7
                else if ((tmpData1 & 0x0080) > 0)
                {
                    driveStatus[0] = 0x0007;
                }
                
                else
                {
                    driveStatus[0] = 0X0000;
                }
                
                driveStatus[1] = ReadValueFromMessage(dataFromDrive, 7);//PD034
                
                // The low five bits go to [2], the same value ReadTerminalStatus returns, and bits
                // 6 and up go to [3]; bit 5 goes to neither. 0x5F gives 31 and 1.
                int tmpValue = ReadValueFromMessage(dataFromDrive, 9);//PD035
                driveStatus[2] = tmpValue & 0X001F;
                driveStatus[3] = tmpValue >> 6;
                driveStatus[5] = (ReadValueFromMessage(dataFromDrive, 11) << 8) +
                    ReadValueFromMessage(dataFromDrive, 13);
                // Bit 7 of this word replaces the state chosen above with 8. It is the same bit
                // that GetDriveStatusWithTerminalStatus reports as isExt24V.
                if ((driveStatus[5] & 0x0080) == 0x0080)
                {
                    driveStatus[0] = 0X0008;
                }
                
                driveStatus[4] = ReadValueFromMessage(dataFromDrive, 15);//PD037
                // Fields 17, 23 and 25 are skipped; the words come from 19/21, 27/29 and 31/33.
                driveStatus[6] = (ReadValueFromMessage(dataFromDrive, 19) << 8) +
                    ReadValueFromMessage(dataFromDrive, 21);
                driveStatus[7] = (ReadValueFromMessage(dataFromDrive, 27) << 8) +
                    ReadValueFromMessage(dataFromDrive, 29);
                driveStatus[8] = (ReadValueFromMessage(dataFromDrive, 31) << 8) +
                    ReadValueFromMessage(dataFromDrive, 33);
                driveStatus[9] = ReadValueFromMessage(dataFromDrive, 35);
                // [10] is 1 only when bits 7 and 6 of [5] read 01. So 0x40 gives 1, while 0xC0
                // gives 0 and, through bit 7, state 8.
                if ((driveStatus[5] & 0x00C0) == 0x0040)
                {
                    driveStatus[10] = 0X0001;
                }
                
            }

            return commState;
        }

        /// <summary>
        /// Sends the same command-33 request and keeps only the low five bits of the field at 9,
        /// the value ReadDriveStatusAndControlRegisters puts in entry 2. terminalStatus stays 0
        /// without a reply array.
        /// </summary>
        public override DriveComms.commResult ReadTerminalStatus(DriveComms.targetDevice target, int address, out int terminalStatus, bool? sendSyncMsg)
        {
            byte[] writeCmd = new byte[8];
            byte[] dataFromDrive = new byte[50];

            writeCmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(writeCmd, 1, address);
            WriteValueToMessage(writeCmd, 3, 33);

            byte[] checkValue = Get_Checksum(writeCmd, 1, writeCmd.GetUpperBound(0));
            writeCmd[5] = checkValue[0];
            writeCmd[6] = checkValue[1];
            writeCmd[7] = (byte)CMD_ENDFLAG;
            terminalStatus = 0;

            DriveComms.commResult commState = WriteToDriveAndGetReply(writeCmd, out dataFromDrive, sendSyncMsg, 4);

            if (dataFromDrive != null)
            {
                int tmpValue = ReadValueFromMessage(dataFromDrive, 9);
                terminalStatus = (tmpValue & 0X001F);
            }

            return commState;
        }

        /// <summary>
        /// Sends command 35 and spreads the reply over a 14-entry array. [0], [2], [3], [6] and [7]
        /// are 16-bit words, [4] and [8] single fields, [1] the raw speed reference, [9] the pole
        /// number and [10] the shift; entries 5 and 11 to 13 stay 0.
        /// </summary>
        public override DriveComms.commResult DriveDisplayRequest(DriveComms.targetDevice target, int address, out int[] DisplayValue, bool? sendSyncMsg)
        {
            DisplayValue = new int[14];
            byte[] writeCmd = new byte[8];
            byte[] dataFromDrive = new byte[50];

            writeCmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(writeCmd, 1, address);
            WriteValueToMessage(writeCmd, 3, 35);
            byte[] checkValue = Get_Checksum(writeCmd, 1, writeCmd.GetUpperBound(0));
            writeCmd[5] = checkValue[0];
            writeCmd[6] = checkValue[1];
            writeCmd[7] = (byte)CMD_ENDFLAG;
            DriveComms.commResult commState = WriteToDriveAndGetReply(writeCmd, out dataFromDrive, sendSyncMsg, 4);
            if (dataFromDrive != null)
            {
                DisplayValue[0] = (ReadValueFromMessage(dataFromDrive, 5) << 8) + ReadValueFromMessage(dataFromDrive, 7);
                int speedref = (ReadValueFromMessage(dataFromDrive, 9) << 8) + ReadValueFromMessage(dataFromDrive, 11);
                int shiftbit = ReadValueFromMessage(dataFromDrive, 13);
                int PoleNmbr = ReadValueFromMessage(dataFromDrive, 15);
                // Unlike DownloadSpeedRef2, the speed reference is stored unscaled, with shift and
                // pole number stored beside it.
                DisplayValue[1] = speedref;
                DisplayValue[9] = PoleNmbr;
                DisplayValue[10] = shiftbit;
                DisplayValue[2] = (ReadValueFromMessage(dataFromDrive, 17) << 8) + ReadValueFromMessage(dataFromDrive, 19);
                DisplayValue[3] = (ReadValueFromMessage(dataFromDrive, 21) << 8) + ReadValueFromMessage(dataFromDrive, 23);
                DisplayValue[4] = ReadValueFromMessage(dataFromDrive, 25);
                DisplayValue[8] = ReadValueFromMessage(dataFromDrive, 27);
                DisplayValue[6] = (ReadValueFromMessage(dataFromDrive, 29) << 8) + ReadValueFromMessage(dataFromDrive, 31);
                DisplayValue[7] = (ReadValueFromMessage(dataFromDrive, 33) << 8) + ReadValueFromMessage(dataFromDrive, 35);
            }


            return commState;
        }

        /// <summary>
        /// Sends a speed reference with command 37 (high byte at 5, low byte at 7) and decodes the
        /// status reply like ReadDriveStatusAndControlRegisters. It differs in the bit order noted
        /// below and sets neither state 8 nor entry 10. The array has 14 entries, and entries 10 to
        /// 13 stay 0.
        /// </summary>
        public override DriveComms.commResult DownloadSpeedRef1(DriveComms.targetDevice target, int address, int speedRef, out int[] driveStatus, bool? sendSyncMsg)
        {
            driveStatus = new int[14];
            byte[] writeCmd = new byte[12];
            byte[] dataFromDrive = new byte[50];

            writeCmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(writeCmd, 1, address);
            WriteValueToMessage(writeCmd, 3, 37);
            // Both parts are cut to a byte: 0x1234 goes out as 0x12 and 0x34, and -1 as 0xFF and
            // 0xFF.
            WriteValueToMessage(writeCmd, 5, (byte)(speedRef >> 8));
            WriteValueToMessage(writeCmd, 7, (byte)(speedRef & 0xFF));
            byte[] checkValue = Get_Checksum(writeCmd, 1, writeCmd.GetUpperBound(0));
            writeCmd[9] = checkValue[0];
            writeCmd[10] = checkValue[1];
            writeCmd[11] = (byte)CMD_ENDFLAG;

            DriveComms.commResult commState = WriteToDriveAndGetReply(writeCmd, out dataFromDrive, sendSyncMsg, 4);

            if (dataFromDrive != null)
            {
                // Running and tripped are tested first here, so 0x11 gives 1, where
                // ReadDriveStatusAndControlRegisters gives 3.
                int tmpData1 = ReadValueFromMessage(dataFromDrive, 5);
                //0: undefined
                //1: Running 
                //2: Tripped 
                //3: Standby 
                //4: Foldback 
                //5: AutoTune 
                //6: Overload 
                if ((tmpData1 & 0X0001) > 0)
                {
                    driveStatus[0] = 0X0001;
                }
                else if ((tmpData1 & 0X0002) > 0)
                {
                    driveStatus[0] = 0X0002;
                }
                else if ((tmpData1 & 0X0008) > 0)
                {
                    driveStatus[0] = 0X0004;
                }
                else if ((tmpData1 & 0X0010) > 0)
                {
                    driveStatus[0] = 0X0003;
                }
                else if ((tmpData1 & 0x0020) > 0)
                {
                    driveStatus[0] = 0X0005;
                }
                else if ((tmpData1 & 0x0040) > 0)
                {
                    driveStatus[0] = 0X0006;
                }
                //bit 7
                else if ((tmpData1 & 0x0080) > 0)
                {
                    driveStatus[0] = 0x0007;
                }
                else
                {
                    driveStatus[0] = 0X0000;
                }

                driveStatus[1] = ReadValueFromMessage(dataFromDrive, 7);//PD034

                int tmpValue = ReadValueFromMessage(dataFromDrive, 9);//PD035
                driveStatus[2] = tmpValue & 0x001F;
                driveStatus[3] = tmpValue >> 6;
                driveStatus[5] = (ReadValueFromMessage(dataFromDrive, 11) << 8) +
                    ReadValueFromMessage(dataFromDrive, 13);
                driveStatus[4] = ReadValueFromMessage(dataFromDrive, 15);//PD037
                driveStatus[6] = (ReadValueFromMessage(dataFromDrive, 19) << 8) +
                    ReadValueFromMessage(dataFromDrive, 21);
                driveStatus[7] = (ReadValueFromMessage(dataFromDrive, 27) << 8) +
                    ReadValueFromMessage(dataFromDrive, 29);
                driveStatus[8] = (ReadValueFromMessage(dataFromDrive, 31) << 8) +
                    ReadValueFromMessage(dataFromDrive, 33);
                driveStatus[9] = ReadValueFromMessage(dataFromDrive, 35);
            }

            return commState;
        }
        /// <summary>
        /// Sends the same command 37 as DownloadSpeedRef1, but decodes the reply in the display
        /// layout of DriveDisplayRequest, with entry 1 turned from the raw speed reference into a
        /// scaled value.
        /// </summary>
        public override DriveComms.commResult DownloadSpeedRef2(DriveComms.targetDevice target, int address, int speedRef, out int[] DisplayValue, bool? sendSyncMsg)
        {
            DisplayValue = new int[14];
            byte[] writeCmd = new byte[12];
            byte[] dataFromDrive = new byte[50];

            writeCmd[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(writeCmd, 1, address);
            WriteValueToMessage(writeCmd, 3, 37);
            WriteValueToMessage(writeCmd, 5, (byte)(speedRef >> 8));
            WriteValueToMessage(writeCmd, 7, (byte)(speedRef & 0xFF));
            byte[] checkValue = Get_Checksum(writeCmd, 1, writeCmd.GetUpperBound(0));
            writeCmd[9] = checkValue[0];
            writeCmd[10] = checkValue[1];
            writeCmd[11] = (byte)CMD_ENDFLAG;

            DriveComms.commResult commState = WriteToDriveAndGetReply(writeCmd, out dataFromDrive, sendSyncMsg, 4);

            if (dataFromDrive != null)
            {
                DisplayValue[0] = (ReadValueFromMessage(dataFromDrive, 5) << 8) + ReadValueFromMessage(dataFromDrive, 7);
                int speedref = (ReadValueFromMessage(dataFromDrive, 9) << 8) + ReadValueFromMessage(dataFromDrive, 11);
                int shiftbit = ReadValueFromMessage(dataFromDrive, 13);
                int PoleNmbr = ReadValueFromMessage(dataFromDrive, 15);
                // The reference is shifted left by shiftbit, then divided by the pole number; a
                // pole number of 0 multiplies by 10/6 instead, which also keeps a division by zero
                // out of the path. With 300 and shift 2, pole 4 gives 300 and pole 0 gives 2000.
                if (PoleNmbr==0)
                {
                    DisplayValue[1] = (speedref << shiftbit) * 10 / 6;
                }
                else
                {
                    DisplayValue[1] = (speedref << shiftbit) / PoleNmbr;
                }
                DisplayValue[9] = PoleNmbr;
                DisplayValue[10] = shiftbit;
                DisplayValue[2] = (ReadValueFromMessage(dataFromDrive, 17) << 8) + ReadValueFromMessage(dataFromDrive, 19);
                DisplayValue[3] = (ReadValueFromMessage(dataFromDrive, 21) << 8) + ReadValueFromMessage(dataFromDrive, 23);
                DisplayValue[4] = ReadValueFromMessage(dataFromDrive, 25);
                DisplayValue[8] = ReadValueFromMessage(dataFromDrive, 27);
                DisplayValue[6] = (ReadValueFromMessage(dataFromDrive, 29) << 8) + ReadValueFromMessage(dataFromDrive, 31);
                DisplayValue[7] = (ReadValueFromMessage(dataFromDrive, 33) << 8) + ReadValueFromMessage(dataFromDrive, 35);
            }
            return commState;
        }

        /// <summary>
        /// Waits about 120 ms for an 18-character sync frame that starts with '#', has '2' at index
        /// 1 and ends with 0x0D, and returns true on the first one. The port is opened if needed
        /// and its input buffer emptied first; any exception gives false. Callers use the result to
        /// choose between relying on the link's sync frames and sending their own.
        /// </summary>
        public override bool ListenForSyncMessage()
        {
            // Try recieving a sync message
            bool syncMessageReceived = false;
            string readFromPortString = "";
            bool readStart = false;
            bool readEnd = false;
            int syncStartTimeM = Environment.TickCount;
            try
            {
                if (!serialPort.IsOpen)
                {
                    serialPort.Open();
                }
                // Emptying the buffer means only frames that begin arriving after this point can
                // match.
                if(serialPort.IsOpen)
                    serialPort.DiscardInBuffer();
            }
            catch
            {
                return false;
            }
            int starttimeM = Environment.TickCount;
            int endtimeM = starttimeM + 120;//120ms
            try
            {
                // Can run while WriteToDriveAndGetReply already holds this lock; the same thread
                // simply re-enters it.
                lock (serialPort)
                {
                    while (Environment.TickCount < endtimeM)
                    {
                        try
                        {
                            byte[] readByte = new byte[1];
                            if (serialPort.BytesToRead > 0 && serialPort.Read(readByte, 0, 1) >= 1)
                            {
                                // Each '#' restarts collection and the 20 ms frame timer.
                                if (P2_SYNMESS_HEAD == readByte[0])
                                {
                                    readStart = true;
                                    syncStartTimeM = Environment.TickCount;
                                    readFromPortString = "";
                                }
                                if (readStart)
                                {
                                    readFromPortString += (char)readByte[0];
                                    // A frame that takes more than 20 ms from its '#' is given up,
                                    // and the next '#' starts afresh.
                                    if (Environment.TickCount - syncStartTimeM > 20)
                                    {
                                        readFromPortString = "";
                                        readStart = false;
                                        readEnd = false;
                                    }
                                    if (P2_SYNMESS_END == readByte[0])
                                    {
                                        readEnd = true;
                                    }
                                    if (readEnd)
                                    {
                                        // Anything other than an exact 18-character frame with the
                                        // device mark is dropped, and listening continues until
                                        // the window ends.
                                        if (readFromPortString.Length == P2_SYNMESS_LENGTH)
                                        {
                                            if (readFromPortString[1] == P2_SYNMESS_DEVICEMARK)
                                            {
                                                syncMessageReceived = true;
                                                return syncMessageReceived;
                                            }
                                            else
                                            {
                                                readFromPortString = "";
                                                readStart = false;
                                                readEnd = false;
                                            }
                                        }
                                        else
                                        {
                                            readFromPortString = "";
                                            readStart = false;
                                            readEnd = false;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                            return false;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }

            // False here means no matching frame arrived within the 120 ms window.
            return syncMessageReceived;
        }

        /// <summary>
        /// Writes the 18-byte sync frame straight to the port; WriteToDriveAndGetReply calls it
        /// while holding the port lock.
        /// </summary>
        protected override void SendSyncMsg()
        {
            serialPort.Write(P2_SYNMESS_CONTENT, 0, P2_SYNMESS_CONTENT.Length);
        }

        /// <summary>
        /// Sends one 42-byte PLC frame: command 42 for a drive or 246 for the other target, with
        /// 255 at 5 and the sixteen data fields from 7 to 37 zeroed. The result is returned as it
        /// comes.
        /// </summary>
        public override DriveComms.commResult ErasePlcInDrive(DriveComms.targetDevice target, int address, bool? sendSyncMsg)
        {
            byte[] writeCmd = new byte[42];
            byte[] dataFromDrive = new byte[50];
            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;
            if (sendSyncMsg == null)
            {
                sendSyncMsg = !ListenForSyncMessage();
            }
            if (target == DriveComms.targetDevice.DRIVE)
            {
                writeCmd[0] = (byte)CMD_STARTFLAG;
                WriteValueToMessage(writeCmd, 3, 42);
            }
            else
            {
                writeCmd[0] = (byte)CMD_STARTFLAG_OPTISTICK;
                WriteValueToMessage(writeCmd, 3, 246);
            }
            // The caller's address goes in for both targets here, where most other methods write
            // 0xFF for the other target.
            WriteValueToMessage(writeCmd, 1, address);
            System.Windows.Forms.Application.DoEvents();
            WriteValueToMessage(writeCmd, 5, 255);
            WriteValueToMessage(writeCmd, 7, 0);
            WriteValueToMessage(writeCmd, 9, 0);
            WriteValueToMessage(writeCmd, 11, 0);
            WriteValueToMessage(writeCmd, 13, 0);
            WriteValueToMessage(writeCmd, 15, 0);
            WriteValueToMessage(writeCmd, 17, 0);
            WriteValueToMessage(writeCmd, 19, 0);
            WriteValueToMessage(writeCmd, 21, 0);
            WriteValueToMessage(writeCmd, 23, 0);
            WriteValueToMessage(writeCmd, 25, 0);
            WriteValueToMessage(writeCmd, 27, 0);
            WriteValueToMessage(writeCmd, 29, 0);
            WriteValueToMessage(writeCmd, 31, 0);
            WriteValueToMessage(writeCmd, 33, 0);
            WriteValueToMessage(writeCmd, 35, 0);
            WriteValueToMessage(writeCmd, 37, 0);
            byte[] checkValue = Get_Checksum(writeCmd, 1, 38);
            writeCmd[39] = checkValue[0];
            writeCmd[40] = checkValue[1];
            writeCmd[41] = (byte)CMD_ENDFLAG;

            commState = WriteToDriveAndGetReply(writeCmd, out dataFromDrive, sendSyncMsg, 6);
            
            if (commResult.SUCCESS != commState)
            {
                return commState;
            }
            return commState;
        }

        /// <summary>
        /// Writes the program in rows of 16 bytes. Bytes past the last full row are not sent. Error
        /// code 0x12 moves on to the next row, allowing up to 5 such replies in a row. Code 8 steps
        /// back to send the same row again, allowing up to 10 in a row.
        /// </summary>
        public override DriveComms.commResult WritePlcToDrive(DriveComms.targetDevice target, int address, byte[] plcCode, bool? sendSyncMsg, IProgressFeedback progress)
        {
            byte[] writeCmd = new byte[42];
            byte[] dataFromDrive = new byte[50];
            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;
            if (sendSyncMsg == null)
            {
                sendSyncMsg = !ListenForSyncMessage();
            }
            
            // progress must not be null; Maximum is the number of full 16-byte rows.
            progress.Minimum = 0;
            progress.Maximum = plcCode.Length / 16;

            if (target == DriveComms.targetDevice.DRIVE)
            {
                writeCmd[0] = (byte)CMD_STARTFLAG;
                WriteValueToMessage(writeCmd, 3, 42);
            }
            else
            {
                writeCmd[0] = (byte)CMD_STARTFLAG_OPTISTICK;
                WriteValueToMessage(writeCmd, 3, 246);
            }
            // Frame setup shared by all rows: start flag and command depend on the target, and the
            // caller's address is used for both.
            WriteValueToMessage(writeCmd, 1, address);
            // backCounter counts code-8 resends in a row. skipRowCounter counts code-0x12 rows in
            // a row, allowed up to sendReplyCount. A SUCCESS clears both.
            int backCounter = 0;
            int skipRowCounter = 0;
            int sendReplyCount = 5;
            for (int row = 0; row < plcCode.Length / 16; row++)
            {
                System.Windows.Forms.Application.DoEvents();
                if (progress.Cancel)
                {
                    return DriveComms.commResult.NO_REPLY;
                }
 
                // Row number at 5 and the row's 16 bytes at 7 to 37, one field each, then checksum
                // at 39 and 40 and end flag at 41.
                WriteValueToMessage(writeCmd, 5, row);
                WriteValueToMessage(writeCmd, 7, plcCode[16 * row]);
                WriteValueToMessage(writeCmd, 9, plcCode[16 * row + 1]);
                WriteValueToMessage(writeCmd, 11, plcCode[16 * row + 2]);
                WriteValueToMessage(writeCmd, 13, plcCode[16 * row + 3]);
                WriteValueToMessage(writeCmd, 15, plcCode[16 * row + 4]);
                WriteValueToMessage(writeCmd, 17, plcCode[16 * row + 5]);
                WriteValueToMessage(writeCmd, 19, plcCode[16 * row + 6]);
                WriteValueToMessage(writeCmd, 21, plcCode[16 * row + 7]);
                WriteValueToMessage(writeCmd, 23, plcCode[16 * row + 8]);
                WriteValueToMessage(writeCmd, 25, plcCode[16 * row + 9]);
                WriteValueToMessage(writeCmd, 27, plcCode[16 * row + 10]);
                WriteValueToMessage(writeCmd, 29, plcCode[16 * row + 11]);
                WriteValueToMessage(writeCmd, 31, plcCode[16 * row + 12]);
                WriteValueToMessage(writeCmd, 33, plcCode[16 * row + 13]);
                WriteValueToMessage(writeCmd, 35, plcCode[16 * row + 14]);
                WriteValueToMessage(writeCmd, 37, plcCode[16 * row + 15]);
                byte[] checkValue = Get_Checksum(writeCmd, 1, 38);
                writeCmd[39] = checkValue[0];
                writeCmd[40] = checkValue[1];
                writeCmd[41] = (byte)CMD_ENDFLAG;

                commState = WriteToDriveAndGetReply(writeCmd, out dataFromDrive, sendSyncMsg, 6);
                if (DriveComms.commResult.ERROR_REPLY == commState)
                {
                    char returnCode = ReadValueFromMessage(dataFromDrive, 5);
                    // Code 0x12 does not resend: the loop goes on to the next row, and the sixth
                    // such reply in a row returns ERROR_REPLY.
                    if (returnCode == 0X0012)
                    {
                        skipRowCounter++;
                        if (skipRowCounter > sendReplyCount)
                        {
                            return commState;
                        }
                    }
                    else if (returnCode == 0X0008)
                    {

                        // The row is stepped back on every code 8, so the same row is sent again
                        // until the limit below is reached.
                        if (backCounter <= 10)
                        {
                            row--;
                        }
                        // Trace: code-8 replies 1 to 10 in a row each step back. The eleventh also
                        // steps back, lifts backCounter to 11 and returns ERROR_REPLY.
                        backCounter++;
                        if (backCounter > 10)
                        {

                            return commState;
                        }
                    }
                    else
                    {
                        return commState;
                    }
                }
                else if (DriveComms.commResult.NO_REPLY == commState)
                {
                    return commState;
                }
                else if (DriveComms.commResult.SUCCESS == commState)
                {
                    backCounter = 0;
                    skipRowCounter = 0;
                }
                // After a step back, this shows the row about to be resent. Results not handled
                // above let the loop go on to the next row.
                progress.Current = row + 1;

            }

            // Returns the result of the last row sent, so a tolerated 0x12 on the final row comes
            // back as ERROR_REPLY. With fewer than 16 bytes, no row is sent and the initial
            // NO_REPLY is returned.
            return commState;
        }
        /// <summary>
        /// Probes for a PLC program by requesting row 0, using a 42-byte command-41 frame for a
        /// drive or a 10-byte command-245 frame for the other target. SUCCESS sets plc true and
        /// plcLocked false. An error reply with code 21 sets both true. Any other error code or
        /// result sets both false.
        /// </summary>
        public override DriveComms.commResult HasPlc(DriveComms.targetDevice target, int address, out bool plc, out bool plcLocked)
        {
            byte[] writeCmd = new byte[42];
            byte[] plcCode = new byte[10];
            byte[] dataFromDrive = new byte[50];
            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;
            if (target == DriveComms.targetDevice.DRIVE)
            {
                writeCmd[0] = (byte)CMD_STARTFLAG;
                WriteValueToMessage(writeCmd, 3, 41);
                WriteValueToMessage(writeCmd, 1, address);
                WriteValueToMessage(writeCmd, 5, 0);
                WriteValueToMessage(writeCmd, 7, 0);
                WriteValueToMessage(writeCmd, 9, 0);
                WriteValueToMessage(writeCmd, 11, 0);
                WriteValueToMessage(writeCmd, 13, 0);
                WriteValueToMessage(writeCmd, 15, 0);
                WriteValueToMessage(writeCmd, 17, 0);
                WriteValueToMessage(writeCmd, 19, 0);
                WriteValueToMessage(writeCmd, 21, 0);
                WriteValueToMessage(writeCmd, 23, 0);
                WriteValueToMessage(writeCmd, 25, 0);
                WriteValueToMessage(writeCmd, 27, 0);
                WriteValueToMessage(writeCmd, 29, 0);
                WriteValueToMessage(writeCmd, 31, 0);
                WriteValueToMessage(writeCmd, 33, 0);
                WriteValueToMessage(writeCmd, 35, 0);
                WriteValueToMessage(writeCmd, 37, 0);
                byte[] checkValue = Get_Checksum(writeCmd, 1, 38);
                writeCmd[39] = checkValue[0];
                writeCmd[40] = checkValue[1];
                writeCmd[41] = (byte)CMD_ENDFLAG;

                // Passing null leaves the sync choice to the send call instead of deciding it
                // here.
                commState = WriteToDriveAndGetReply(writeCmd, out dataFromDrive, null, 6);
            }
            else
            {
                // The short frame for the other target reuses the array named plcCode. It carries
                // the caller's address and row 0 at 5, with checksum at 7 and 8.
                plcCode[0] = (byte)CMD_STARTFLAG_OPTISTICK;
                WriteValueToMessage(plcCode, 3, 245);
                WriteValueToMessage(plcCode, 1, address);
                WriteValueToMessage(plcCode, 5, 0);
                byte[] checkValue = Get_Checksum(plcCode, 1, 6);
                plcCode[7] = checkValue[0];
                plcCode[8] = checkValue[1];
                plcCode[9] = (byte)CMD_ENDFLAG;

                commState = WriteToDriveAndGetReply(plcCode, out dataFromDrive, null, 6);
            }
            if (DriveComms.commResult.SUCCESS == commState)
            {
                plc = true;
                plcLocked = false;
            }
            else if (commState == DriveComms.commResult.ERROR_REPLY)
            {
                // The error code sits at 5 of the error reply.
                int readState = ReadValueFromMessage(dataFromDrive, 5);
                if (readState == 21)
                {
                    plc = true;
                    plcLocked = true;
                }
                else
                {
                    plc = false;
                    plcLocked = false;
                }
            }
            else
            {
                plc = false;
                plcLocked = false;
            }
            return commState;
        }
        /// <summary>
        /// Reads a fixed 2048-byte PLC image as 128 rows of 16 bytes, with command 41 for a drive
        /// or 245 for the other target (address 0xFF). Each row frame carries its row number at 5
        /// and zeroed data fields, and the reply's 16 bytes at 7, 9 and so on up to 37 fill
        /// plcCode. Any result other than SUCCESS, or a cancel (NO_REPLY), ends the call and leaves
        /// the remaining rows zero. progress must not be null.
        /// </summary>
        public override DriveComms.commResult ReadPlcFromDrive(DriveComms.targetDevice target, int address, out byte[] plcCode, bool? sendSyncMsg, IProgressFeedback progress)
        {
            plcCode = new byte[2048];
            byte[] sendCmd = new byte[42];
            byte[] dataFromDrive = new byte[50];
            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;
            if (sendSyncMsg == null)
            {
                sendSyncMsg = !ListenForSyncMessage();
            }
            
            
            progress.Minimum = 0;
            progress.Maximum = plcCode.Length / 16;

            if (target == DriveComms.targetDevice.DRIVE)
            {
                sendCmd[0] = (byte)CMD_STARTFLAG;
                WriteValueToMessage(sendCmd, 1, address);
                WriteValueToMessage(sendCmd, 3, 41);
            }
            else
            {
                sendCmd[0] = (byte)CMD_STARTFLAG_OPTISTICK;
                WriteValueToMessage(sendCmd, 1, 0XFF);
                WriteValueToMessage(sendCmd, 3, 245);
            }
            for (int row = 0; row < plcCode.Length / 16; row++)
            {
                System.Windows.Forms.Application.DoEvents();
                if (progress.Cancel)
                {
                    return DriveComms.commResult.NO_REPLY;
                }
                WriteValueToMessage(sendCmd, 5, row);
                WriteValueToMessage(sendCmd, 7, 0);
                WriteValueToMessage(sendCmd, 9, 0);
                WriteValueToMessage(sendCmd, 11, 0);
                WriteValueToMessage(sendCmd, 13, 0);
                WriteValueToMessage(sendCmd, 15, 0);
                WriteValueToMessage(sendCmd, 17, 0);
                WriteValueToMessage(sendCmd, 19, 0);
                WriteValueToMessage(sendCmd, 21, 0);
                WriteValueToMessage(sendCmd, 23, 0);
                WriteValueToMessage(sendCmd, 25, 0);
                WriteValueToMessage(sendCmd, 27, 0);
                WriteValueToMessage(sendCmd, 29, 0);
                WriteValueToMessage(sendCmd, 31, 0);
                WriteValueToMessage(sendCmd, 33, 0);
                WriteValueToMessage(sendCmd, 35, 0);
                WriteValueToMessage(sendCmd, 37, 0);
                byte[] checkValue = Get_Checksum(sendCmd, 1, 38);
                sendCmd[39] = checkValue[0];
                sendCmd[40] = checkValue[1];
                sendCmd[41] = (byte)CMD_ENDFLAG;

                commState = WriteToDriveAndGetReply(sendCmd, out dataFromDrive, sendSyncMsg,6);
                if (DriveComms.commResult.SUCCESS != commState)
                {
                    return commState;
                }
                for (int i = 0; i < 16; i++)
                {
                    // Row 5, byte 3 comes from field 13 of its reply and lands at index 83.
                    plcCode[16 * row + i] = (byte)ReadValueFromMessage(dataFromDrive, i * 2 + 7);
                }

                // Current is the row just read, so it ends at 127 against a Maximum of 128.
                progress.Current = row;

            }

            return commState;
        }

        /// <summary>
        /// Sends code 1 through CommandMessage, which must assign the out error code, so the
        /// earlier 0 is overwritten.
        /// </summary>
        public override DriveComms.commResult StartDrive(int address, bool? sendSyncMsg, out int errorCode)
        {
            errorCode = 0;
            return CommandMessage(address, 1, sendSyncMsg, out errorCode);
        }

        /// <summary>
        /// Sends code 2 through CommandMessage.
        /// </summary>
        public override DriveComms.commResult StopDrive(int address, bool? sendSyncMsg, out int errorCode)
        {
            errorCode = 0;
            return CommandMessage(address, 2, sendSyncMsg, out errorCode);
        }

        /// <summary>
        /// Sends code 3 through CommandMessage.
        /// </summary>
        public override DriveComms.commResult ResetDrive(int address, bool? sendSyncMsg, out int errorCode)
        {
            errorCode = 0;
            return CommandMessage(address, 3, sendSyncMsg, out errorCode);
        }
        /// <summary>
        /// Sends code 43 with the sync choice left open (null); the error code is discarded.
        /// </summary>
        public override DriveComms.commResult FactoryDefaultDrive(int address)
        {
            int errorCode=0;
            return CommandMessage(address, 43, null, out errorCode);
        }
        /// <summary>
        /// Sends code 4 with the sync choice left open (null); the error code is discarded.
        /// </summary>
        public override DriveComms.commResult UserDefaultDrive(int address)
        {
            int errorCode = 0;
            return CommandMessage(address, 4, null, out errorCode);
        }
        
        /// <summary>
        /// Sends a 16-bit speed with command 10 in a 12-byte frame: high part at 5, low part at 7,
        /// checksum at 9 and 10, end flag at 11. Only the result is returned.
        /// </summary>
        public override DriveComms.commResult SetDriveSpeed(int address, int scaledRpmSpeed, bool? sendSyncMsg)
        {
            byte[] P2CmdGetTripPlusStatus = new byte[12];
            byte[] P2CmdReply = new byte[50];

            P2CmdGetTripPlusStatus[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(P2CmdGetTripPlusStatus, 1, address);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 3, 10);
            // The cast to ushort turns a negative speed into its two's-complement form: -100
            // becomes 65436, sent as 255 and 156.
            WriteValueToMessage(P2CmdGetTripPlusStatus, 5, (ushort)scaledRpmSpeed / 256);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 7, (ushort)scaledRpmSpeed % 256);
            byte[] checkValue = Get_Checksum(P2CmdGetTripPlusStatus, 1, P2CmdGetTripPlusStatus.GetUpperBound(0));
            P2CmdGetTripPlusStatus[9] = checkValue[0];
            P2CmdGetTripPlusStatus[10] = checkValue[1];
            P2CmdGetTripPlusStatus[11] = (byte)CMD_ENDFLAG;

            DriveComms.commResult commState = WriteToDriveAndGetReply(P2CmdGetTripPlusStatus, out P2CmdReply, sendSyncMsg, 4);

            return commState;
        }
        
        /// <summary>
        /// Sends one scope command (45) with its trigger and sampling settings and four channel
        /// indices, and on SUCCESS returns eight values from the reply. A successful reply is also
        /// checked character by character and turned into ERROR_REPLY if any checked character is
        /// not an uppercase hex digit.
        /// </summary>
        public override DriveComms.commResult ScopeDataTransfer(int address, int scopeSubCommand, int scopeCommand, 
            int triggerMode, int triggerSlope, short triggerLevel, 
            int tripCode, int digitalInput, int sampleTime, int preTrigger, int[] channelIndex, 
            out int[] channelData, bool? sendSyncMsg)
        {
            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;
            channelData = new int[8];
            byte[] P2CmdGetTripPlusStatus = new byte[40];
            byte[] P2CmdReply = new byte[50];

            if (sendSyncMsg == null)
            {
                sendSyncMsg = !ListenForSyncMessage();
            }
            
            // 40-byte frame: sub-command at 5, command at 7, trigger mode at 9, slope at 11, level
            // at 13/15, trip code at 17, digital input at 19, sample time at 21/23, pre-trigger at
            // 25/27, channel indices at 29 to 35, checksum at 37 and 38, end flag at 39.
            // channelIndex needs at least four entries.
            P2CmdGetTripPlusStatus[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(P2CmdGetTripPlusStatus, 1, address);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 3, 45);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 5, scopeSubCommand);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 7, scopeCommand);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 9, triggerMode);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 11, triggerSlope);
            // The signed level goes out as two's complement: -2 becomes 255 and 254.
            WriteValueToMessage(P2CmdGetTripPlusStatus, 13, ((ushort)triggerLevel /256));
            WriteValueToMessage(P2CmdGetTripPlusStatus, 15, ((ushort)triggerLevel % 256));
            WriteValueToMessage(P2CmdGetTripPlusStatus, 17, tripCode);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 19, digitalInput);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 21, sampleTime / 256);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 23, sampleTime % 256);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 25, preTrigger / 256);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 27, preTrigger % 256);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 29, channelIndex[0]);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 31, channelIndex[1]);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 33, channelIndex[2]);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 35, channelIndex[3]);
            byte[] checkValue = Get_Checksum(P2CmdGetTripPlusStatus, 1, 36);
            P2CmdGetTripPlusStatus[37] = checkValue[0];
            P2CmdGetTripPlusStatus[38] = checkValue[1];
            P2CmdGetTripPlusStatus[39] = (byte)CMD_ENDFLAG;


            commState = WriteToDriveAndGetReply(P2CmdGetTripPlusStatus, out P2CmdReply, sendSyncMsg,6);
            if (commState == DriveComms.commResult.SUCCESS)
            {
                // Characters 1 to Length-4 are checked; the start flag and the last three
                // characters (checksum and end flag) are not.
                for (int i = 1; i < P2CmdReply.Length-3; i++)
                {
                    //0~9 ascii 0x30~0x39
                    //A~F ascii 0x41~0x46
                    if ((P2CmdReply[i] <0x30)||(P2CmdReply[i]>0x46)|| ((P2CmdReply[i] > 0x39) && (P2CmdReply[i]<0x41)))
                    {
                        return DriveComms.commResult.ERROR_REPLY;
                    }
                }
                // [0] and [1] are single fields, [2] is an unsigned 16-bit word from 11/13, and
                // [3] to [7] are signed 16-bit words; fields 31 and 33 are not read.
                channelData[0] = ReadValueFromMessage(P2CmdReply, 7);
                channelData[1] = ReadValueFromMessage(P2CmdReply, 9);
                channelData[2] = ReadValueFromMessage(P2CmdReply, 11) << 8;
                channelData[2] += ReadValueFromMessage(P2CmdReply, 13);
                channelData[3] = ReadValueFromMessage(P2CmdReply, 15) << 8;
                channelData[3] += ReadValueFromMessage(P2CmdReply, 17);
                // The short cast sign-extends, so 0xFFFE becomes -2.
                channelData[3] = (short)channelData[3];
                channelData[4] = ReadValueFromMessage(P2CmdReply, 19) << 8;
                channelData[4] += ReadValueFromMessage(P2CmdReply, 21);
                channelData[4] = (short)channelData[4];
                channelData[5] = ReadValueFromMessage(P2CmdReply, 23) << 8;
                channelData[5] += ReadValueFromMessage(P2CmdReply, 25);
                channelData[5] = (short)channelData[5];
                channelData[6] = ReadValueFromMessage(P2CmdReply, 27) << 8;
                channelData[6] += ReadValueFromMessage(P2CmdReply, 29);
                channelData[6] = (short)channelData[6];
                channelData[7] = ReadValueFromMessage(P2CmdReply, 35) << 8;
                channelData[7] += ReadValueFromMessage(P2CmdReply, 37);
                channelData[7] = (short)channelData[7];

            }
            return commState;
        }

        /// <summary>
        /// Asks for one block of triggered samples: command 45 with channel at 5, index at 7 and
        /// every later field zero. It returns eight signed 16-bit values only when the reply echoes
        /// the requested index at 7; otherwise the result becomes NO_REPLY and outData stays zero.
        /// </summary>
        public override DriveComms.commResult ReadTriggeredChannelData(int address, int channel, int index, out int[] outData, bool? sendSyncMsg)
        {
            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;
            outData = new int[8];
            byte[] P2CmdGetTripPlusStatus = new byte[40];
            byte[] P2CmdReply = new byte[50];

            if (sendSyncMsg == null)
            {
                sendSyncMsg = !ListenForSyncMessage();
            }
            
            P2CmdGetTripPlusStatus[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(P2CmdGetTripPlusStatus, 1, address);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 3, 45);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 5, channel);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 7, index);
            // Zeroes fields 9 to 35; positions 37 to 39 are filled with checksum and end flag
            // below.
            for (int value = 9; value < P2CmdGetTripPlusStatus.Length - 3; value += 2)
            {
                WriteValueToMessage(P2CmdGetTripPlusStatus, value, 0);
            }
            byte[] checkValue = Get_Checksum(P2CmdGetTripPlusStatus, 1, 36);
            P2CmdGetTripPlusStatus[37] = checkValue[0];
            P2CmdGetTripPlusStatus[38] = checkValue[1];
            P2CmdGetTripPlusStatus[39] = (byte)CMD_ENDFLAG;


            commState = WriteToDriveAndGetReply(P2CmdGetTripPlusStatus, out P2CmdReply, sendSyncMsg, 6);
            string replyStr = Encoding.ASCII.GetString(P2CmdGetTripPlusStatus);
            int startSite = 9;
            if (commState == DriveComms.commResult.SUCCESS)
            {
                int returnIndex = ReadValueFromMessage(P2CmdReply, 7);
                if (returnIndex == index)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        // Value i is the word at 9+4i and 11+4i: value 0 comes from 9 and 11,
                        // value 7 from 37 and 39. 0x8000 becomes -32768.
                        outData[i] = ReadValueFromMessage(P2CmdReply, startSite + 4 * i) << 8;
                        outData[i] += ReadValueFromMessage(P2CmdReply, startSite+2+ 4 * i);
                        outData[i] = (short)outData[i];
                    }
                }
                else
                {
                    commState = DriveComms.commResult.NO_REPLY;
                }
            }
            return commState;
        }

        /// <summary>
        /// Sub-command 255 at 5, with every later field zero, asks for the trigger settings. On
        /// SUCCESS, seventeen single fields from 7 to 39 fill outData, each passed through a short
        /// cast.
        /// </summary>
        public override DriveComms.commResult ReadTriggeredSetting(int address, out int[] outData, bool? sendSyncMsg)
        {
            DriveComms.commResult commState = DriveComms.commResult.NO_REPLY;
            outData = new int[17];
            byte[] P2CmdGetTripPlusStatus = new byte[40];
            byte[] P2CmdReply = new byte[50];

            if (sendSyncMsg == null)
            {
                sendSyncMsg = !ListenForSyncMessage();
            }
            
            P2CmdGetTripPlusStatus[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(P2CmdGetTripPlusStatus, 1, address);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 3, 45);
            WriteValueToMessage(P2CmdGetTripPlusStatus, 5, 255);
            for (int value = 7; value < P2CmdGetTripPlusStatus.Length - 3; value += 2)
            {
                WriteValueToMessage(P2CmdGetTripPlusStatus, value, 0);
            }
            byte[] checkValue = Get_Checksum(P2CmdGetTripPlusStatus, 1, 36);
            P2CmdGetTripPlusStatus[37] = checkValue[0];
            P2CmdGetTripPlusStatus[38] = checkValue[1];
            P2CmdGetTripPlusStatus[39] = (byte)CMD_ENDFLAG;


            commState = WriteToDriveAndGetReply(P2CmdGetTripPlusStatus, out P2CmdReply, sendSyncMsg, 6);
            string replyStr = Encoding.ASCII.GetString(P2CmdGetTripPlusStatus);
            int startSite = 7;
            if (commState == DriveComms.commResult.SUCCESS)
            {
                for (int i = 0; i < 17; i++)
                {
                    outData[i] = ReadValueFromMessage(P2CmdReply, startSite + 2 * i);
                    outData[i] = (short)outData[i];
                }
            }
            return commState;
        }

        /// <summary>
        /// Sends CurCmd and waits for a matching reply, up to maxNumAttempts times, holding the
        /// serialPort lock at raised thread priority. A reply whose characters 1 to compareRange
        /// equal the command's gives SUCCESS. A reply that echoes the address at 1 and 2 with 'F'
        /// 'F' at 3 and 4 gives ERROR_REPLY, and reply then holds it so callers can read the error
        /// code at 5. A port that cannot be opened gives COMMS_LOSS; anything else ends as NO_REPLY
        /// with reply set to null.
        /// </summary>
        public override DriveComms.commResult WriteToDriveAndGetReply(byte[] CurCmd, out byte[] reply, bool? sendSyncMsg, int maxNumAttempts, int compareRange)
        {
            // Try opening serial port
            try
            {
                // Opening the port here lets callers skip an explicit open; a failure to open is
                // reported as COMMS_LOSS, not NO_REPLY.
                if (!serialPort.IsOpen)
                {
                    serialPort.Open();
                }
                
            }
            catch
            {
                reply = null;
                return DriveComms.commResult.COMMS_LOSS;
            }

            
            if (!serialPort.IsOpen)
            {
                reply = null;
                return DriveComms.commResult.COMMS_LOSS;
            }
            // Replies to drive frames open with REPLY_STARTFLAG, and replies to frames with the
            // other target's start flag open with that target's reply flag. Any other first byte
            // falls back to REPLY_STARTFLAG.
            char replyFlag = REPLY_STARTFLAG;

            if (CurCmd[0] == CMD_STARTFLAG)// Send command message -> "("
            {
                replyFlag = REPLY_STARTFLAG; //")"
            }
            else if (CurCmd[0] == CMD_STARTFLAG_OPTISTICK)
            {
                replyFlag =REPLY_STARTFLAG_OPTISTICK;
            }
            
            try
            {
                // Holding the lock for the whole exchange keeps other threads that lock on
                // serialPort from mixing their frames into this command and its reply.
                lock (serialPort)
                {
                    try
                    {
                        // Raised for the exchange and put back to Normal in the finally block,
                        // even when an exception ends it.
                        Thread.CurrentThread.Priority = ThreadPriority.Highest;
                        // Decided once, so every attempt uses the same mode.
                        if (sendSyncMsg == null)
                        {
                            sendSyncMsg = !ListenForSyncMessage();
                        }
                        bool compareResult = true;
                        int charcheck = 0;
                        int i = 0;
                        // The post-increment test runs the body maxNumAttempts times; 0 or less
                        // sends nothing and ends in NO_REPLY.
                        while (i++ < maxNumAttempts)
                        {
                            
                            bool? autoSendBol = sendSyncMsg;
                            // Own-sync mode: send a sync frame, pause 8 ms, empty the input, send
                            // the command, pause 20 ms, empty the input again, send a second sync
                            // frame, then read the reply within ReadMessage's 60 ms window.
                            if ((autoSendBol== true) && autoSendBol.HasValue)
                            {
                                SendSyncMsg();
                                Thread.Sleep(8);
                                serialPort.DiscardInBuffer();
                                serialPort.Write(CurCmd, 0, CurCmd.Length);

                                // Input received during this 20 ms pause is discarded before the
                                // second sync frame, so only bytes arriving after it can form the
                                // reply.
                                Thread.Sleep(20);
                                string comReply = null;
                                serialPort.DiscardInBuffer();
                                SendSyncMsg();
                                comReply = ReadMessage(replyFlag);
                                // A null reply uses up the attempt, and the loop tries again.
                                if (comReply == null)
                                {
                                    reply = null;
                                }
                                else
                                {
                                    reply = new byte[comReply.Length];                                    
                                    for (int convertCh = 0; convertCh < comReply.Length;convertCh++ )
                                    {
                                        reply[convertCh] = (byte)comReply[convertCh];
                                    }

                                    compareResult = true;
                                    // Positions 1 to compareRange must match the command. With
                                    // compareRange 4 that covers address and command code, so a
                                    // reply with the same address and command passes whatever its
                                    // payload.
                                    for (charcheck = 0; charcheck < compareRange; charcheck++)// check sent cmd matches of received reply
                                    {
                                        if (comReply[charcheck + 1] != CurCmd[charcheck + 1])
                                        {
                                            compareResult = false;
                                        }
                                    }
                                    if (compareResult)// check sent cmd matches of received reply
                                    {
                                        return DriveComms.commResult.SUCCESS;
                                    }
                                    else
                                    {
                                        // A mismatch counts as an error reply only when the
                                        // address matches and positions 3 and 4 read 'F' 'F'; any
                                        // other mismatch starts another attempt.
                                        if (comReply[1] == CurCmd[1]
                                        && comReply[2] == CurCmd[2]
                                        && comReply[3] == (char)'F'
                                        && comReply[4] == (char)'F')
                                        {
                                            return DriveComms.commResult.ERROR_REPLY;
                                        }

                                    }
                                }
                            }
                            else
                            {
                                // Link-sync mode: wait for a sync frame, empty the input, send the
                                // command, wait for the next sync frame, and only then read the
                                // reply. If the first wait finds nothing within 120 ms, nothing is
                                // sent in this attempt; if the second finds nothing, the reply is
                                // not read.
                                if (ListenForSyncMessage())
                                {
                                    serialPort.DiscardInBuffer();
                                    serialPort.Write(CurCmd, 0, CurCmd.Length);

                                    // ListenForSyncMessage empties the input before it listens, so
                                    // only a reply arriving after that next sync frame can be
                                    // read.
                                    bool read = ListenForSyncMessage();
                                    if (read)
                                    {
                                        string comReply = null;
                                        comReply = ReadMessage(replyFlag);
                                        if (comReply == null)
                                        {
                                            reply = null;
                                        }
                                        else
                                        {
                                            reply = new byte[comReply.Length];
                                            for (int convertCh = 0; convertCh < comReply.Length; convertCh++)
                                            {
                                                reply[convertCh] = (byte)comReply[convertCh];
                                            }
                                        
                                            compareResult = true;
                                            for (charcheck = 0; charcheck < compareRange; charcheck++)// check sent cmd matches of received reply
                                            {
                                                if (comReply[charcheck + 1] != CurCmd[charcheck + 1])
                                                {
                                                    compareResult = false;
                                                    break;
                                                }
                                            }
                                            if (compareResult)// check sent cmd matches of received reply
                                            {
                                                return DriveComms.commResult.SUCCESS;
                                            }
                                            else
                                            {
                                                if (comReply[1] == CurCmd[1]
                                                && comReply[2] == CurCmd[2]
                                                && comReply[3] == (char)'F'
                                                && comReply[4] == (char)'F')
                                                {
                                                    return DriveComms.commResult.ERROR_REPLY;
                                                }

                                            }
                                        }
                                    
                                    }
                                }
                            }
                        }
                    }
                    catch
                    { }
                    finally
                    {
                        // Restored whether the exchange returned, failed or threw.
                        Thread.CurrentThread.Priority = ThreadPriority.Normal;
                    }
                    
                }
            }
            catch
            {

            }

            // Something went wrong
            reply = null;
            // Reached when attempts run out or an exception was swallowed; reply is set to null
            // even if a non-matching reply was read.
            return DriveComms.commResult.NO_REPLY;
        }

        

        /// <summary>
        /// Maps one 8-bit code to a Unicode character, treating converter as a flat list of pairs:
        /// converter[i] is the result and converter[i+1] the code it replaces. Codes outside 0x80
        /// to 0xBF, other than 0xD0, 0xD7 and 0xF7, come back unchanged. So does a code with no
        /// matching pair at or after the language's start position.
        /// </summary>
        private char ConvertASCcodeToUnicode(char ascode, int language, int[] converter)
        {
            //trans the AsCode into Unicode
            char code = ascode;
            // Start position in converter: 0 by default, 132 for language 10 and 144 for language
            // 8. Only pairs at or after it are searched, so language 8 with code 0x85 returns the
            // first pair from 144 on whose second entry is 0x85.
            int index = 0;//for english

            if (language == 10)//for turkey
            {
                index = 132;
            }
            else if(language == 8)//for china
            {
                index = 144;
            }
            if (ascode >= 0X0080 && ascode <= 0X00BF || ascode == 0X00D0 || ascode == 0X00D7 || ascode == 0X00F7)
            {
                // Steps two at a time, so converter needs an even length for converter[i+1] to
                // stay inside the array on the last step.
                for (int i = 0; i < converter.Length; i += 2)
                {
                    if (converter[i + 1] == ascode && i >= index)
                    {
                        code = (char)converter[i];
                        break;
                    }
                }
            }
            return code;
        }

        /// <summary>
        /// Saves or clears the user default set with the command-255 write that E3 drives take:
        /// value 0x1000 saves, 0x2000 clears.
        /// </summary>
        public override DriveComms.commResult SaveUserDefaultInDrive(int address, bool? sendSyncMsg)
        {
            // 0x1000 goes out as 16 in the high field and 0 in the low field, to group 0,
            // parameter 0, sub-parameter 255.
            return WriteSingleParam(DriveComms.targetDevice.DRIVE, address, 0, 0, 255, 0, 0x1000, sendSyncMsg);
        }

        public override DriveComms.commResult ClearUserDefaultInDrive(int address, bool? sendSyncMsg)
        {
            // Same write as SaveUserDefaultInDrive, with 0x2000 sent as 32 and 0.
            return WriteSingleParam(DriveComms.targetDevice.DRIVE, address, 0, 0, 255, 0, 0x2000, sendSyncMsg);
        }

        public override DriveComms.commResult WriteListCompletion(DriveComms.targetDevice target, int address, bool? sendSyncMsg)
        {
            // A command-9 write of 0 to group 0, parameter 255, sub-parameter 255 through
            // WriteListSingleParam.
            return WriteListSingleParam(target, address, 0, 255, 255, 0, sendSyncMsg);
        }

        public override DriveComms.commResult ReadDrivePresetSpeed(DriveComms.targetDevice target, int address, out int driveSpeed, bool? sendSyncMsg)
        {
            driveSpeed = 0;
            return commResult.NO_REPLY;
        }

        public override DriveComms.commResult ReadInterParams(int address, int index, out int paramValue, bool? sendSyncMsg)
        {
            paramValue = 0;
            return commResult.NO_REPLY;
        }

        public override DriveComms.commResult ResetVarialbesInDrive(int address, int cmd, bool? sendSyncMsg)
        {
            return commResult.ERROR_REPLY;
        }
    }
}
