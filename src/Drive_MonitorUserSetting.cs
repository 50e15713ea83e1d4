/*
 * Sends pending user control requests from the monitor to a drive over a comms object and can put
 * back the drive's saved control mode. UpdateMonitorUserSetting creates the comms object when it
 * is missing. If comms were marked down, it first tests the link with a read, then works through
 * three steps in a fixed order: control mode, then start/stop/reset/preset-speed command, then
 * reference speed. When the drive answers, the request flag for that step is cleared. An error
 * reply stores a message and drops that request, while any other failure marks comms down and ends
 * the call. RestoreControlMode sends the saved mode again and clears the saved state when that
 * succeeds.
 */
namespace DriveSupport
{
	/* 2.2 Start */
	using System;
	using System.Web.Services.Protocols;
	/* 2.2 End */
	using System;
	using System.Windows.Forms;



	public partial class Drive
	{
		/* 2.2 Start */
		public void UpdateMonitorUserSetting()
		{
			if (MonitorComms == null)
			{
				MonitorComms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
			}

			try
			{
				int driveAddress = Address;
				// A sync message is used only when the address is not 1 and the comms object is
				// not listening for sync messages, so address 1 never sends one.
				SendSyncMsg = driveAddress != 1 && !MonitorComms.ListenForSyncMessage();
				// Starts as SUCCESS, so a step that sends nothing counts as accepted and still
				// clears its request flag.
				DriveComms.commResult status = DriveComms.commResult.SUCCESS;

				if (CommsDown)
				{
					/* 2.2 - Test Communications by reading some parameter */
					ReadParameterValue driveInfo = new ReadParameterValue();
					// If the test read fails, CommsDown stays set and every pending request is
					// kept for a later call.
					if (MonitorComms.ReadMinSpeedParam(DriveComms.targetDevice.DRIVE, driveAddress, out driveInfo, SendSyncMsg, true) != DriveComms.commResult.SUCCESS)
					{
						return;
					}

					CommsErrorCounter = 0;
					CommsDown = false;
				}

				/* 2.2 Start */
				if (MonitorDriveControl.NewDriveCtrlMode)
				{
					// Manual mode sends mode 2; otherwise a saved previous mode is sent and then
					// forgotten, with -1 marking that none is saved.
					if(MonitorDriveControl.DriveInManualMode)
					{
						status = MonitorComms.SetDriveControlMode(DriveComms.targetDevice.DRIVE, driveAddress, 2, SendSyncMsg);
					}
					else if(MonitorDriveControl.HasSavedDriveControlMode)
					{
						status = MonitorComms.SetDriveControlMode(DriveComms.targetDevice.DRIVE, driveAddress, (ushort)MonitorDriveControl.DrivePreviousControlMode, SendSyncMsg);
						MonitorDriveControl.HasSavedDriveControlMode = false;
						MonitorDriveControl.DrivePreviousControlMode = -1;
					}

					// An error reply means the drive answered but refused, so the request is
					// dropped instead of retried.
					if(status == DriveComms.commResult.ERROR_REPLY)
					{
						ErrorMessage = Notification.FormatString("DriveNotAllowToChangeCtrlMode");
						MonitorDriveControl.NewDriveCtrlMode = false;
						return;
					}
					else if(status == DriveComms.commResult.SUCCESS)
					{
						IsRealtimeCommsOngoing = true;
						MonitorDriveControl.NewDriveCtrlMode = false;
					}
					else
					{
						// Leaving the request flag set lets the next call try again after its link
						// test.
						CommsDown = true;
						IsRealtimeCommsOngoing = false;
						return;
					}
				}

				if (MonitorDriveControl.NewDriveCtrlCmd)
				{
					// Stays 0 for the speed command, so an error reply for that command picks the
					// general message.
					int exception = 0;
					// A command value outside 1 to 4 sends nothing; the status then stays SUCCESS
					// and the flag is cleared.
					if (MonitorDriveControl.DriveControlCommand == 1)
					{
						status = MonitorComms.StartDrive(driveAddress, SendSyncMsg, out exception);
					}
					else if (MonitorDriveControl.DriveControlCommand == 2)
					{
						status = MonitorComms.StopDrive(driveAddress, SendSyncMsg, out exception);
					}
					else if (MonitorDriveControl.DriveControlCommand == 3)
					{
						status = MonitorComms.ResetDrive(driveAddress, SendSyncMsg, out exception);
					}
					else if (MonitorDriveControl.DriveControlCommand == 4)
					{
						// The preset speed is sent with its sign flipped: a preset of 500 sends
						// -500.
						status = MonitorComms.SetDriveSpeed(driveAddress, -MonitorDriveControl.InternalPresetSpeedValue, SendSyncMsg);
					}

					if (status == DriveComms.commResult.ERROR_REPLY)
					{
						if (exception == 6)
							ErrorMessage = Notification.FormatString("DriveNotReadyForRemoteControl");
						else
							ErrorMessage = Notification.FormatString("DriveControlCmdNotAccept");

						MonitorDriveControl.NewDriveCtrlCmd = false;
						// DriveStartRequest follows the start command's result: false when it is
						// refused, true when it is accepted.
						if (MonitorDriveControl.DriveControlCommand == 1)
						{
							MonitorDriveControl.DriveStartRequest = false;
						}
						return;
					}
					else if (status == DriveComms.commResult.SUCCESS)
					{
						IsRealtimeCommsOngoing = true;
						MonitorDriveControl.NewDriveCtrlCmd = false;
						if (MonitorDriveControl.DriveControlCommand == 1)
						{
							MonitorDriveControl.DriveStartRequest = true;
						}
					}
					else
					{
						CommsDown = true;
						IsRealtimeCommsOngoing = false;
						return;
					}
				}

				if (MonitorDriveControl.NewRefSpeedSetting)
				{
					status = MonitorComms.SetDriveSpeed(driveAddress, MonitorDriveControl.InternalSpeedReference, SendSyncMsg);

					if (status == DriveComms.commResult.ERROR_REPLY)
					{
						ErrorMessage = Notification.FormatString("DriveRefSpeedFailToSet");
						MonitorDriveControl.NewRefSpeedSetting = false;
						return;
					}
					else if (status == DriveComms.commResult.SUCCESS)
					{
						IsRealtimeCommsOngoing = true;
						MonitorDriveControl.NewRefSpeedSetting = false;
					}
					else
					{
						CommsDown = true;
						IsRealtimeCommsOngoing = false;
						return;
					}
				}
				/* 2.2 End */
			}
			catch
			{
			}
			finally
			{
				// Runs on every exit, including the early returns, so the ongoing flag is always
				// cleared.
				MonitorUserControlFinished = true;
				MonitorUserControlOngoing = false;
			}
		}

