/*
 * Declares a callback following the standard sender and EventArgs event pattern.
 */
using System;

namespace DriveSupport
{
    public delegate void MonitorDriveControlUpdatedHandler(object sender, System.EventArgs e);
}
