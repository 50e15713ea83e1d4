/*
 * Declares a callback receiving only a message string, without any sender.
 */
namespace DriveSupport
{
    public delegate void ErrorMsgChangeHandler(string message);
}
