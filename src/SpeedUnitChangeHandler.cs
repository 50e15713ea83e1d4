/*
 * Declares a callback passing one int named unit, with no sender.
 */
namespace DriveSupport
{
    public delegate void SpeedUnitChangeHandler(int unit);
}
