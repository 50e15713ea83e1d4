namespace DriveSupport
{
    /// <summary>
    /// Controls a progress display: several members are write-only, Current and IsEnabled can also
    /// be read, and Cancel is read-only.
    /// </summary>
    public interface IProgressFeedback
    {
        int Minimum { set; }
        int Maximum { set; }
        int Current { get; set; }
        string Message { set; }
        string Title { set; }
        bool Cancel { get; }

        bool IsEnabled { get; set; }

        bool HideProgressBar { set; }
    }
}
