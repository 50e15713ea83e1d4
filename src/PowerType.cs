/*
 * Enumerates two power units, with kW as 0 and HP as 1.
 */
namespace DriveSupport
{
    public enum PowerType
    {
        kW,
        HP
    }
}