		/* 2.2 Start */
		public void RestoreControlMode()
		{
			if (MonitorComms == null)
			{
				MonitorComms = driveSupport.GetNewCommsObject(DriveCommsProtocol);
			}

			try
			{
				int driveAddress = Address;
				SendSyncMsg = driveAddress != 1 && !MonitorComms.ListenForSyncMessage();
				DriveComms.commResult status = DriveComms.commResult.SUCCESS;

				// The saved mode is kept unless the drive accepts it, so a failed restore can be
				// tried again.
				status = MonitorComms.SetDriveControlMode(DriveComms.targetDevice.DRIVE, driveAddress, (ushort)MonitorDriveControl.DrivePreviousControlMode, SendSyncMsg);
				if (status == DriveComms.commResult.SUCCESS)
				{
					MonitorDriveControl.HasSavedDriveControlMode = false;
					MonitorDriveControl.DrivePreviousControlMode = -1;
				}
			}
			catch
			{

			}
		}
		/* 2.2 End */

		/* 2.2 Start */
		private void MonitorVariableDataChanged(object sender, EventArgs e)
		{
			// Raises the DataChanged event.
			if (monitorDataChanged != null) { monitorDataChanged(sender, e); }

		}
		/* 2.2 End */

		/* 2.2 Start */
		private void MonitorDriveControlDataChanged(object sender, EventArgs e)
		{
			// Raises the DataChanged event.
			if (monitorDataChanged != null) { monitorDataChanged(sender, e); }
		}
		/* 2.2 End */


	}
}
