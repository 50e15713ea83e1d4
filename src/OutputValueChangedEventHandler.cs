/*
 * Declares a callback whose sole argument is the PlcContainer raising it.
 */
namespace DriveSupport
{
    public delegate void OutputValueChangedEventHandler(PlcContainer sender);
}
