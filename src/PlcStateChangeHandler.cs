/*
 * Declares a callback signature whose only argument is the sending Drive.
 */
namespace DriveSupport
{
    public delegate void PlcStateChangeHandler(Drive sender);
}
