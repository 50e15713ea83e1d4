using System;

namespace DriveSupport
{
    /// <summary>
    /// Declares a callback following the standard sender and EventArgs event pattern.
    /// </summary>
    public delegate void VisibilityChangeHandler(object sender, System.EventArgs e);
}
