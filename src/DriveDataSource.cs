/*
 * Enumerates four data sources, numbered 0 to 3 in declaration order.
 */
using DriveSupport;

namespace DriveSupport
{
    public enum DriveDataSource {
        Network, NonNetwork, OptiStick, PlcMode
    }
}
