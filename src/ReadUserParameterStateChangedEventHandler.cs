/*
 * Declares a callback receiving the sending Drive and a bool named isFinished.
 */
namespace DriveSupport
{
    public delegate void ReadUserParameterStateChangedEventHandler(Drive sender, bool isFinished);
}
