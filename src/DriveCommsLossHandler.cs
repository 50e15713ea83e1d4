/*
 * Declares a callback with no sender, only a bool named isOngoing.
 */
namespace DriveSupport
{
    public delegate void DriveCommsLossHandler(bool isOngoing);
}
