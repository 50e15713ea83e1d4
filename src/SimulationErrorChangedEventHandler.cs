/*
 * Declares a callback carrying a single bool named errorStatus, without sender.
 */
namespace DriveSupport
{
    public delegate void SimulationErrorChangedEventHandler(bool errorStatus);
}
