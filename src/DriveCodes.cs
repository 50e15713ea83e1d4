namespace DriveSupport
{
    /// <summary>
    /// The modes a DriveSupport keeps a drive list for; DRIVE_MODE_MAX counts them.
    /// </summary>
    public enum DriveActiveMode
    {
        DRIVE_OFFLINE,
        DRIVE_ONLINE,
        DRIVE_PLC,
        DRIVE_MONITOR,
        DRIVE_SCOPE,
        DRIVE_MODE_MAX
    }

    /// <summary>
    /// The voltage range of a power stage: bits 8 to 11 of DriveSizeAndInfo.
    /// </summary>
    public enum PowerStageRange
    {
        RANGE_115V = 1,
        RANGE_230V = 2,
        RANGE_230V_50kW = 3,
        RANGE_460V = 4,
        RANGE_575V = 5,
        RANGE_690V = 6,
        RANGE_460V_180kW = 7
    }

    /// <summary>
    /// The device-type byte of an option bootloader's reply: 2 keypad (OLED), 3 OptiPAD.
    /// </summary>
    public enum SGSCResponseCode
    {
        IDCodeOLEDDevice = 2,
        IDCodeOptiPAD = 3
    }

    /// <summary>
    /// Bits of a drive's terminal status word.
    /// </summary>
    public enum tlPDTERM
    {
        TERMINAL = 0x0001
    }

    /// <summary>
    /// The status codes in slot 0 of the status registers the comms classes return
    /// (0 stopped, 1 run, 2 trip, 3 standby, 4 foldback, 5 autotune, 6 overload, 7 inhibit).
    /// </summary>
    public enum ExtendedDriveStatus
    {
        DRV_TRIPPED = 2,
        DRV_OVERLOAD = 6
    }
}
