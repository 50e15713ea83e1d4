namespace DriveSupport
{
    /// <summary>
    /// Provides a common interface for the progress bar used when downloading scope data.
    /// </summary>
    public interface IScopeProgressControl
    {
        /// <summary>
        /// Minimum and Maximum are write-only, so callers cannot read the range back.
        /// </summary>
        int Minimum { set; }
        int Maximum { set; }
        int Current { get; set; }
        string Message { set; }
        bool IsEnabled { get; set; }
    }
}
