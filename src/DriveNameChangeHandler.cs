/*
 * Declares a callback receiving the sending Drive plus a name string.
 */
namespace DriveSupport
{
    public delegate void DriveNameChangeHandler(Drive sender, string name);
}
