/*
 * Adapts the wired drive protocol to a Bluetooth link by overriding only its framing. Commands and
 * replies use their own start characters, sync handling becomes a no-op, and replies are read
 * without a leading sync byte. ReadMessage locks the shared serial port and collects bytes from
 * the reply start flag up to the end flag. It returns that text only when the checksum matches.
 * The combined write-and-reply call is overridden to report no reply without touching the port.
 */
using System;
using System.Collections.Generic;

namespace DriveSupport
{
	// Comms class for drives with BT module.
	public class DriveCommsPBT : DriveCommsPWired
	{
		public DriveCommsPBT(SerialPortWrapper port) : base(port) { }

		protected override char CMD_STARTFLAG { get { return (char)0x24; } }   // '$'
		protected override char REPLY_STARTFLAG { get { return (char)0x25; } } // '%'

		// ignore sync and always return true
		public override bool ListenForSyncMessage()
		{
			return true;
		}

		// same as with wired controller except no sync byte at the front
		public override string ReadMessage(char replyStartFlag)
		{
			string rxMsg = "";
			bool msgBegin = false;
		    bool msgEnd = false;
		    List<byte> msg = new List<byte>();
		    int startTime = Environment.TickCount;
		    // The whole read, including any discarded frames, must finish within 240 ms of
		    // TickCount; after that the method returns null.
		    int endTime = startTime + 240;

		    try
		    {
		        // Locking the port object serializes this read with any other code that locks the
		        // same object, so its bytes are not split between readers.
		        lock (serialPort)
		        {
		            while (Environment.TickCount < endTime)
		            {
		                byte[] readByte = new byte[1];
                        if (serialPort.BytesToRead > 0 && serialPort.Read(readByte, 0, 1) >= 1)
		                {
		                    // A start flag seen at any point restarts the frame and discards
		                    // whatever was gathered before it.
		                    if (replyStartFlag == readByte[0])
		                    {
		                        msgBegin = true;
		                        rxMsg = "";
		                        msg.Clear();
		                    }

                            if (msgBegin)
		                    {
                                rxMsg += (char)readByte[0];

                                if (CMD_ENDFLAG==readByte[0])
		                        {
		                            msgEnd = true;
		                        }
		                        else
		                        {
		                            // The end flag goes into rxMsg but not into msg, so the
		                            // checksum covers the bytes from the start flag up to the end
		                            // flag.
		                            msg.Add(readByte[0]);
		                        }

		                        if (msgEnd)
		                        {                  // msg is ready, check chksum
		                            if (Compare_Checksum(msg))
		                            {
		                                return rxMsg;
		                            }
		                            // bad chksum, dump and resume listening
		                            rxMsg = "";
		                            msgBegin = false;
		                            msgEnd = false;
                                }
		                    }
		                }
		            }
		        }
		    }
		    catch { }
		    // Null covers both a timeout and any exception from the port, which the empty catch
		    // swallows.
		    return null;
		}

		// can't send sync with BT module
		protected override void SendSyncMsg()
		{
		    return;
		}

		/// <summary>
		/// Callers get NO_REPLY and a null reply whatever the command, sync flag or attempt count.
		/// </summary>
		public override DriveComms.commResult WriteToDriveAndGetReply(byte[] CurCmd, out byte[] reply, bool? sendSyncMsg, int maxNumAttempts, int compareRange)
		{
		    reply = null;
		    return DriveComms.commResult.NO_REPLY;
		}
	}
}
