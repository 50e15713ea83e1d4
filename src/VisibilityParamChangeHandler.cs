using System;

namespace DriveSupport
{
    /// <summary>
    /// Declares a callback with the usual object sender and EventArgs parameters.
    /// </summary>
    public delegate void VisibilityParamChangeHandler(object sender, System.EventArgs e);
}
