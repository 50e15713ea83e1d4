/*
 * Declares a callback matching the standard sender and EventArgs event pattern.
 */
using System;

namespace DriveSupport
{
    public delegate void GroupUpdatedHandler(object sender, System.EventArgs e);
}
