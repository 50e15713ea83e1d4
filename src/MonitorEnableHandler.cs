/*
 * Declares a callback carrying one bool named isEnable and no sender.
 */
namespace DriveSupport
{
    public delegate void MonitorEnableHandler(bool isEnable);
}
