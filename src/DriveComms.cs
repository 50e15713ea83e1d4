/*
 * Opens a serial port to a drive and talks to it in ASCII-hex frames with a complemented-sum
 * checksum, decoding hex fields from the replies. A frame is a start flag, the address as two hex
 * characters, a payload, two checksum characters and an end flag. Subclasses supply the flag
 * characters and the actual send/receive routine WriteToDriveAndGetReply, and the wrappers here
 * choose how many attempts it gets. The handshake and command methods build fixed frames, pass
 * them through those wrappers and turn reply fields into type codes or error codes. The
 * constructor opens the port, CommsError reports whether that failed, and Close clears the flag.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace DriveSupport
{
    /// <summary>
    /// Base for protocol variants: the abstract members below are the operations a concrete
    /// subclass must implement over the shared serial port.
    /// </summary>
    public abstract class DriveComms
    {
        #region Enum: Target Device
        public enum targetDevice
        {
            OPTISTICK = 0,
            DRIVE = 1,
            NEWSTICK = 2,
            COMPONENT = 3,
            BOOTLOADER = 4
        }

        #endregion Enum: Target Device

        #region Enum: Comms Results

        /// <summary>
        /// SUCCESS and ERROR_REPLY both mean the drive answered, so the retrying wrapper stops on
        /// either. NO_REPLY and COMMS_LOSS let it try again.
        /// </summary>
        public enum commResult
        {
            SUCCESS = 0,
            ERROR_REPLY = 1,
            NO_REPLY = 2,
            COMMS_LOSS = 3

        }

        #endregion Enum: Comms Results

        #region Enum: DriveStatuses
        public enum driveStatus
        {
            UNDEFINED = 0,
            STOPPED = 1,
            RUNNING = 2,
            STANDBY = 3,
            TRIPPED = 4,
            FOLDBACK = 5,
            AUTOTUNE = 6,
            OVERLOAD = 7,
            DRIVE_INHIBIT = 8
        };


        #endregion Enum: DriveStatuses

        #region Constants

        /// <summary>
        /// The handshakes and command messages here size their reply buffers with this value. The
        /// second handshake frame also sends it as a raw byte.
        /// </summary>
        protected const int MAX_REPLY_LENGTH = 50;
        protected const int MAX_COMMS_ATTEMPTS = 10;
        protected const int MIN_COMMS_ATTEMPTS = 3;
        protected const int SYNC_MAX_WAIT = 120;
        protected const int COMM_MAX_WAIT = 60;
        protected const int COMM_BT_MAX_WAIT = 240;

        /// <summary>
        /// Each subclass picks its own frame delimiters, so the builders in this class stay
        /// protocol-neutral. The OptiStick variants below are fixed characters, the same for every
        /// subclass.
        /// </summary>
        protected abstract char CMD_ENDFLAG
        {
            get;
        }
        protected abstract char CMD_STARTFLAG
        {
            get;
        }
        protected char CMD_STARTFLAG_OPTISTICK
        {
            get { return '+'; }
        }
        protected abstract char REPLY_STARTFLAG
        {
            get;
        }
        protected char REPLY_STARTFLAG_OPTISTICK
        {
            get { return ','; }
        }

        #endregion Constants

        #region Members

        /// <summary>
        /// Shared by every exchange. Subclasses read and write through this wrapper, and only this
        /// class opens and closes it.
        /// </summary>
        protected SerialPortWrapper serialPort;
        private bool commsError;

        #endregion Members

        #region Constructor and Cleanup

        /// <summary>
        /// Any exception from Open is caught rather than rethrown, so the object is always
        /// constructed. Callers should check CommsError before sending anything.
        /// </summary>
        public DriveComms(SerialPortWrapper port)
        {
            serialPort = port;
            commsError = false;
            try
            {
                port.Open();
            }
            catch
            {
                commsError = true;
                // Shows a notification with the message key and the port name. The port stays
                // closed.
                Notification.ShowMessage("CannotOpenSerialPort", serialPort.PortName);
            }
        }

        public bool CommsError
        {
            get
            {
                return commsError;
            }
        }

        /// <summary>
        /// Closing also clears commsError, so a failed instance reports no error after Close.
        /// </summary>
        public void Close()
        {
            serialPort.Close();
            commsError = false; // 恢复设置
        }

        /// <summary>
        /// Writees to drive and gets reply.
        /// </summary>
        /// <param name="CurCmd">The hexadecimal command array.</param>
        /// <param name="Reply">The reply.</param>
        /// <param name="sendSyncMsg">if set to <c>true</c> [send sync MSG].</param>
        /// <returns></returns>
        protected commResult WriteToDriveAndGetReply(byte[] CurCmd, out byte[] Reply, bool? sendSyncMsg, int checkRange)
        {
            // Runs up to two rounds of MAX_COMMS_ATTEMPTS tries each and returns the outcome of
            // the last round. For example, NO_REPLY then SUCCESS returns SUCCESS, and COMMS_LOSS
            // twice returns COMMS_LOSS.
            Reply = null;
            commResult result = commResult.NO_REPLY;
            for (int i = 0; i < 2; i++)
            {
                result = WriteToDriveAndGetReply(CurCmd, out Reply, sendSyncMsg, MAX_COMMS_ATTEMPTS, checkRange);
                // An error reply is still a real answer from the drive, so repeating the command
                // would not change it.
                if (result == commResult.SUCCESS || result == commResult.ERROR_REPLY)
                    break;
            }
            return result;
        }

        /// <summary>
        /// Makes one round of MIN_COMMS_ATTEMPTS (3) tries. The handshakes use this, which keeps
        /// probing an absent address short.
        /// </summary>
        protected commResult WriteToDriveAndGetReplyForLessTimes(byte[] CurCmd, out byte[] Reply, bool? sendSyncMsg, int range)
        {            
            return WriteToDriveAndGetReply(CurCmd, out Reply, sendSyncMsg, MIN_COMMS_ATTEMPTS, range);
        }

        /// <summary>
        /// Makes a single attempt with no retry. It suits callers that treat silence as an answer.
        /// </summary>
        protected commResult WriteToDriveAndGetReplyForOnce(byte[] CurCmd, out byte[] Reply, bool? sendSyncMsg, int range)
        {
            return WriteToDriveAndGetReply(CurCmd, out Reply, sendSyncMsg, 1, range);
        }

        /// <summary>
        /// ID handshake message.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="address">The address.</param>
        /// <param name="sendSyncMsg">if set to <c>true</c> [send sync MSG].</param>
        /// <returns>
        /// 0: original ID
        /// 1: drive type in new mode
        /// 2: drive answering the second handshake
        /// 3: pdrive
        /// -1: no drive
        /// </returns>
        public int IDHandshakeMessage(targetDevice target, int address, bool? sendSyncMsg, int isPdriveSupported, out commResult result)
        {
            // Return type 0 yields only the classification codes listed above, not the raw type
            // value.
            return IDHandshakeMessage(0, target, address, sendSyncMsg, isPdriveSupported, out result);
        }

        /// <summary>
        /// ID handshake message with drive type
        /// </summary>
        public int IDHandshakeMessageWithDriveType(targetDevice target, int address, bool? sendSyncMsg, int isPdriveSupported, out commResult result)
        {
            // Return type 1 yields a type value built from the reply bytes instead of a
            // classification code.
            return IDHandshakeMessage(1, target, address, sendSyncMsg, isPdriveSupported, out result);
        }

        /// <summary>
        /// supportPdrive chooses which probes run: 2 skips the first frame, 1 skips the second, and
        /// any other value tries the first and falls back to the second. Any reply to the first
        /// frame returns straight away, so the second frame goes out only after silence. If neither
        /// probe succeeds, or the second reply's field is out of range, the result is -1, and
        /// result keeps the last exchange's outcome.
        /// </summary>
        public int IDHandshakeMessage(int returntype, targetDevice target, int address, bool? sendSyncMsg, int supportPdrive, out commResult result)
        {
            byte[] b, Reply;
            bool noReply;
            
            noReply = true;
            result = commResult.NO_REPLY;
            // The first probe is 14 bytes: the start flag, the address in characters 1–2, four hex
            // pairs in 3–10, the checksum in 11–12 and the end flag in 13.
            if (supportPdrive != 2)
            {
                /*
                Original ID
                */
                b = new byte[14];
                Reply = new byte[MAX_REPLY_LENGTH];
                b[0] = (byte)CMD_STARTFLAG;
                WriteValueToMessage(b, 1, address);
                WriteValueToMessage(b, 3, 0);
                WriteValueToMessage(b, 5, 64);
                WriteValueToMessage(b, 7, 32 + 64);
                WriteValueToMessage(b, 9, 32 + 64);
                // Passing the upper bound (13) with start index 1 sums bytes 1 to 13. The checksum
                // and end slots are still zero here, so only the address and payload count.
                byte[] Check = Get_Checksum(b, 1, b.GetUpperBound(0));
                b[11] = Check[0];
                b[12] = Check[1];
                b[13] = (byte)CMD_ENDFLAG;

                result = WriteToDriveAndGetReplyForLessTimes(b, out Reply, sendSyncMsg, 4);
                // A reply with any outcome is enough to classify, even an error reply. The
                // branches test the high nibble of the first decoded byte.
                if (Reply != null)
                {
                    noReply = false;
                    // Value1 comes from reply characters 11–12 and Value2 from 13–14. A reply too
                    // short for them decodes as 0.
                    char Value1 = ReadValueFromMessage(Reply, 11);
                    char Value2 = ReadValueFromMessage(Reply, 13);
                    if (returntype == 0)
                    {
                        if ((Value1 & 0xF0) == 32 /*It is a pdrive*/)
                        {
                            return 3;
                        }
                        else if ((Value1 & 0xF0) == 0 && Value2 == 2 && Reply[15] != 13)
                        {
                            //pdrive のPSU版の場合
                            return 3;
                        }
                        else if ((Value1 & 0xF0) == 0) //01～14の場合
                        {
                            // commResult.SUCCESS is 0, so this returns the code 0 for the original
                            // ID.
                            return (int)commResult.SUCCESS;
                        }
                        else if ((Value1 & 0xF0) == 16 /*DriveType is new mode*/)
                        {
                            return 1;
                        }
                        else return -1;
                    }
                    else
                    {
                        if ((Value1 & 0xF0) == 32 /*It is a pdrive*/)
                        {
                            // This packs the two bytes big-endian. For example, Value1 0x21 and
                            // Value2 0x05 give 0x2105 = 8453.
                            return System.Convert.ToInt16((Value1 << 8) + Value2);
                        }
                        else if ((Value1 & 0xF0) == 0 && Value2 == 2 && Reply[15] != 13)
                        {
                            //pdrive のPSU版の場合
                            return System.Convert.ToInt16((Value1 << 8) + (Value2 | 0xF0));
                        }
                        else if ((Value1 & 0xF0) == 0) //01～14の場合
                        {
                            return Value1;
                        }
                        else if ((Value1 & 0xF0) == 16 /*DriveType is new mode*/)
                        {
                            return System.Convert.ToInt16((Value1 << 8) + Value2);
                        }
                        else return -1;

                    }
                }
                else noReply = true;
            }

            // noReply is still true here when the first block was skipped (supportPdrive 2) or got
            // no reply, so the fallback probe runs in both cases.
            if (supportPdrive != 1)
            {
                if (noReply)
                {
                    /*
                    Drive Handshake for CT6700
                    */
                    b = new byte[9];
                    b[0] = 0x7D;
                    WriteValueToMessage(b, 1, address);
                    b[3] = 0x59;
                    b[4] = MAX_REPLY_LENGTH;
                    b[5] = 0x58;
                    byte[] Check = Get_Checksum(b, 1, b.GetUpperBound(0));
                    b[6] = (byte)Check[0];
                    b[7] = (byte)Check[1];
                    b[8] = (byte)CMD_ENDFLAG;

                    result = WriteToDriveAndGetReplyForLessTimes(b, out Reply, sendSyncMsg, 3);
                    // Only SUCCESS counts here. An error reply or silence on this probe ends in
                    // -1.
                    if (result == commResult.SUCCESS)
                    {
                        if (returntype == 0)
                        {

                            return 2;
                        }


                        // This keeps the high nibble of the byte decoded from reply characters
                        // 20–21. For 0x30 the code returns (0x30 << 4) + 0xF00F = 0xF30F = 62223.
                        // Nibbles above 0x90 fall through to -1.
                        int Value = (ReadValueFromMessage(Reply, 20) & 240);
                        if (Value <= 144)
                            return (Value << 4) + 61455;
                    }
                }
            }
            return -1;

        }

        /// <summary>
        /// Drive Type Message In Optistick
        /// </summary>
        public int DriveTypeInOptiStick(int address, bool? sendSyncMsg)
        {
            byte[] b = new byte[MAX_COMMS_ATTEMPTS];
            byte[] Reply = new byte[(MAX_REPLY_LENGTH)];
            b[0] = (byte)CMD_STARTFLAG_OPTISTICK;
            WriteValueToMessage(b, 1, address);
            WriteValueToMessage(b, 3, 240 + 3);
            WriteValueToMessage(b, 5, 0);
            byte[] Check = Get_Checksum(b, 1, b.GetUpperBound(0));
            b[7] = (byte)Check[0];
            b[8] = (byte)Check[1];
            b[9] = (byte)CMD_ENDFLAG;

            WriteToDriveAndGetReplyForLessTimes(b, out Reply, sendSyncMsg, 6);
            // The exchange result is not checked, so any non-null reply is decoded, including an
            // error reply.
            if (Reply != null)
            {
                char ReceivedValue1 = ReadValueFromMessage(Reply, 7);
                char ReceivedValue2 = ReadValueFromMessage(Reply, 9);

                // Combines reply bytes 7–8 (high) and 9–10 (low). Convert.ToInt16 throws
                // OverflowException when the high byte is 0x80 or more.
                return System.Convert.ToInt16((ReceivedValue1 << 8) + ReceivedValue2);
            }
            return -1;
        }

        /// <summary>
        /// Same frame layout as DriveTypeInOptiStick with command 0xF1. It returns only the single
        /// byte at reply characters 9–10, so the result is 0–255, or -1 when there is no reply.
        /// </summary>
        public int DriveTypeInOptiStickE2(int address, bool? sendSyncMsg)
        {
            byte[] b = new byte[MAX_COMMS_ATTEMPTS];
            byte[] Reply = new byte[(MAX_REPLY_LENGTH)];
            b[0] = (byte)CMD_STARTFLAG_OPTISTICK;
            WriteValueToMessage(b, 1, address);
            WriteValueToMessage(b, 3, 240 + 1);
            WriteValueToMessage(b, 5, 0);
            byte[] Check = Get_Checksum(b, 1, b.GetUpperBound(0));
            b[7] = (byte)Check[0];
            b[8] = (byte)Check[1];
            b[9] = (byte)CMD_ENDFLAG;

            WriteToDriveAndGetReplyForLessTimes(b, out Reply, sendSyncMsg, 4);
            if (Reply != null)
            {
                char ReceivedValue1 = ReadValueFromMessage(Reply, 9);

                return (int)ReceivedValue1;
            }
            return -1;
        }

        #endregion Constructor and Cleanup

        #region Command generation

        /// <summary>
        /// Writes the low byte of Value as two uppercase ASCII hex digits. Masking with
        /// COMM_BT_MAX_WAIT (240, 0xF0) isolates the high nibble. For example, 0x3A writes '3' then
        /// 'A', and bits above the low byte are dropped.
        /// </summary>
        protected static void WriteValueToMessage(byte[] b, int start, int Value)
        {
            int i = (Value & COMM_BT_MAX_WAIT) / 16;
            b[start] = (byte)(i < 10 ? 48 + i : 65 + i - 10);
            i = Value & 15;
            b[start + 1] = (byte)(i < 10 ? 48 + i : 65 + i - 10);
        }

        #endregion

        #region Reply decyphering

        /// <summary>
        /// The inverse of WriteValueToMessage, reading two uppercase hex characters into a byte
        /// value. For example, "3A" decodes as 3·16 + 10 = 58. A null buffer, or one too short to
        /// hold both characters, yields 0 so that callers never index past the end.
        /// </summary>
        protected static char ReadValueFromMessage(byte[] b, int start)
        {
            if (b == null)
            {
                return (char)0;
            }
            if (b.Length <= (start + 1))
            {
                return (char)0;
            }

            // Only uppercase letters decode correctly. The test is simply ≥ 65, so lowercase
            // digits would give other values.
            int i = ((b[start] >= 65) ? (b[start] - 65 + 10) * 16 : (b[start] - 48) * 16) + ((b[start + 1] >= 65) ? (b[start + 1] - 65 + 10) : (b[start + 1] - 48));
            return (char)i;
        }

        #endregion

        #region Mathematical and Conversion Functions

        /// <summary>
        /// Gets the checksum of the data as two ASCII hexadecimal characters.
        /// </summary>
        protected byte[] Get_Checksum(byte[] Data, int StartIndex, int Length)
        {


            byte Chk = 0;
            byte[] Returned = new byte[2] { 0, 0 };
            int i;

            // Adds Length bytes from StartIndex into a byte, so the sum wraps modulo 256.
            for (i = StartIndex; i < (StartIndex + Length); i++)
            {
                Chk += Data[i];
            }

            // The checksum is the bitwise complement of the wrapped sum. For example, a sum of
            // 0x1C3 wraps to 0xC3 and inverts to 0x3C, which is sent as "3C".
            Chk = (byte)~Chk;

            string sChk = Chk.ToString("X");

            // ToString("X") gives one digit below 16, so a zero pad keeps two characters. For
            // example, 0x05 becomes "05" rather than "5".
            if (Chk < 16)
            {
                sChk = "0" + sChk;

            }

            System.Text.Encoding.ASCII.GetBytes(sChk, 0, 2, Returned, 0);

            return Returned;
        }

        /// <summary>
        /// Sends an 8-byte frame with the command as a hex pair in 3–4. It uses the two-round retry
        /// wrapper. On an error reply, errorCode is decoded from reply characters 5–6; otherwise it
        /// stays 0.
        /// </summary>
        public commResult CommandMessage(int address, int command, bool? sendSyncMsg, out int errorCode)
        {
            errorCode = 0;

            byte[] b;
            byte[] Reply;

            b = new byte[8];
            Reply = new byte[50];
            b[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(b, 1, address);
            WriteValueToMessage(b, 3, command);
            byte[] Check = Get_Checksum(b, 1, b.GetUpperBound(0));
            b[5] = (byte)Check[0];
            b[6] = (byte)Check[1];
            b[7] = (byte)CMD_ENDFLAG;

            commResult result = WriteToDriveAndGetReply(b, out Reply, sendSyncMsg, 4);
            if (result == commResult.ERROR_REPLY)
            {
                errorCode = ReadValueFromMessage(Reply, 5);
            }

            return result;
        }

        /// <summary>
        /// Like CommandMessage, except the command goes as one raw byte at index 3, making the
        /// frame 7 bytes. The error code is read from reply characters 4–5.
        /// </summary>
        public commResult CommandMessageForPdrive(int address, int command, bool? sendSyncMsg, out int errorCode)
        {
            errorCode = 0;

            byte[] b;
            byte[] Reply;

            b = new byte[7];
            Reply = new byte[50];
            b[0] = (byte)CMD_STARTFLAG;
            WriteValueToMessage(b, 1, address);
            b[3] = (byte)command;
            byte[] Check = Get_Checksum(b, 1, b.GetUpperBound(0));
            b[4] = (byte)Check[0];
            b[5] = (byte)Check[1];
            b[6] = (byte)CMD_ENDFLAG;

            commResult result = WriteToDriveAndGetReply(b, out Reply, sendSyncMsg, 3);
            if (result == commResult.ERROR_REPLY)
            {
                errorCode = ReadValueFromMessage(Reply, 4);
            }

            return result;
        }

        /// <summary>
        /// Checks a received frame whose last two entries are the checksum characters. It sums
        /// entries 1 through Count−3, skipping the leading flag, and recomputes the complemented
        /// hex pair for comparison. The list needs at least two entries, or the index lookups
        /// throw.
        /// </summary>
        protected bool Compare_Checksum(List<byte> Data)
        {

            byte Chk = 0;
            byte[] Returned = new byte[2] { 0, 0 };
            int i;

            for (i = 1; i < (Data.Count - 2); i++)
            {
                Chk += Data[i];
            }

            Chk = (byte)~Chk;

            string sChk = Chk.ToString("X");

            if (Chk < 16)
            {
                sChk = "0" + sChk;

            }

            System.Text.Encoding.ASCII.GetBytes(sChk, 0, 2, Returned, 0);

            if ((Returned[0] == Data[Data.Count - 2]) && (Returned[1] == Data[Data.Count - 1]))
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        #endregion
        #region Abstract Function
        /// <summary>
        /// Each operation returns the exchange outcome and delivers its data through out
        /// parameters.
        /// </summary>
        public abstract commResult WriteSingleParam(targetDevice target, int address, int group, int param, int subParam, int caliParam, ushort value, bool? sendSyncMsg);
        public abstract commResult WriteBulkParams(targetDevice target, int address, ushort[] data, InfoMessage driveInfo, bool? sendSyncMsg, IProgressFeedback progress);

        public abstract commResult ReadSingleParam(targetDevice target, int address, int group, int param, int subParam, out ReadParameterValue readParameterValue, bool? sendSyncMsg = null);
        public abstract commResult ReadMinSpeedParam(targetDevice target, int address, out ReadParameterValue readParameterValue, bool? sendSyncMsg, bool quickRead);
        public abstract commResult ReadUserDefaultParams(int address, int totalNumberToRead, out ReadParameterValue[] userDefaultParamValue, bool? sendSyncMsg, IProgressFeedback progress);
        public abstract commResult ReadUserPLCParams(int address, int[] unicodeList, out int count, out ReadParameterValue[] userPLCParams, bool? sendSyncMsg, IProgressFeedback progress);
        public abstract commResult ReadPLCLanguageRegister(int address, out int plcCode, bool? sendSyncMsg);
        public abstract commResult ReadBulkParams(targetDevice target, int address, int totalNumberToRead, out ReadParameterValue[] readParameterValue, bool? sendSyncMsg, IProgressFeedback progress);
        public abstract commResult ReadBulkParamsByGroupIndex(targetDevice target, int address, int totalNumberToRead, int group, out ReadParameterValue[] readParameterValue, bool? sendSyncMsg);
        public abstract commResult GetDriveStatus(targetDevice target, int address, out driveStatus status, out int errorCode, bool? sendSyncMsg = null);
        public abstract commResult GetDriveStatusWithTerminalStatus(targetDevice target, int address, out driveStatus status, out int errorCode, out int terminalStatus, out bool isExt24V, bool? sendSyncMsg);
        public abstract commResult WriteListSingleParam(targetDevice target, int address, int group, int param, int subParam, short value, bool? sendSyncMsg);
        public abstract commResult ReadDriveStatusAndControlRegisters(targetDevice target, int address, out int[] driveStatus, bool? sendSyncMsg);
        public abstract commResult ReadTerminalStatus(targetDevice target, int address, out int terminalStatus, bool? sendSyncMsg);
        public abstract commResult ReadDrivePresetSpeed(targetDevice target, int address, out int driveSpeed, bool? sendSyncMsg);



        public abstract commResult DriveDisplayRequest(targetDevice target, int address, out int[] DisplayValue, bool? sendSyncMsg);
        public abstract commResult ReadInfoMessage(targetDevice target, int address, out InfoMessage infoMessage, bool? sendSyncMsg = null);
        public abstract commResult ReadOptiStickInfo(out int version);
        public abstract commResult ReadDriveSubCode(targetDevice target, int address, out int value, bool? sendSyncMsg);



        public abstract commResult ReadParamsInfo(targetDevice target, int address, out string paramName, out InfoMessage infoMessage, bool? sendSyncMsg);

        public abstract commResult DownloadSpeedRef1(targetDevice target, int address, int speedRef, out int[] driveStatus, bool? sendSyncMsg);
        public abstract commResult DownloadSpeedRef2(targetDevice target,int address, int speedRef, out int[] DisplayValue, bool? sendSyncMsg);
        public abstract commResult WritePlcToDrive(targetDevice target, int address, byte[] plcCode, bool? sendSyncMsg, IProgressFeedback progress);
        public abstract commResult ErasePlcInDrive(targetDevice target, int address, bool? sendSyncMsg = null);
        public abstract commResult ReadPlcFromDrive(targetDevice target, int address, out byte[] plcCode, bool? sendSyncMsg, IProgressFeedback progress);
        public abstract commResult HasPlc(DriveComms.targetDevice target, int address, out bool plc, out bool plcLocked);
        public abstract commResult SetDriveControlMode(targetDevice target, int address, ushort value, bool? sendSyncMsg);
        public abstract commResult StartDrive(int address, bool? sendSyncMsg, out int errorCode);
        public abstract commResult StopDrive(int address, bool? sendSyncMsg, out int errorCode);
        public abstract commResult ResetDrive(int address, bool? sendSyncMsg, out int errorCode);
        public abstract commResult FactoryDefaultDrive(int address);
        public abstract commResult UserDefaultDrive(int address);
        public abstract commResult SaveUserDefaultInDrive(int address, bool? sendSyncMsg);
        public abstract commResult ClearUserDefaultInDrive(int address, bool? sendSyncMsg);
        public abstract commResult ResetVarialbesInDrive(int address, int cmd, bool? sendSyncMsg);
        public abstract commResult ReadInterParams(int address, int index, out int paramValue, bool? sendSyncMsg);
        public abstract commResult SetDriveSpeed(int address, int scaledRpmSpeed, bool? sendSyncMsg);

        #region Scope
        public abstract commResult ScopeDataTransfer(int address, int scopeSubCommand, int scopeCommand, int triggerMode, int tiggerSlope, short triggerLevel, int tripCode, int digitalInput, int sampleTime, int preTrigger, int[] channelIndex, out int[] channelData, bool? sendSyncMsg = null);
        public abstract commResult ReadTriggeredChannelData(int address, int channel, int index, out int[] reply, bool? sendSyncMsg = null);
        public abstract commResult ReadTriggeredSetting(int address, out int[] reply, bool? sendSyncMsg = null);
        /// <summary>
        /// The core exchange that every wrapper and message builder here calls. It gets the frame,
        /// the number of attempts and a compare range, and returns the outcome together with the
        /// reply bytes.
        /// </summary>
        public abstract commResult WriteToDriveAndGetReply(byte[] CurCmd, out byte[] reply, bool? sendSyncMsg, int maxNumAttempts, int compareRange);
        #endregion Scope

        public abstract commResult WriteListCompletion(targetDevice target, int address, bool? sendSyncMsg);
        public abstract commResult DriveInUpgradeMode(int address, bool? sendSyncMsg, UInt16 mode);
        public abstract commResult UpdateDriveUnit(int address, bool? sendSyncMsg, UInt16 unit);
        #endregion
        #region Communication Handling

        /// <summary>
        /// Sync-message handling belongs to the subclass. sendSyncMsg is passed through unchanged
        /// by every method in this class.
        /// </summary>
        public abstract bool ListenForSyncMessage();
        protected abstract void SendSyncMsg();
        /// <summary>
        /// Takes the reply start flag as an argument, so a caller can choose the subclass flag or
        /// REPLY_STARTFLAG_OPTISTICK.
        /// </summary>
        public abstract string ReadMessage(char replyStartFlag);
        #endregion
    }
}
