/*
 * Declares a callback with the usual sender and EventArgs parameters.
 */
using System;

namespace DriveSupport
{
    public delegate void MonitorValueUpdatedHandler(object sender, System.EventArgs e);
}
