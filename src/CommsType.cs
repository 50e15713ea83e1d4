/*
 * Enumerates two communication kinds; BLUETOOTH is 0 and WIRED is 1.
 */
namespace DriveSupport
{
    public enum CommsType
    {
        BLUETOOTH,
        WIRED,
    }
}
