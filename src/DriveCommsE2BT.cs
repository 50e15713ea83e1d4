using System;
using System.IO.Ports;
using System.Threading;
using System.Collections.Generic;

namespace DriveSupport
{
	// This class handles communications with drives over Bluetooth.
	public class DriveCommsE2BT : DriveCommsE2Wired
	{
		public DriveCommsE2BT(SerialPortWrapper port) : base(port)
		{
		}

		protected override char CMD_STARTFLAG
		{
			get{return '$';}
		}

		protected override char REPLY_STARTFLAG
		{
			get{return '%';}
		}

	#region Overrided comms functions 
		/// <summary>
		/// Always true, so WriteToDriveAndGetReply takes the no-sync branch unless a caller passes
		/// sendSyncMsg as true.
		/// </summary>
		public override bool ListenForSyncMessage() {
			return true;
		}

		public override string  ReadMessage(char replyStartFlag){
			string _reply = (string)"";
			bool _startCaptured = false;
			bool _endCaptured = false;
			List<byte> _dataBeingRead = new List<byte>();
			int _curTime = Environment.TickCount;
			int _timeEnd = _curTime + 240;
			try
			{
				lock (serialPort)
				{
					// Reads at most about 240 ms; the second test ends the loop early if TickCount
					// wraps past its maximum and drops below the start value.
					while (Environment.TickCount < _timeEnd && Environment.TickCount >= _curTime) {
						byte[] buffer = new byte[1];
						if (serialPort.BytesToRead > 0){
							if (1 <= serialPort.Read(buffer, 0, 1)){
								// A start flag seen mid-message restarts capture, so only the
								// bytes after the last start flag count.
								if (replyStartFlag == buffer[0]){
									_startCaptured = true; // Start Capturing Message
									_reply = "";
									_dataBeingRead.Clear();
								}
								if (_startCaptured){
									_reply = _reply + (char)(buffer[0]); // Add next value from serial port
									if (CMD_ENDFLAG == buffer[0])
									{
										_endCaptured = true;
									}
									else
									{
										_dataBeingRead.Add(buffer[0]);
									}
									// A reply whose checksum fails is dropped and capture waits
									// for the next start flag, all within the same time window.
									if (_endCaptured){ // End flag detected. 
										if (Compare_Checksum(_dataBeingRead)){
											return _reply;
										}
										_reply = "";
										_startCaptured = false;
										_endCaptured = false;
										_dataBeingRead.Clear();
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
			// Null means timeout, no valid reply, or a read error swallowed above.
			return null;
		}
		
		private const int MAX_NUM_COMM_ATTEMPTS = MAX_COMMS_ATTEMPTS;
		private const int COMM_BYTES_TO_COMPARE = 10;

		// Command to force drive temporarily into ASCII mode. Not required for BT communications.
		protected override void SendSyncMsg() 
		{
		}
		
		public override commResult WriteToDriveAndGetReply(byte[] CurCmd, out byte[] reply, bool? sendSyncMsg = null, int maxNumAttempts=MAX_NUM_COMM_ATTEMPTS, int compareRange=COMM_BYTES_TO_COMPARE)
		{
			try
			{
				if (!serialPort.IsOpen)
				{
					serialPort.Open();
				}
			}
			catch{
				reply = null;
				return commResult.COMMS_LOSS;
			}
			if (!serialPort.IsOpen)
			{
				reply = null;
				return commResult.COMMS_LOSS;
			}
			char curReplyStartFlag = REPLY_STARTFLAG;
			// The reply flag follows the command's start flag so optistick commands are matched
			// against their own reply flag.
			if(CurCmd[0] == CMD_STARTFLAG)
			{
				curReplyStartFlag = REPLY_STARTFLAG;
			}
			else if(CurCmd[0] == CMD_STARTFLAG_OPTISTICK)
			{
				curReplyStartFlag = REPLY_STARTFLAG_OPTISTICK;
			}
			try
			{
				lock(serialPort)
				{
					bool _equalStrings;
					int i, j;
					try
					{
						// Raised priority for the exchange; the finally block always puts it back
						// to Normal, even on early return.
						Thread.CurrentThread.Priority = ThreadPriority.Highest;
						if (sendSyncMsg == null)
						{
							sendSyncMsg = !ListenForSyncMessage();
						}

						_equalStrings = true;
						i = 0;
						j = 0;
						// Each attempt resends the command; a null reply or a mismatch that is not
						// an error reply leads to the next attempt.
						while (j++ < maxNumAttempts)
						{   // This part of the code sends the command to the drive, and interprets the drive reply.
							if (sendSyncMsg == true)
							{
								SendSyncMsg();						// Only E2S and E2mini need the sync message sent.
								Thread.Sleep(8);
								// Stale bytes are dropped before sending so an old reply is not
								// taken for this one.
								serialPort.DiscardInBuffer();
								serialPort.Write(CurCmd, 0, CurCmd.Length);
								Thread.Sleep(20);
								String replyString = null;
								SendSyncMsg();						// Only E2S and E2mini need the sync message sent.
								replyString = ReadMessage(curReplyStartFlag);
								if (replyString == null)
								{
									reply = null;
								}
								else
								{
									reply = new Byte[replyString.Length];
									for (int index = 0; index < replyString.Length; index++)
									{
										reply[index] = ((Byte)(replyString[index]));
									}
									_equalStrings = true;
									i = 0;
									// Compares bytes 1 to compareRange, skipping the start flag; a
									// reply shorter than compareRange + 1 throws and ends as
									// NO_REPLY.
									for (; i < compareRange; i++)
									{
										if (replyString[i + 1] != CurCmd[i + 1])
										{
											_equalStrings = false;
										}
									}
									if (_equalStrings)
									{
										return commResult.SUCCESS;
									}
									else
									{
										// An error reply echoes the first two command bytes after
										// the flag and then carries "FF".
										if (replyString[1] == CurCmd[1] && replyString[2] == CurCmd[2] && replyString[3] == 'F' && replyString[4] == 'F')
										{
											return commResult.ERROR_REPLY;
										}
									}
								}
							}
							else if (ListenForSyncMessage()) 	// Primarily for the E2 drive as it supports a sync message cmd.
							{
								// Clears leftover input so the read only sees the reply to this
								// command.
								serialPort.DiscardInBuffer();
								serialPort.Write(CurCmd, 0, CurCmd.Length);
								bool _waitForSync = ListenForSyncMessage();
								if (_waitForSync)
								{
									string replyString = ReadMessage(curReplyStartFlag);
									if (replyString == null)
									{
										reply = null;
									}
									else
									{
										reply = new Byte[replyString.Length];
										for (int index = 0; index < replyString.Length; index++)
										{
											reply[index] = ((Byte)(replyString[index]));
										}

										_equalStrings = true;
										i = 0;
										for (; i < compareRange; i++)
										{
											if (replyString[i + 1] != CurCmd[i + 1])
											{
												_equalStrings = false;
											}
										}
										if (_equalStrings)
										{
											return commResult.SUCCESS;
										}
										else
										{
											if (replyString[1] == CurCmd[1] && replyString[2] == CurCmd[2] && replyString[3] == 'F' && replyString[4] == 'F')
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
						// Any exception during the exchange, including out-of-range indexing of a
						// short reply, is reported as NO_REPLY.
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
			reply = null;
			return commResult.NO_REPLY;
		}
	#endregion

	}
}
