/*
 * Declares a callback whose sole argument is the sending PlcContainer object.
 */
namespace DriveSupport
{
    public delegate void DriveDescriptionChangedEventHandler(PlcContainer sender);
}
