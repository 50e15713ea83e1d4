using System;
using System.Collections.Generic;
using System.Threading;

namespace DriveSupport
{
    /// <summary>
    /// Bluetooth link to E3 drives. It keeps the wired framing but uses its own start flags and
    /// skips sync messages.
    /// </summary>
    public class DriveCommsE3BT : DriveCommsE3Wired
    {
        public DriveCommsE3BT(SerialPortWrapper port) : base(port)
        {

        }

        protected override char CMD_STARTFLAG
        {
            get { return '$'; }
        }

        protected override char REPLY_STARTFLAG
        {
            get { return '%'; }
        }



        /// <summary>
        /// Always true over Bluetooth, so the sync exchange is never needed.
        /// </summary>
        public override bool ListenForSyncMessage()
        {
            return true;
        }

        /// <summary>
        /// Reads a reply that begins with the given start flag and ends with the command end flag.
        /// Replies whose checksum does not match are discarded and reading goes on until the timeout.
        /// </summary>
        public override string ReadMessage(Char replyStartFlag)
        {
            String returned = "";
            bool collect = false;
            bool chkSumCheck = false;
            List<byte> CommNetForChkSum = new List<byte>();

            int finnTime = Environment.TickCount;
            int timeout = finnTime + 240;

            try
            {
                // Monitor locks are re-entrant, so taking this lock while WriteToDriveAndGetReply
                // already holds it does not block.
                lock (serialPort)
                {
                    // The second test ends the loop if Environment.TickCount wraps past
                    // int.MaxValue to a negative value, so a wrap cannot stretch the 240 ms
                    // window.
                    while (Environment.TickCount < timeout && Environment.TickCount >= finnTime) //final check to ensure timeout period is not exceeded by overshooting within loop.
                    {
                        byte[] buf = new byte[1];

                        // if serial port has some data
                        if (serialPort.BytesToRead > 0)
                        {
                            //read it
                            if (1 <= serialPort.Read(buf, 0, 1))
                            {
                                //wait for frame start char

                                if (replyStartFlag == buf[0])
                                {
                                    collect = true;
                                    // A start flag seen in mid-frame restarts collection, so only
                                    // the bytes after the last start flag count.
                                    returned = ""; //If there are any leftover/preceding characters from a previous failed attempt, ignore them
                                    CommNetForChkSum.Clear();
                                }

                                if (collect)
                                {
                                    returned += (char)buf[0];
                                    if (CMD_ENDFLAG == buf[0])
                                    {

                                        chkSumCheck = true;
                                    }
                                    else
                                    {
                                        // The end flag goes into the returned string but not into
                                        // the checksum bytes. The start flag is in both.
                                        CommNetForChkSum.Add(buf[0]);
                                    }

                                    //ignore data (except command end char) until the received checksum matches the calculated checksum
                                    if (chkSumCheck)
                                    {
                                        if (Compare_Checksum(CommNetForChkSum))
                                        {
                                            return returned;
                                        }
                                        else
                                        {
                                            //Discard that message and keep waiting
                                            returned = "";
                                            // After a bad checksum, bytes are skipped until the
                                            // next start flag. The same 240 ms deadline still
                                            // applies.
                                            collect = false;
                                            chkSumCheck = false;
                                            CommNetForChkSum.Clear();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // Null means a timeout or an exception. Callers treat it as no reply and may retry.
            return null;
        }


        /// <summary>
        /// E3 over BLE does not need this synchronization message so we do nothing here.
        /// </summary>
        protected override void SendSyncMsg()
        {

        }

        public override DriveComms.commResult WriteToDriveAndGetReply(byte[] CurCmd, out byte[] reply, bool? sendSyncMsg, int maxNumAttempts, int compareRange)
        {
            try
            {
                if (!serialPort.IsOpen)
                {
                    serialPort.Open();
                }
            }
            catch
            {
                // A failure to open is reported as COMMS_LOSS, which is kept separate from
                // NO_REPLY, the result when the drive does not answer.
                reply = null;
                return DriveComms.commResult.COMMS_LOSS;
            }

            //If port is still closed, do not continue
            if (!serialPort.IsOpen)
            {
                reply = null;
                return DriveComms.commResult.COMMS_LOSS;
            }

            //Prepare an expected command reply message start flag, based on the command message start flag.
            Char replyStartFlag = REPLY_STARTFLAG;
            // A first byte that matches neither command flag keeps the normal reply flag.
            if (CurCmd[0] == CMD_STARTFLAG)
            {
                //Normal E3 message
                replyStartFlag = REPLY_STARTFLAG;
            }
            else if (CurCmd[0] == CMD_STARTFLAG_OPTISTICK)
            {
                //Optistick message
                replyStartFlag = REPLY_STARTFLAG_OPTISTICK;
            }

            try
            {
                lock (serialPort)
                {
                    // The priority is reset to Normal in the finally block, whatever it was before
                    // this call.
                    Thread.CurrentThread.Priority = ThreadPriority.Highest;

                    if (!sendSyncMsg.HasValue)
                    {
                        // ListenForSyncMessage always returns true in this class, so a null
                        // sendSyncMsg becomes false and the plain send-and-read branch is used.
                        sendSyncMsg = !ListenForSyncMessage();
                    }

                    //Assume reply matches command message
                    bool replymatch = true;

                    //Compare index
                    int i = 0;

                    //Retries index
                    int tries;
                    // The post-increment runs the body exactly maxNumAttempts times. Zero or a
                    // negative value sends nothing and falls through to NO_REPLY.
                    for (tries = 0; tries++ < maxNumAttempts;)
                    {
                        if (sendSyncMsg.HasValue && sendSyncMsg.Value)
                        {
                            //Optistick mode
                            //Format sync message
                            SendSyncMsg();
                            Thread.Sleep(8);

                            //Prepare message to send
                            serialPort.DiscardInBuffer();
                            serialPort.Write(CurCmd, 0, CurCmd.Length);
                            Thread.Sleep(20);

                            string drvreply = null;
                            //Send our sync mesage and wait for the drive to reply
                            {
                                // No sync goes out over BLE, so the reply already received is
                                // kept and read.
                                SendSyncMsg();
                                drvreply = ReadMessage(replyStartFlag);
                            }

                            if (drvreply != null)
                            {
                                reply = new byte[drvreply.Length];
                                for (int j = 0; j < drvreply.Length; j++)
                                {
                                    // Each char was built from one received byte, so casting back
                                    // to byte gives the original value.
                                    reply[j] = (byte)drvreply[j];
                                }
                                replymatch = true;
                                i = 0;
                                // Byte 0 is the start flag, which differs between command and
                                // reply, so comparison starts at index 1. If compareRange is zero
                                // or less, no bytes are compared and any checksummed reply counts
                                // as SUCCESS. A reply shorter than compareRange + 1 throws, and
                                // the outer catch turns that into NO_REPLY.
                                for (; i < compareRange; i++)
                                    if (drvreply[i + 1] != CurCmd[i + 1])
                                        replymatch = false;
                                if (replymatch)
                                {
                                    return DriveComms.commResult.SUCCESS;
                                }
                                else if (drvreply[1] == CurCmd[1] && drvreply[2] == CurCmd[2] &&
                                    //If reply matches command but with error flag, return error. 
                                    //Note that this will only happen if the previous check is skipped (compareRange = -1)
                                    drvreply[3] == 'F' && drvreply[4] == 'F')
                                {
                                    return DriveComms.commResult.ERROR_REPLY;
                                }
                            }
                            else
                            {
                                reply = null;
                            }
                        }
                        else if (ListenForSyncMessage()) //If port is not in Optistick mode and a synchronisation message should be sent
                        {

                            //Prepare message to send
                            serialPort.DiscardInBuffer();
                            serialPort.Write(CurCmd, 0, CurCmd.Length);
                            bool listenForSyncMessage = ListenForSyncMessage();

                            //Receive reply
                            if (listenForSyncMessage)
                            {
                                string drvreply = ReadMessage(replyStartFlag);

                                if (drvreply != null)
                                {
                                    reply = new byte[drvreply.Length];
                                    for (int j = 0; j < drvreply.Length; j++)
                                    {
                                        reply[j] = (byte)drvreply[j];
                                    }
                                    replymatch = true;
                                    i = 0;
                                    // Same rule as the other branch. For example, compareRange 4
                                    // compares reply bytes 1 to 4 against command bytes 1 to 4.
                                    for (; i < compareRange; i++)
                                        if (drvreply[i + 1] != CurCmd[i + 1])
                                            replymatch = false;
                                    if (replymatch)
                                    {
                                        return DriveComms.commResult.SUCCESS;
                                    }
                                    else if (drvreply[1] == CurCmd[1] && drvreply[2] == CurCmd[2] &&
                                        //If reply matches command but with error flag, return error. 
                                        //Note that this will only happen if the previous check is skipped (compareRange = -1)
                                        drvreply[3] == 'F' && drvreply[4] == 'F')
                                    {
                                        return DriveComms.commResult.ERROR_REPLY;
                                    }
                                }
                                else
                                {
                                    reply = null;
                                }

                            }

                        }
                    }
                }
            }
            catch
            {

                reply = null;

                return DriveComms.commResult.NO_REPLY;
            }
            finally
            {
                Thread.CurrentThread.Priority = ThreadPriority.Normal;
            }

            reply = null;
            return DriveComms.commResult.NO_REPLY;
        }

    }
}
