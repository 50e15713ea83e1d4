/*
 * Declares a callback with no arguments, so handlers must query state themselves.
 */
namespace DriveSupport
{
    public delegate void DriveListChangedHandler();
}
