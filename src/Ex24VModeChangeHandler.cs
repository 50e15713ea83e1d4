/*
 * Declares a callback whose only argument is the sending Drive object.
 */
namespace DriveSupport
{
    public delegate void Ex24VModeChangeHandler(Drive sender);
}
