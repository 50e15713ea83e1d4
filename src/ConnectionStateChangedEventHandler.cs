/*
 * Declares a callback receiving the sending Drive and a bool named isConnected.
 */
namespace DriveSupport
{
    public delegate void ConnectionStateChangedEventHandler(Drive sender, bool isConnected);
}
