/*
 * Declares a callback receiving the sending Drive and a bool named isOnline.
 */
namespace DriveSupport
{
    public delegate void OnlineStateChangedEventHandler(Drive sender, bool isOnline);
}
