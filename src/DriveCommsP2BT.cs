using System;
using DriveSupport.Properties;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace DriveSupport
{
    /// <summary>
    /// Bluetooth variant of the wired P2 link: it reuses the wired framing but swaps in its own
    /// start flags and always waits for the drive's reply rather than sending a sync break first.
    /// </summary>
    class DriveCommsP2BT : DriveCommsP2Wired
    {
        #region Constants 
        /// <summary>
        /// Overridden so that the base class frames outgoing commands with '$' on this link.
        /// </summary>
        protected override char CMD_STARTFLAG
        {
            get { return P2_CMD_STARTFLAG; }
        }

        /// <summary>
        /// The reader looks for '%' as the first character of a reply; anything received before it
        /// is skipped.
        /// </summary>
        protected override char REPLY_STARTFLAG
        {
            get { return P2_REPLY_STARTFLAG; }
        }

        protected const char P2_CMD_STARTFLAG = '$';
        protected const char P2_REPLY_STARTFLAG = '%';
        #endregion

        #region Constructors

        public DriveCommsP2BT(SerialPortWrapper port)
            : base(port)
        {
        }
        #endregion

        #region Comms handshaking

        /// <summary>
        /// Determines whether the communication procedure should listen for sync
        /// </summary>
        /// <returns>TRUE = listen for sync, FALSE = efficient</returns>
        public override bool ListenForSyncMessage()
        {
            // Always true, so when WriteToDriveAndGetReply is passed a null sendSyncMsg it
            // resolves it to false and takes the listen branch.
            return true;
        }

        /// <summary>
        /// Reads one framed reply within about 240 ms. Returns the text from the start flag through
        /// the end flag only if the checksum over the bytes before the end flag matches; otherwise
        /// it returns null.
        /// </summary>
        public override string ReadMessage(char replyStartFlag)
        {
            string strResult = "";
            List<byte> byteBuffer = new List<byte>();
            bool readingMessage = false;
            bool startChecksum = false;
            try
            {
                // Holding the port lock keeps other threads from taking bytes out of the middle of
                // a reply.
                lock (serialPort)
                {
                    int startTime = Environment.TickCount;
                    // The deadline is taken from TickCount, which wraps after about 24.9 days of
                    // uptime.
                    int waitTime = startTime + 240;


                    // The second test ends the loop early if TickCount wraps negative during the
                    // wait, so the loop cannot run until the counter next reaches waitTime.
                    while (Environment.TickCount < waitTime && Environment.TickCount >= startTime)
                    {
                        // sit in a loop until a start of message char
                        //   is received or we time out

                        byte[] nextChar = new byte[1];
                        // This busy-polls with no sleep until a byte arrives or the deadline
                        // passes.
                        if (serialPort.BytesToRead <= 0)
                        {
                            continue;
                        }
                        if (serialPort.Read(nextChar, 0, 1) < 1)
                        {
                            continue;
                        }

                        // A new start flag drops whatever has been collected so far, so a reply
                        // broken off midway is replaced by the next one.
                        if (replyStartFlag == (char)(nextChar[0]))
                        {
                            readingMessage = true;
                            strResult = "";
                            byteBuffer.Clear();
                        }

                        if (readingMessage)
                        {
                            strResult += (char)(nextChar[0]);
                            // The end flag goes into the returned string but not into the checksum
                            // buffer.
                            if (CMD_ENDFLAG == (char)nextChar[0])
                            {
                                startChecksum = true;
                            }
                            else
                            {
                                byteBuffer.Add(nextChar[0]);
                            }
                            if(startChecksum)
                            {
                                // Only the first end flag is used to test the checksum. A failed
                                // check throws the frame away and waits for the next start flag.
                                if (Compare_Checksum(byteBuffer))
                                {
                                    return strResult;
                                }
                                else
                                {
                                    //this is not a valid/complete message.  Start all over
                                    strResult = "";
                                    readingMessage = false;
                                    startChecksum = false;
                                    byteBuffer.Clear();
                                }
                            }
                        }               
                    }
                }
                // Returned on timeout. Exceptions also give null, so callers cannot tell a port
                // fault from silence.
                return null;
            }
            catch
            {
                // Don't do anything...
            }
            return null;
        }

        protected override void SendSyncMsg()
        {
            //no need for sync message on P2BT
        }

        #endregion

        public override commResult WriteToDriveAndGetReply(byte[] CurCmd,
            out byte[] reply,
            bool? sendSyncMsg,
            int maxNumAttempts,
            int compareRange)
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
                reply = null;
                return commResult.COMMS_LOSS;
            }

            if (!serialPort.IsOpen)
            {
                reply = null;
                return commResult.COMMS_LOSS;
            }

            // Defaults to the P2 reply flag. Commands starting with some other character still
            // listen for '%'.
            char ReceivedStartFlag = REPLY_STARTFLAG;
            if (CurCmd[0] == CMD_STARTFLAG)
            {
                ReceivedStartFlag = REPLY_STARTFLAG;
            }
            else if (CurCmd[0] == CMD_STARTFLAG_OPTISTICK)
            {
                ReceivedStartFlag = REPLY_STARTFLAG_OPTISTICK;
            }

            try
            {
                bool commsOkay;
                // The whole write and read is done under the port lock so that no other command
                // can get in between.
                lock (this.serialPort) //lock the communications whilst if we have certain commands that needs to be done sequential
                {

                    try
                    {
                        // Raised priority helps keep the short sleeps and the polling accurate.
                        // The finally block puts it back to Normal even when an exception is
                        // thrown.
                        System.Threading.Thread.CurrentThread.Priority = ThreadPriority.Highest;

                        if (sendSyncMsg == null)
                        {
                            sendSyncMsg = !ListenForSyncMessage();
                        }


                        int appropriateReplyReceived;
                        commsOkay = true; // Assumed.
                        // Each pass writes the command once. A null reply, or an echo mismatch
                        // that is not an "FF" error, moves on to the next attempt; commsOkay is
                        // reset at the start of each attempt.
                        for (int i = 0; i < maxNumAttempts; i++)
                        {
                            commsOkay = true; // Assumed.
                            if (sendSyncMsg == true)
                            {
                                this.SendSyncMsg();
                                Thread.Sleep(8); //oprovide some time for the sync message to be processed.
                                serialPort.DiscardInBuffer(); //empty any old replies or echos that the comms port has received *this is why the sync message is just a comms breakup character and not actually the line turnaround character Take back a turn delay byte

                                // For legacy BT dongles - write to drive and get reply straight way!!!
                                serialPort.Write(CurCmd, 0, CurCmd.Length);
                                // Gives the drive time to answer before the reply is read.
                                Thread.Sleep(20);

                                string messageString = null;

                                // Read the reply first
                                SendSyncMsg();

                                messageString = ReadMessage(ReceivedStartFlag);
                                if (messageString == null)
                                {
                                    // No reply
                                    reply = null;
                                }
                                else
                                {
                                    reply = new byte[messageString.Length];
                                    for (int j = 0; j < messageString.Length; ++j)
                                    {
                                        reply[j] = (byte)(messageString[j]);
                                    }

                                    appropriateReplyReceived = 0;
                                    // Compares characters 1..compareRange of the reply with the
                                    // command, skipping the start flag. For example, with
                                    // compareRange 2, characters 1 and 2 must echo the command's
                                    // address and opcode bytes.
                                    for (; appropriateReplyReceived < compareRange; ++appropriateReplyReceived)
                                    {
                                        if (messageString[appropriateReplyReceived + 1] != (CurCmd[appropriateReplyReceived + 1]))
                                        {
                                            commsOkay = false;
                                        }
                                    }

                                    if (commsOkay)
                                    {
                                        return commResult.SUCCESS;
                                    }
                                    else
                                    {
                                        // The same first two characters followed by "FF" means the
                                        // drive answered with an error; this returns at once and
                                        // is not retried.
                                        if (messageString[1] == CurCmd[1] &&
                                            messageString[2] == CurCmd[2] &&
                                            messageString[3] == 'F' &&
                                            messageString[4] == 'F')
                                        {
                                            return commResult.ERROR_REPLY;
                                        }
                                    }
                                }
                            }
                            else if (ListenForSyncMessage())
                            {
                                //we need to listen for sync message and the port has told us to listen for a sync message
                                //  so don't send one...

                                serialPort.DiscardInBuffer();
                                serialPort.Write(CurCmd, 0, CurCmd.Length);

                                bool waitForResponse = ListenForSyncMessage();

                                if (waitForResponse)
                                {
                                    string messageString = ReadMessage(ReceivedStartFlag);

                                    if (messageString == null)
                                    {
                                        reply = null;
                                    }
                                    else
                                    {
                                        // Found and converted to a string...

                                        reply = new byte[messageString.Length];
                                        for (int j = 0; j < messageString.Length; ++j)
                                        {
                                            reply[j] = (byte)(messageString[j]);
                                        }

                                        appropriateReplyReceived = 0;
                                        for (; appropriateReplyReceived < compareRange; ++appropriateReplyReceived)
                                        {
                                            if (messageString[appropriateReplyReceived + 1] != (CurCmd[appropriateReplyReceived + 1]))
                                            {
                                                commsOkay = false;
                                            }
                                        }

                                        if (commsOkay)
                                        {
                                            return commResult.SUCCESS;
                                        }
                                        else
                                        {
                                            if (messageString[1] == CurCmd[1] &&
                                                messageString[2] == CurCmd[2] &&
                                                messageString[3] == 'F' &&
                                                messageString[4] == 'F')
                                            {
                                                return commResult.ERROR_REPLY;
                                            }
                                        }
                                    }
                                }
                            }
                        } // End of for loop that says "If No reply..."
                    }
                    catch
                    {
                        reply = null;
                        // Any exception during the exchange, for example an index past the end of
                        // a short reply, is reported as NO_REPLY.
                        return commResult.NO_REPLY;
                    }
                    finally
                    {
                        System.Threading.Thread.CurrentThread.Priority = ThreadPriority.Normal;
                    }
                }
            }
            catch
            {
                // Don't do anything...
            }

            reply = null;

            // Reached when every attempt has been used up, or when maxNumAttempts is 0 or less.
            return commResult.NO_REPLY;
        }

    }
}
