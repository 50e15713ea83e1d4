/*
 * Declares a callback using the conventional object sender and EventArgs signature.
 */
using System;

namespace DriveSupport
{
    public delegate void MonitorUpdatedHandler(object sender, System.EventArgs e);
}
