/*
 * Declares a callback carrying two bools, hasValidData and hasValidSetting, without sender.
 */
namespace DriveSupport
{
    public delegate void TriggerDataReadyChangedHandler(bool hasValidData, bool hasValidSetting);
}
