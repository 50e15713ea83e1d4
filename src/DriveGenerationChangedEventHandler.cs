/*
 * Declares a callback passing a single int, without any sender argument.
 */
namespace DriveSupport
{
    public delegate void DriveGenerationChangedEventHandler(int type);
}
